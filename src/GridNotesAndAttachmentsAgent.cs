/*
 * Extends a data-bound Syncfusion grid with a notes column and an attachments column, and keeps an
 * in-memory cache of each row's notes and attachments DataSets. Each column is added only when its
 * service is found in the working set. OnActivate reads the services and an optional dialog-launch
 * handler from the working set, hooks grid and DataTable events, adds the columns and fills the
 * cache, keyed by the string form of each DataRow's hash code. Cell drawing reads the cache to
 * pick an icon, and a click or Enter/Space on an icon cell opens a dialog over the cached DataSet.
 * DataTable events keep cache entries in step with row edits, deletions and a row still being
 * added. The agent targets at the end let a caller save cached changes through the services, ask
 * whether a dialog changed anything, or merge cached data into its own DataSet.
 */
#region Namespaces

using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Collections;

using Sage.AOF;
using Sage.Messaging;
using Sage.Logging;
using Sage.Diagnostics;
         
using Sage.Windows.Forms.AOF;
using Sage.Business.AOF;
using Sage.Business.AOF.Services;

using Syncfusion.Windows.Forms.Grid;

#endregion

namespace Sage.LS1.NotesAndAttachments
{
    #region GridNotesAndAttachmentsAgent

    /// <summary>
    /// Each AgentTargets value matches the name of one private method under Public Agent Targets;
    /// each of these takes a message reader and an argument and returns a response as an XML
    /// string.
    /// </summary>
    [AgentTargets("Save")]
    [AgentTargets("GetCurrentRowAttachments")]
    [Category("Grid")]
    [Description("Adds columns for Notes and Attachments.  Cells contain click-able icons.")]
    [AgentTargets("IsDirty")]
    [AgentTargets("GetCurrentNotes")]
    [AgentTargets("GetCurrentAttachments")]
    [AgentTargets("GetCurrentRowNotes")]
    public class GridNotesAndAttachmentsAgent : GridAgentBase
    {
        #region StaticMembers

            /// <summary>
            /// Tag values stored on the added bound columns; DoesColumnMatchTag compares a column's
            /// Tag against these to tell the icon columns apart from the grid's own columns.
            /// </summary>
            private const string _notesColumnTag = "NotesColumn";
            private const string _attachmentsColumnTag = "AttachmentsColumn";
            
            /// <summary>
            /// Fixed widths returned from Model_QueryColWidth; together with the cancelled resize,
            /// the icon columns always stay this wide.
            /// </summary>
            private const int _notesColWidth = 30;
            private const int _attachmentsColWidth = 30;

        #endregion

        #region DataMembers

           
            /// <summary>
            /// Cache of NotesAndAttachmentsRowData, keyed by DataRow.GetHashCode() formatted with
            /// the invariant culture; every lookup in the class builds the key the same way, so a
            /// row is found only while it is the same DataRow object.
            /// </summary>
            private Hashtable _rowData = new Hashtable();
            /// <summary>
            /// The large None bitmaps are drawn in the header row; the small bitmaps mark data rows
            /// that are hovered or have content.
            /// </summary>
            private Bitmap _noteBmpNoteHasNothing;
            private Bitmap _noteBmpNoteHasSomething;
            private Bitmap _attachmentBmpNone;
            private Bitmap _attachmentBmpSome;
            private Bitmap _attachmentBmpHasNoneSmall;
            private Bitmap _attachmentBmpHasSomeSmall;
            private Bitmap _noteBmpHasNoneSmall;
            private Bitmap _noteBmpHasSomeSmall;

            /// <summary>
            /// Grid cell under the mouse, or -1 for both when none; CellDrawn uses it to show the
            /// small None icon on the hovered icon cell.
            /// </summary>
            private int _hoveringRow = -1;
            private int _hoveringCol = -1;
            /// <summary>
            /// Either service can stay null when its working-set key is absent; the column, drawing
            /// and dialog code all check for null before using it.
            /// </summary>
            private NotesService _notesService;
            private AttachmentsService _attachmentsService;
            /// <summary>
            /// The DataRow still being added and its grid row index. GetCurrentDataRow falls back
            /// to it when the grid cannot yet map that index to a bound row.
            /// </summary>
            private DataRow _drNewRow;
            private int _newRowIdx;
            /// <summary>
            /// Optional handler from the working set, raised before a dialog opens so the caller
            /// can supply the dialog title.
            /// </summary>
            private EventHandler<NotesAndAttachmentsOnLaunchDialogEventArgs> _onLaunchDlgEvent;
            private DataTable _dtGridTable;
            /// <summary>
            /// Set while the current cell moves to the row index equal to the model's RowCount;
            /// this lets CellDrawn paint that row, which its row-index check would otherwise skip.
            /// </summary>
            private bool _inNewRow;
          
            /// <summary>
            /// Working-set keys, exposed as the agent's public properties; only OnActivate reads
            /// them, so a change made after activation has no effect.
            /// </summary>
            private string _notesServiceKey = "NotesService";
            private string _attachmentsServiceKey = "AttachmentsService";
            private string _onClickEventKey = "OnLaunchDlgEvent";
            private GridBoundColumn _notesCol;
            private GridBoundColumn _attachmentsCol;
            /// <summary>
            /// Set when a dialog leaves its DataSet changed; cleared only when Save finishes every
            /// row; reported by IsDirty.
            /// </summary>
            private bool _isDirty;
            /// <summary>
            /// Row count seen in the last QueryRowCount event, used to detect the grid dropping a
            /// row.
            /// </summary>
            private int _rowCount;

            #endregion

        #region public constructors

        #endregion


        #region Event Handler

        /// <summary>
        /// Raised by DisplayDataForCurrentRow only when the notes dialog returns OK and reports
        /// WasDirty; it is raised before the cache entry is rebuilt.
        /// </summary>
        [Description("You can subscribe to this event if you want to get notified as soon as the the note is changedEvent argument contains information about the row for which note was changedAlso sender is the notes dialog, if you want to access any properties on it directly.")]
            public event EventHandler<NoteAttachmentChangedEventArgs> NoteChanged;


            /// <summary>
            /// Raised under the same condition as NoteChanged, with the attachments dialog as
            /// sender and the grid's DataRow in the arguments.
            /// </summary>
            [Description("You can subscribe to this event if you want to get notified as soon as the the attachment is changedEvent argument contains information about the row for which attahment was changedAlso sender is the attachments dialog, if you want to access any properties on it directly.")]
            public event EventHandler<NoteAttachmentChangedEventArgs> AttachmentChanged;

        #endregion

        #region GridAgentBAse Overrides
        /// <summary>
        /// Sets the agent up against the grid. The bound DataTable must be fetched before
        /// AddEventHandlers runs, because that method hooks the table's events. Columns are added
        /// only for services that were found, so a grid with only a notes service gets just the
        /// notes column.
        /// </summary>
        protected override void OnActivate()
            {
                // An unbound grid has no table to cache, so activation stops here with an
                // exception.
                if (this.GridReference.DataSource == null)
                {
                    throw new ArgumentNullException(Resources.ErrMsgDataSourceNull);
                }

                _dtGridTable = GridUtility.GetDataTableFromDataSource(this.GridReference);

                //get a reference to the notes object
                if (workingSet.Contains(_notesServiceKey))
                {
                    // A missing key leaves the field null and its column is not added; a value of
                    // another type fails the cast.
                    _notesService = (NotesService)workingSet.GetValue(_notesServiceKey);
                }

                //get a reference to the attachments object
                if (workingSet.Contains(_attachmentsServiceKey))
                {
                    _attachmentsService = (AttachmentsService)workingSet.GetValue(_attachmentsServiceKey);
                }

                //get a reference to the onclick delegate                
                if (workingSet.Contains(_onClickEventKey))
                {
                    _onLaunchDlgEvent = (EventHandler<NotesAndAttachmentsOnLaunchDialogEventArgs>)workingSet.GetValue(_onClickEventKey);
                }
                //initialize bitmaps
                _noteBmpNoteHasNothing = new Bitmap(Resources.NoteNone);
                // Every bitmap is a copy made from a resource image and is disposed in Dispose.
                _noteBmpNoteHasSomething = new Bitmap(Resources.NoteSome);
                _attachmentBmpSome = new Bitmap(Resources.AttachmentSome);
                _attachmentBmpNone = new Bitmap(Resources.AttachmentNone);
                _attachmentBmpHasNoneSmall = new Bitmap(Resources.AttachmentNone_small);
                _attachmentBmpHasSomeSmall = new Bitmap(Resources.AttachmentSome_small);
                _noteBmpHasNoneSmall = new Bitmap(Resources.NoteNone_small);
                _noteBmpHasSomeSmall = new Bitmap(Resources.NoteSome_small);

                // Handlers are hooked before the cache is first filled.
                AddEventHandlers();
                InitializeRowData();

                // With no notes service found, _notesCol stays null and DoesColumnMatchTag never
                // finds the notes tag.
                if (_notesService != null)
                {
                    AddNewColumn(ref _notesCol, _notesColumnTag, Resources.MsgNotes);
                }

                if (_attachmentsService != null)
                {
                    AddNewColumn(ref _attachmentsCol, _attachmentsColumnTag, Resources.MsgAttachments);
                }
                // The second pass runs after the columns are added. Rows already keyed by the
                // first pass are skipped, so it only adds entries for rows not yet cached.
                InitializeRowData();
            }
            /// <summary>
            /// Unhooks all handlers, then disposes the added columns and the eight bitmaps. Each
            /// field is checked for null because activation may have stopped early. The base
            /// Dispose runs in finally, so it still runs if any of these steps throws.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                try
                {
                    if (disposing)
                    {
                        RemoveEventHandlers();

                        if (_notesCol != null)
                        {
                            _notesCol.Dispose();
                        }

                        if (_attachmentsCol != null)
                        {
                            _attachmentsCol.Dispose();
                        }
                        if (_noteBmpNoteHasNothing != null)
                        {
                            _noteBmpNoteHasNothing.Dispose();
                        }
                        if (_attachmentBmpNone != null)
                        {
                            _attachmentBmpNone.Dispose();
                        }
                        if (_noteBmpNoteHasSomething != null)
                        {
                            _noteBmpNoteHasSomething.Dispose();
                        }
                        if (_attachmentBmpSome != null)
                        {
                            _attachmentBmpSome.Dispose();
                        }
                        if (_attachmentBmpHasNoneSmall != null)
                        {
                            _attachmentBmpHasNoneSmall.Dispose();
                        }
                        if (_attachmentBmpHasSomeSmall != null)
                        {
                            _attachmentBmpHasSomeSmall.Dispose();
                        }
                        if (_noteBmpHasNoneSmall != null)
                        {
                            _noteBmpHasNoneSmall.Dispose();
                        }
                        if (_noteBmpHasSomeSmall != null)
                        {
                            _noteBmpHasSomeSmall.Dispose();
                        }
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }

        #endregion

        #region GridAgentBase helpers


            /// <summary>
            /// Fills _rowData Hash Table with the notes and attachments Dataset initialized for every row
            /// </summary>
            private void InitializeRowData()
            {
                // For every row in the bound table, the cache gets an entry holding that row's
                // notes and attachments DataSets, or null for a service that is absent.
                DataSet dsNotes, dsAttachments;
                string key;

                foreach (DataRow row in _dtGridTable.Rows)
                {
                    dsNotes = null;
                    dsAttachments = null;
                    if (_notesService != null)
                    {
                        dsNotes = _notesService.GetNotes(row);
                    }
                    if (_attachmentsService != null)
                    {
                        dsAttachments = _attachmentsService.GetAttachments(row);
                    }
                    // Same key format as every other cache lookup: the row's hash code as an
                    // invariant-culture string.
                    key = row.GetHashCode().ToString(CultureInfo.InvariantCulture);
                    // An existing entry is kept, so DataSets already edited through a dialog are
                    // not replaced with fresh copies from the service.
                    if (!_rowData.ContainsKey(key))
                    {
                        _rowData.Add(key, new NotesAndAttachmentsRowData(row, dsNotes, dsAttachments));
                    }
                }
            }
            /// <summary>
            /// Sets a member variable for the new row
            /// </summary>
            /// <param name="row"></param>
            /// <param name="rowIdx"></param>
            private void SetNewRow(DataRow row, int rowIdx)
            {
                // Called from table_TableNewRow with the grid's current row index.
                _drNewRow = row;
                _newRowIdx = rowIdx;
            }
            /// <summary>
            /// Clears out the pointer to the current row in the new row state
            /// </summary>
            private void ClearNewRow()
            {
                // After this, GetCurrentDataRow has no new-row fallback and table_TableNewRow will
                // record the next new row it sees.
                _drNewRow = null;
                _newRowIdx = -1;
            }
            /// <summary>
            /// Hooks the grid, model, binder and DataTable events that drive the agent;
            /// RemoveEventHandlers detaches the same set, and DataGrid_DataSourceChanged re-hooks
            /// the three table events when the table changes.
            /// </summary>
            private void AddEventHandlers()
            {
                // Hook to our event for drawing text where we provide our image for the grid cells.
                GridReference.CellClick += new GridCellClickEventHandler(_grid_CellClick);
                GridReference.CellDrawn += new GridDrawCellEventHandler(this._grid_CellDrawn);

                //mouse hovering handlers to repaint row with notes/attachment image.
                GridReference.CellMouseHoverEnter += new GridCellMouseEventHandler(GridReference_CellMouseHoverEnter);
                GridReference.CellMouseHoverLeave += new GridCellMouseEventHandler(GridReference_CellMouseHoverLeave);

                GridReference.CurrentCellKeyDown += new KeyEventHandler(_grid_CurrentCellKeyDown);
                GridReference.CurrentCellMoving += new GridCurrentCellMovingEventHandler(_grid_CurrentCellMoving);
                GridReference.DrawCellDisplayText += new GridDrawCellDisplayTextEventHandler(GridReference_DrawCellDisplayText);
                GridReference.ResizingColumns += new GridResizingColumnsEventHandler(_grid_ResizingColumns);
                GridReference.RowSaved += new GridRowEventHandler(_grid_RowSaved);
                GridReference.Model.QueryColWidth += new GridRowColSizeEventHandler(Model_QueryColWidth);
                GridReference.Model.QueryRowCount += new GridRowColCountEventHandler(Model_QueryRowCount);
                GridReference.Binder.DataSourceChanged += new EventHandler(DataGrid_DataSourceChanged);
                this._dtGridTable.TableNewRow += new DataTableNewRowEventHandler(table_TableNewRow);
                this._dtGridTable.RowChanged += new DataRowChangeEventHandler(_dtGridTable_RowChanged);
                this._dtGridTable.RowDeleted += new DataRowChangeEventHandler(_dtGridTable_RowDeleted);
            }
           
            /// <summary>
            /// Watches the grid's row count to drop a new row that was abandoned. When the count
            /// falls while a new row is pending, that row's cache entry is removed and the pending
            /// row cleared. For example, _rowCount 6 and e.Count 5 with a pending row removes its
            /// entry; 5 to 6 or a first event from 0 removes nothing. A count of 0 skips the check
            /// but is still recorded.
            /// </summary>
            private void Model_QueryRowCount(object sender, GridRowColCountEventArgs e)
            {
             //check to see if a new line item is tabbed off, if yes then the addition of new row should not create issues.
             if (e.Count > 0 && e.Count != _rowCount)
                {
                    if (_rowCount > e.Count)
                     {
                         if (_drNewRow != null)
                         {
                             string key = _drNewRow.GetHashCode().ToString(CultureInfo.InvariantCulture);
                             if (!string.IsNullOrEmpty(key) && _rowData.ContainsKey(key))
                             {
                                 _rowData.Remove(key);
                             }
                             ClearNewRow();
                         }
                     }
                 }
                 _rowCount = e.Count;
            }
            /// <summary>
            /// Forgets the hovered cell and repaints, so the small None icon drawn for the hover
            /// goes away.
            /// </summary>
            private void GridReference_CellMouseHoverLeave(object sender, GridCellMouseEventArgs e)
            {
                _hoveringRow = -1;
                _hoveringCol = -1;
                GridReference.Refresh();
            }

            /// <summary>
            /// Records the hovered cell and repaints the grid; CellDrawn shows the small None icon
            /// there only while editing is enabled.
            /// </summary>
            private void GridReference_CellMouseHoverEnter(object sender, GridCellMouseEventArgs e)
            {
                _hoveringRow = e.RowIndex;
                _hoveringCol = e.ColIndex;
                GridReference.Refresh();
            }
            /// <summary>
            /// Row 0 is the header row. For the icon columns its text is cancelled because
            /// CellDrawn paints the large icon in that cell instead.
            /// </summary>
            private void GridReference_DrawCellDisplayText(object sender, GridDrawCellDisplayTextEventArgs e)
            {
                //cancel text on the top row

                bool notes = this.DoesColumnMatchTag(e.ColIndex, _notesColumnTag);
                bool attachments = this.DoesColumnMatchTag(e.ColIndex, _attachmentsColumnTag);

                if (e.RowIndex == 0)
                {
                    if (notes || attachments)
                    {
                        e.Cancel = true;
                    }
                }

            }

            

            /// <summary>
            /// Blocks resizing when the leftmost column in the resized range is an icon column, so
            /// those columns stay at their fixed width.
            /// </summary>
            private void _grid_ResizingColumns(object sender, GridResizingColumnsEventArgs e)
            {
                if (DoesColumnMatchTag(e.Columns.Left, _notesColumnTag) || DoesColumnMatchTag(e.Columns.Left, _attachmentsColumnTag))
                {
                    e.Cancel = true;
                }
            }

            /// <summary>
            /// Copies key values from a grid row into the first table of a cached DataSet. A null
            /// DataSet or row, or one with no tables, is ignored. For example, a grid row with
            /// columns OrderId=42 and Total, and a notes table with OrderId and Text, sets OrderId
            /// to 42 in every live note row; Total is not copied.
            /// </summary>
            private static void UpdateCachedDataSet(DataRow rowInGrid, DataSet dsToUpdate)
            {
                if (dsToUpdate != null && dsToUpdate.Tables != null && dsToUpdate.Tables.Count > 0 && rowInGrid != null)
                {
                    DataTable dtNote = dsToUpdate.Tables[0];

                    foreach (DataColumn colInGridRow in rowInGrid.Table.Columns)
                    {
                        if (dtNote.Columns.Contains(colInGridRow.ColumnName))
                        {
                            //do a foreach loop on rows because a note could be in multiple rows in memory.
                            //We don't want to communitate back clearing of notes in a stale row.                    
                            foreach (DataRow currRow in dtNote.Rows)
                            {
                                // Every live copy of a cached item takes the grid row's value for
                                // each column name the two share. This keeps key fields in step
                                // after the grid row is edited, for example when a new row gets its
                                // identifier. Deleted rows can't be written and are passed over.
                                if (currRow.RowState != DataRowState.Deleted)
                                    currRow[colInGridRow.ColumnName] = rowInGrid[colInGridRow.ColumnName];
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Looks up the grid row's cache entry and pushes the row's values into both cached
            /// DataSets; a row with no entry is left alone.
            /// </summary>
            private void UpdateCacheWithRow(DataRow rowInGrid)
            {
                string key = rowInGrid.GetHashCode().ToString(CultureInfo.InvariantCulture);

                if (_rowData.ContainsKey(key))
                {
                    NotesAndAttachmentsRowData rowData;
                    rowData = (NotesAndAttachmentsRowData)_rowData[key];
                    UpdateCachedDataSet(rowInGrid, rowData.Notes);
                    UpdateCachedDataSet(rowInGrid, rowData.Attachments);
                }
            }

            /// <summary>
            /// Mirrors AddEventHandlers. Each source is checked for null, so it can run from
            /// Dispose even when the grid, model, binder or table is absent.
            /// </summary>
            private void RemoveEventHandlers()
            {
                if (GridReference != null)
                {
                    // Unhook our event for drawing text where we integrat images.
                    GridReference.CellClick -= new GridCellClickEventHandler(_grid_CellClick);
                    GridReference.CellDrawn -= new GridDrawCellEventHandler(this._grid_CellDrawn);

                    GridReference.CellMouseHoverEnter -= new GridCellMouseEventHandler(GridReference_CellMouseHoverEnter);
                    GridReference.CellMouseHoverLeave -= new GridCellMouseEventHandler(GridReference_CellMouseHoverLeave);

                    GridReference.CurrentCellKeyDown -= new KeyEventHandler(_grid_CurrentCellKeyDown);
                    GridReference.CurrentCellMoving -= new GridCurrentCellMovingEventHandler(_grid_CurrentCellMoving);
                    GridReference.DrawCellDisplayText -= new GridDrawCellDisplayTextEventHandler(GridReference_DrawCellDisplayText);
                    GridReference.ResizingColumns -= new GridResizingColumnsEventHandler(_grid_ResizingColumns);
                    GridReference.RowSaved -= new GridRowEventHandler(_grid_RowSaved);
                    if (GridReference.Model != null)
                    {
                        GridReference.Model.QueryRowCount -= new GridRowColCountEventHandler(Model_QueryRowCount);
                        GridReference.Model.QueryColWidth -= new GridRowColSizeEventHandler(Model_QueryColWidth);

                    }
                    if (GridReference.Binder != null)
                    {
                        GridReference.Binder.DataSourceChanged -= new EventHandler(DataGrid_DataSourceChanged);
                    }
                }
                if (this._dtGridTable != null)
                {
                    this._dtGridTable.TableNewRow -= new DataTableNewRowEventHandler(table_TableNewRow);
                    this._dtGridTable.RowChanged -= new DataRowChangeEventHandler(_dtGridTable_RowChanged);
                    this._dtGridTable.RowDeleted -= new DataRowChangeEventHandler(_dtGridTable_RowDeleted);
                }
            }

            /// <summary>
            /// Builds a static, non-editable bound column tagged for DoesColumnMatchTag and appends
            /// it to a clone of the binder's columns. The clone is assigned back so the binder
            /// picks up the new set. The header text doubles as the mapping name. The column is
            /// returned through ref so Dispose can release it later.
            /// </summary>
            private void AddNewColumn(ref GridBoundColumn colToAdd, string colTag, string columnHeader)
            {
                GridBoundColumnsCollection gbCols = (GridBoundColumnsCollection)(GridReference.Binder.InternalColumns.Clone());
                colToAdd = new GridBoundColumn();
                colToAdd.MappingName = columnHeader;
                colToAdd.HeaderText = columnHeader;
                colToAdd.StyleInfo.CellType = "Static";
                colToAdd.Tag = colTag;
                gbCols.Add(colToAdd);
                GridReference.Binder.GridBoundColumns = gbCols;
            }

            /// <summary>
            /// Grid column indexes start at 1 after the row header, while GridBoundColumns starts
            /// at 0, so grid column 3 is checked against GridBoundColumns[2]. Index 0, an index
            /// past the bound columns, or a column with a null Tag all give false.
            /// </summary>
            private bool DoesColumnMatchTag(int colIndex, string tag)
            {
                return (colIndex > 0 &&
                     GridReference.GridBoundColumns.Count >= colIndex &&
                     GridReference.GridBoundColumns[colIndex - 1].Tag != null &&
                     GridReference.GridBoundColumns[colIndex - 1].Tag.ToString() == tag);
            }

            /// <summary>
            /// Get the current row (handle new row state as well.
            /// </summary>
            /// <param name="rowIdx"></param>
            /// <param name="colIdx"></param>
            /// <returns></returns>
            private DataRow GetCurrentDataRow(int rowIdx, int colIdx)
            {
                // Maps a grid cell to its bound DataRow. When the grid has none for it yet, the
                // pending new row is returned if its recorded index matches; otherwise the result
                // is null.
                DataRow dataRow;
                SelectedDataInfo drInfo = GridUtility.GetSelectedDataRowInfo(GridReference, rowIdx, colIdx);
                dataRow = drInfo.Row;

                // A row being typed into is not bound in the grid yet, so the row recorded by
                // table_TableNewRow stands in for it.
                if (dataRow == null)
                {
                    //we must be in a new row state
                    if (_drNewRow != null &&
                        rowIdx == this._newRowIdx)
                    {
                        dataRow = _drNewRow;
                    }
                }
                return dataRow;
            }


            /// <summary>
            /// Get the current Notes service dataSet and launch the notes dialog.
            /// </summary>
            /// <param name="rowIdx"></param>
            /// <param name="colIdx"></param>
            private void DisplayDataForCurrentRow(int rowIdx, int colIdx, NotesOrAttachments itemType)
            {
                //get row that the user clicked on
                DataRow dataRow = GetCurrentDataRow(rowIdx, colIdx);

                // A cell with no bound or pending row, such as an empty area of the grid, opens
                // nothing.
                if (dataRow == null)
                {
                    return;
                }

                string key = dataRow.GetHashCode().ToString(CultureInfo.InvariantCulture);
                //get the notes in question
                DataSet dsNotes = null;
                DataSet dsAttachments = null;
                if (_rowData.ContainsKey(key))
                {
                    NotesAndAttachmentsRowData rowNA = (NotesAndAttachmentsRowData)_rowData[key];
                    dsNotes = rowNA.Notes;
                    dsAttachments = rowNA.Attachments;
                }
                else
                {
                    // An uncached row gets DataSets from the services; they only become a cache
                    // entry if the dialog changes them.
                    if (_notesService != null)
                    {
                        dsNotes = _notesService.GetNotes(dataRow);
                    }
                    if (_attachmentsService != null)
                    {
                        dsAttachments = _attachmentsService.GetAttachments(dataRow);
                    }
                }

                DataSet dsItems = (itemType == NotesOrAttachments.Notes) ? dsNotes : dsAttachments;
                // The count before editing is kept so a change in the number of rows is noticed
                // even when HasChanges reports none, for example 2 rows before the dialog and 3
                // after.
                int numRowsBeforeEdit = dsItems.Tables[0].Rows.Count;

                //dialog title
                string title = null;
                // When there is no launch handler, the title stays null.
                if (_onLaunchDlgEvent != null)
                {
                    NotesAndAttachmentsOnLaunchDialogEventArgs args = new NotesAndAttachmentsOnLaunchDialogEventArgs(dataRow, itemType);
                    _onLaunchDlgEvent(this, args);
                    title = args.DialogTitle;
                }
                if (itemType == NotesOrAttachments.Notes)
                {
                    //checking if changed while dialog was open
                    NotesDlg dlgNotes = new NotesDlg(_notesService);

                    // The change event fires only on OK with a dirty dialog; Cancel or OK without
                    // changes raises nothing.
                    if (dlgNotes.ShowDialog(GridReference.Parent, dataRow, dsNotes, title) == DialogResult.OK && dlgNotes.WasDirty)
                    {
                        if (null != NoteChanged)
                        {
                            NoteChanged(dlgNotes, new NoteAttachmentChangedEventArgs(dataRow));
                        }
                    }
                }
                else if (itemType == NotesOrAttachments.Attachments)
                {
                    //checking if changed while dialog was open
                    AttachmentsDlg dlgAttach = new AttachmentsDlg(_attachmentsService);

                    if (dlgAttach.ShowDialog(GridReference.Parent, dataRow, dsAttachments, title) == DialogResult.OK && dlgAttach.WasDirty)
                    {
                        if (null != AttachmentChanged)
                        {
                            AttachmentChanged(dlgAttach, new NoteAttachmentChangedEventArgs(dataRow));
                        }
                    }
                }

                //update cache with our new dataset and repaint the grid
                if (dsItems.HasChanges() || numRowsBeforeEdit != dsItems.Tables[0].Rows.Count)
                {
                    // The old entry is removed and a new one built from the same DataSets. For a
                    // row that had no entry, this is where it is first cached.
                    if (_rowData.ContainsKey(key))
                    {
                        _rowData.Remove(key);
                    }
                    _rowData.Add(key, new NotesAndAttachmentsRowData(dataRow, dsNotes, dsAttachments));
                    // Repaints so CellDrawn can show the Some icon for the new contents.
                    GridReference.Refresh();
                    _isDirty = true;
                }
            }

            /// <summary>
            /// Writes an application log entry, naming the item type and describing the first
            /// cached row, instead of failing the save. An empty or table-less DataSet logs
            /// nothing.
            /// </summary>
            private static void LogConcurrencyException(DataSet dsItems, NotesOrAttachments itemType)
            {
                if (dsItems.Tables != null && dsItems.Tables.Count > 0 && dsItems.Tables[0].Rows != null && dsItems.Tables[0].Rows.Count > 0)
                {
                    string itemDescription;
                    string itemTypeStr;

                    DataRow dataRow = dsItems.Tables[0].Rows[0];
                    if (itemType == NotesOrAttachments.Notes)
                    {
                        itemDescription = Sage.Business.AOF.Services.NotesService.GetStoItemDescription(dataRow);
                        itemTypeStr = Resources.MsgNotes;
                    }
                    else
                    {
                        itemDescription = Sage.Business.AOF.Services.AttachmentsService.GetStoItemDescription(dataRow);
                        itemTypeStr = Resources.MsgAttachments;
                    }

                    string message = string.Format(Thread.CurrentThread.CurrentCulture, Resources.MsgLogConcurrencyViolation, itemTypeStr, itemDescription);

                    //log violation for caller to be aware of, but don't throw the exception -- continue on to save other rows
                    Log.CreateEntry(message, LogType.Application, LogSeverity.Exclamation);
                }
            }
            /// <summary>
            /// Retrieves the current in memory notes and attachments (Including the current new row if we are in this state)
            /// </summary>
            /// <returns></returns>
            private NotesAndAttachmentsRowData GetCurrentInMemoryNotesAndAttachments()
            {
                NotesAndAttachmentsRowData rowNA = null;

                // Uses the grid's current cell, so the result follows cell focus, including a
                // pending new row.
                DataRow dataRow = GetCurrentDataRow(GridReference.CurrentCell.RowIndex, GridReference.CurrentCell.ColIndex);

                // Returns null when there is no current row or it has no cache entry; the
                // GetCurrentRow targets then merge nothing.
                if (_rowData != null && dataRow != null)
                {
                    string key = dataRow.GetHashCode().ToString(CultureInfo.InvariantCulture);
                    if (!string.IsNullOrEmpty(key) && _rowData.ContainsKey(key))
                    {
                        rowNA = (NotesAndAttachmentsRowData)_rowData[key];
                    }
                }
                return rowNA;
            }
        #endregion

        #region Event Handling
            /// <summary>
            /// Once the row is saved, it no longer needs the pending-row fallback, and the next
            /// TableNewRow starts tracking a fresh row.
            /// </summary>
            private void _grid_RowSaved(object sender, GridRowEventArgs e)
            {
                //clear out the new row so the hashtable has the right reference
                ClearNewRow();
            }

            /// <summary>
            /// Lets Enter or Space on an icon cell open its dialog, the same as a click, but only
            /// while the grid allows editing.
            /// </summary>
            private void _grid_CurrentCellKeyDown(object sender, KeyEventArgs e)
            {
                if (GridReference.EnableEdit)
                {
                    if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space)
                    {
                        if (DoesColumnMatchTag(GridReference.CurrentCell.ColIndex, _notesColumnTag) && _notesService != null)
                        {
                            // Handled is set in finally, so the key is kept from the grid even if
                            // the dialog code throws.
                            try
                            {
                                DisplayDataForCurrentRow(GridReference.CurrentCell.RowIndex, GridReference.CurrentCell.ColIndex, NotesOrAttachments.Notes);
                            }
                            finally
                            {
                                //stop further processing
                                e.Handled = true;
                            }
                        }
                        else if (DoesColumnMatchTag(GridReference.CurrentCell.ColIndex, _attachmentsColumnTag) && _attachmentsService != null)
                        {
                            try
                            {
                                DisplayDataForCurrentRow(GridReference.CurrentCell.RowIndex, GridReference.CurrentCell.ColIndex, NotesOrAttachments.Attachments);
                            }
                            finally
                            {
                                //stop further processing
                                e.Handled = true;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Pushes edited key values into the row's cached DataSets. Rows whose state is
            /// Unchanged, Deleted or Detached after the change, such as after AcceptChanges, are
            /// skipped.
            /// </summary>
            private void _dtGridTable_RowChanged(object sender, DataRowChangeEventArgs e)
            {
                DataRow rowInGrid = e.Row;
                if (rowInGrid.RowState == DataRowState.Added || rowInGrid.RowState == DataRowState.Modified)
                {
                    UpdateCacheWithRow(rowInGrid);
                }
            }

            /// <summary>
            /// Drops the deleted row's cache entry, so Save and the merge targets no longer include
            /// it.
            /// </summary>
            private void _dtGridTable_RowDeleted(object sender, DataRowChangeEventArgs e)
            {
                string key = e.Row.GetHashCode().ToString(CultureInfo.InvariantCulture);

                if (_rowData.ContainsKey(key))
                {
                    _rowData.Remove(key);
                }
            }

            /// <summary>
            /// When the data source changes, the old table's handlers are detached before the new
            /// table is hooked. Without this, handlers would be attached twice and the old table
            /// would stay referenced. The cache is then rebuilt from the new table's rows.
            /// </summary>
            private void DataGrid_DataSourceChanged(object sender, EventArgs e)
            {
                // Keys in the old cache belong to rows of the old table, so the cache is cleared
                // before it is rebuilt.
                if (_dtGridTable != null)
                {
                    this._dtGridTable.TableNewRow -= new DataTableNewRowEventHandler(table_TableNewRow);
                    this._dtGridTable.RowChanged -= new DataRowChangeEventHandler(_dtGridTable_RowChanged);
                    this._dtGridTable.RowDeleted -= new DataRowChangeEventHandler(_dtGridTable_RowDeleted);
                }

                _dtGridTable = GridUtility.GetDataTableFromDataSource(GridReference);
                _rowData.Clear();

                // A new source with no table leaves the cache empty and no table handlers
                // attached.
                if (_dtGridTable != null)
                {
                    this._dtGridTable.TableNewRow += new DataTableNewRowEventHandler(table_TableNewRow);
                    this._dtGridTable.RowChanged += new DataRowChangeEventHandler(_dtGridTable_RowChanged);
                    this._dtGridTable.RowDeleted += new DataRowChangeEventHandler(_dtGridTable_RowDeleted);
                    InitializeRowData();
                }
            }

            /// <summary>
            /// The flag is true only when the target row index equals the model's RowCount, and it
            /// is cleared again in table_TableNewRow.
            /// </summary>
            private void _grid_CurrentCellMoving(object sender, GridCurrentCellMovingEventArgs e)
            {
                _inNewRow = e.RowIndex == GridReference.Model.RowCount;
            }

            /// <summary>
            /// Returns the fixed width for either icon column; Handled makes the grid use it, and
            /// every other column keeps its own width.
            /// </summary>
            void Model_QueryColWidth(object sender, GridRowColSizeEventArgs e)
            {
                if (DoesColumnMatchTag(e.Index, _notesColumnTag))
                {
                    e.Size = _notesColWidth;
                    e.Handled = true;
                }
                else if (DoesColumnMatchTag(e.Index, _attachmentsColumnTag))
                {
                    e.Size = _attachmentsColWidth;
                    e.Handled = true;
                }
            }

            /// <summary>
            /// Tracks the row being added. If a different row is created while one is pending and
            /// the pending row has a cache entry, the entry moves to the new row's key and the
            /// pending row is cleared. For example, pending row A with an entry and new row B: A's
            /// entry is moved to B's key, then B becomes the pending row. If A has no entry, A
            /// stays pending and B is not recorded.
            /// </summary>
            private void table_TableNewRow(object sender, DataTableNewRowEventArgs e)
            {
                if (_drNewRow != null)
                {
                    string hashCode = this._drNewRow.GetHashCode().ToString(CultureInfo.InvariantCulture);
                    string eHashCode = e.Row.GetHashCode().ToString(CultureInfo.InvariantCulture);
                    if (!string.IsNullOrEmpty(hashCode) &&
                        hashCode != eHashCode
                        && _rowData.ContainsKey(hashCode))
                    {
                        NotesAndAttachmentsRowData rowData = (NotesAndAttachmentsRowData)_rowData[hashCode];

                        _rowData.Remove(hashCode);
                        _rowData.Add(e.Row.GetHashCode().ToString(CultureInfo.InvariantCulture), rowData);
                        ClearNewRow();
                    }
                }

                // A new row now exists in the table, so the flag set by _grid_CurrentCellMoving is
                // cleared.
                _inNewRow = false;
                if (_drNewRow == null)
                {
                    SetNewRow(e.Row, GridReference.CurrentCell.RowIndex);
                }
            }

            /// <summary>
            /// Paints the icon for each icon-column cell and cancels the default drawing when an
            /// icon is drawn. When no image is chosen, the cell is left to draw normally.
            /// </summary>
            private void _grid_CellDrawn(object sender, GridDrawCellEventArgs e)
            {

                //if we are in grid unbound, the button boes not exist
                if (this.GridReference.DataSource == null)
                {
                    // With no data source, there are no rows to look up, so nothing is drawn.
                    return;
                }
                //We have images for both attachments and notes
                //but we default to false to optimize on how we dispaly even those cells
                bool isNotesColumn = DoesColumnMatchTag(e.ColIndex, _notesColumnTag);
                bool isAttachmentsColumn = DoesColumnMatchTag(e.ColIndex, _attachmentsColumnTag);

                // If we have drawn text for one of the rows in the
                // TestColumn we provide our image instead of the text.
                if (e.RowIndex < GridReference.Model.RowCount || _inNewRow)
                {
                    if (isNotesColumn || isAttachmentsColumn)
                    {
                        Image image = null;
                        if (e.RowIndex == 0)
                        {
                            // The header row always shows the large None icon, whether or not any
                            // row has content.
                            image = isNotesColumn ? _noteBmpNoteHasNothing : _attachmentBmpNone;
                        }
                        else
                        {
                            DataRow dataRow = GetCurrentDataRow(e.RowIndex, e.ColIndex);

                            if (dataRow != null)
                            {
                                // Hovering while editing shows the small None icon. The cache
                                // check below can replace it with the Some icon, so a row with
                                // content always shows Some.
                                if (_hoveringRow == e.RowIndex &&
                                    _hoveringCol == e.ColIndex &&
                                    GridReference.EnableEdit)
                                {
                                    image = isNotesColumn ? _noteBmpHasNoneSmall : isAttachmentsColumn ? _attachmentBmpHasNoneSmall : null;
                                }
                              
                                string key = dataRow.GetHashCode().ToString(CultureInfo.InvariantCulture);

                                if (_rowData.ContainsKey(key))
                                {

                                    NotesAndAttachmentsRowData rowNA = (NotesAndAttachmentsRowData)_rowData[key];
                                    if (isNotesColumn)
                                    {
                                        if (rowNA.HasNotes)
                                        {
                                            image = _noteBmpHasSomeSmall;
                                        }
                                    }
                                    else if (isAttachmentsColumn)
                                    {
                                        if (rowNA.HasAttachments)
                                        {
                                            image = _attachmentBmpHasSomeSmall;
                                        }
                                    }
                                }
                            }
                        }
                        if (image != null)
                        {
                            // The right text margin is widened by the image width before the
                            // renderer draws the cell background. The image is then placed 10
                            // pixels in from the left edge and 2 down from the top.
                            e.Style.TextMargins.Right = image.Width;
                            // Draw the cell with the Renderer.
                            e.Renderer.Draw(e.Graphics, e.Bounds, e.RowIndex, e.ColIndex, e.Style);

                            // Draw the image at the specified bounds in the cell.
                            Point imageLocation = new Point(e.Bounds.Left + 10, e.Bounds.Top + 2);
                            Rectangle imageBounds = new Rectangle(imageLocation, image.Size);
                            e.Graphics.DrawImage(image, imageBounds);
                            // We have drawn the cell so cancel the drawing.
                            e.Cancel = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Trap when the user clicks on a cell.  If its the image cell, display a note
            /// for the given row.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void _grid_CellClick(object sender, GridCellClickEventArgs e)
            {
                // Row 0 is the header, so clicks there are ignored; nothing opens when editing is
                // disabled.
                if (e.RowIndex > 0 && GridReference.EnableEdit)
                {
                    if (DoesColumnMatchTag(e.ColIndex, _notesColumnTag) && _notesService != null)
                    {
                        // Cancel is set in finally, so the grid does not handle the click further
                        // even when the dialog code throws.
                        try
                        {
                            DisplayDataForCurrentRow(e.RowIndex, e.ColIndex, NotesOrAttachments.Notes);
                        }
                        finally
                        {
                            //stop further processing
                            e.Cancel = true;
                        }

                    }
                    else if (DoesColumnMatchTag(e.ColIndex, _attachmentsColumnTag) && _attachmentsService != null)
                    {
                        try
                        {
                            DisplayDataForCurrentRow(e.RowIndex, e.ColIndex, NotesOrAttachments.Attachments);
                        }
                        finally
                        {
                            //stop further processing
                            e.Cancel = true;
                        }
                    }
                }
            }

        #endregion

        #region Public Agent Properties
            /// <summary>
            /// Key to Notes service in WorkingSet
            /// </summary>
            [Category("Agent Properties")]
            [Description("The underlying NotesService object for this grid.  If not supplied in WorkingSet, no notes column will be added to grid.")]
            public String NotesService
            {
                // Working-set key read by OnActivate to find the notes service.
                get { return _notesServiceKey; }
                set { _notesServiceKey = value; }
            }

            /// <summary>
            /// Keys to Attachments service in WorkigSet
            /// </summary>
            [Category("Agent Properties")]
            [Description("The underlying AttachmnentsService object for this grid.  If not supplied in WorkingSet, no attachments column will be added to grid.")]
            public String AttachmentsService
            {
                // Working-set key read by OnActivate to find the attachments service.
                get { return _attachmentsServiceKey; }
                set { _attachmentsServiceKey = value; }
            }

            /// <summary>
            /// Key to delegate in WorkingSet that will be called when user launches notes/attachment dialog.  This is an event handler that caller will instantiate for formatting title.
            /// </summary>
            [Category("Agent Properties")]
            [Description("Object that will fire an event when user launches notes/attachments dialogs.  Optionally included in WorkingSet.")]
            public String OnLaunchDlgEvent
            {
                // Working-set key read by OnActivate to find the dialog-launch handler.
                get { return _onClickEventKey; }
                set { _onClickEventKey = value; }
            }
        #endregion

        #region Public Agent Targets

            /// <summary>
            /// Writes every cached DataSet with changes back through its service. Rows are taken in
            /// the Hashtable's order, which is not the grid's order. A notes or attachments DataSet
            /// is sent only when its service exists and HasChanges is true. The method returns a
            /// success response, or an error response built from the first failure that is not a
            /// concurrency error.
            /// </summary>
            string Save(IMessageTypeDescriptorReader reader, object argument)
            {
                ArgumentValidator.ValidateNonNullReference(reader, "reader", "GridNotesAndAttachmentsAgent.Save");

                string retVal = new SuccessResponse().Xml;

                // Each row's notes and attachments are saved in their own try blocks. A
                // concurrency failure is logged and the loop goes on to the next row. Any other
                // failure ends the loop and returns an error response.
                try
                {
                    //go through cached datasets for each row in _rowData and save back the changes
                    foreach (NotesAndAttachmentsRowData rowNA in _rowData.Values)
                    {

                        // With no notes service, HasChanges is never called, so a null Notes
                        // DataSet in the entry is not touched.
                        try
                        {
                            //the notes *service class* will see if the user has the right to write to the metadata and throw if necessary
                            if ((_notesService != null) && (rowNA.Notes.HasChanges()))
                            {
                                _notesService.UpdateNotes(rowNA.StoItem, rowNA.Notes);

                            }
                        }
                        catch (DataUpdateException ex)
                        {
                            // Only a DataUpdateException wrapping a DBConcurrencyException is
                            // logged and skipped; any other exception reaches the outer catch and
                            // stops the loop.
                            if (ex.InnerException != null && ex.InnerException is DBConcurrencyException)
                            {
                                LogConcurrencyException(rowNA.Notes, NotesOrAttachments.Notes);
                            }
                            else
                            {
                                throw;
                            }
                        }

                        try
                        {
                            //the notes *service class* will see if the user has the right to write to the metadata and throw if necessary
                            //That covers for UMAPI against direct AOF Calls.  When we add other criteria we should probably move the whole thing to metadata
                            if ((_attachmentsService != null) && (rowNA.Attachments.HasChanges()))
                            {
                                _attachmentsService.UpdateAttachments(rowNA.StoItem, rowNA.Attachments);
                            }
                        }
                        catch (DataUpdateException ex)
                        {
                            if (ex.InnerException != null && ex.InnerException is DBConcurrencyException)
                            {
                                LogConcurrencyException(rowNA.Attachments, NotesOrAttachments.Attachments);
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                    // Reached only when every row was processed, so a failed save leaves the agent
                    // dirty.
                    _isDirty = false;

                }
                catch (Exception ex)
                {
                    retVal = new ErrorResponse(ex).Xml;
                }
                return retVal;
            }

            /// <summary>
            /// Reports _isDirty in the response as the string from bool.ToString(), "True" or
            /// "False". It becomes true after a dialog edit and false after a complete save.
            /// </summary>
            string IsDirty(IMessageTypeDescriptorReader reader, object argument)
            {
                ArgumentValidator.ValidateNonNullReference(reader, "reader", "GridNotesAndAttachmentsAgent.Save");
                SuccessResponse resp = new SuccessResponse(AOF.Constants.IsDirty);
                ReturnParam rtn = new ReturnParam(AOF.Constants.IsDirty, _isDirty.ToString(), "xsd:string");
                resp.ReturnParams.Add(rtn);
                return resp.Xml;
            }

            /// <summary>
            /// Merges the cached notes of every row into the caller's DataSet, which must be a
            /// DataSet or validation fails. If one merge throws, rows merged before it stay in the
            /// caller's DataSet and an error response is returned.
            /// </summary>
            string GetCurrentNotes(IMessageTypeDescriptorReader reader, object argument)
            {
                ArgumentValidator.ValidateNonNullReference(reader, "reader", "GridNotesAndAttachmentsAgent.GetNotes");
                ArgumentValidator.ValidateNonNullReference(argument, "argument", "GridNotesAndAttachmentsAgent.GetNotes");
                DataSet dsNotes = argument as DataSet;
                ArgumentValidator.ValidateNonNullReference(dsNotes, "dsNotes", "GridNotesAndAttachmentsAgent.GetNotes");

                string retVal = new SuccessResponse().Xml;

                try
                {
                    //merge the cached notes of every row into the supplied dataset
                    foreach (NotesAndAttachmentsRowData rowNA in _rowData.Values)
                    {
                        // Rows are merged in the Hashtable's order.
                        dsNotes.Merge(rowNA.Notes);
                    }
                }
                catch (Exception ex)
                {
                    retVal = new ErrorResponse(ex).Xml;
                }
                return retVal;
            }

            /// <summary>
            /// Same as GetCurrentNotes, but merges each row's cached attachments instead.
            /// </summary>
            string GetCurrentAttachments(IMessageTypeDescriptorReader reader, object argument)
            {
                ArgumentValidator.ValidateNonNullReference(reader, "reader", "GridNotesAndAttachmentsAgent.GetAttachments");
                ArgumentValidator.ValidateNonNullReference(argument, "argument", "GridNotesAndAttachmentsAgent.GetAttachments");
                DataSet dsAttachments = argument as DataSet;
                ArgumentValidator.ValidateNonNullReference(dsAttachments, "dsAttachments", "GridNotesAndAttachmentsAgent.GetAttachments");

                string retVal = new SuccessResponse().Xml;

                try
                {
                    //merge the cached attachments of every row into the supplied dataset
                    foreach (NotesAndAttachmentsRowData rowNA in _rowData.Values)
                    {
                        //merge in to the current dataset
                        dsAttachments.Merge(rowNA.Attachments);
                    }
                }
                catch (Exception ex)
                {
                    retVal = new ErrorResponse(ex).Xml;
                }
                return retVal;
            }

            //Get notes for the current row only
            string GetCurrentRowNotes(IMessageTypeDescriptorReader reader, object argument)
            {
                // Validates the reader and the argument, then requires the argument to be a
                // DataSet.
                ArgumentValidator.ValidateNonNullReference(reader, "reader", "GridNotesAndAttachmentsAgent.GetCurrentRowNotes");
                ArgumentValidator.ValidateNonNullReference(argument, "argument", "GridNotesAndAttachmentsAgent.GetCurrentRowNotes");
                DataSet dsNotes = argument as DataSet;
                ArgumentValidator.ValidateNonNullReference(dsNotes, "dsNotes", "GridNotesAndAttachmentsAgent.GetCurrentRowNotes");

                string retVal = new SuccessResponse().Xml;

                try
                {
                    // Current cell row only; a pending new row counts if it has a cache entry.
                    NotesAndAttachmentsRowData rowNA = GetCurrentInMemoryNotesAndAttachments();

                    if (rowNA != null)
                    {
                        // If the current row has no cache entry, the caller's DataSet is left
                        // unchanged.
                        dsNotes.Merge(rowNA.Notes);
                    }
                }
                catch (Exception ex)
                {
                    retVal = new ErrorResponse(ex).Xml;
                }
                return retVal;
            }

            //Get attachments for the current row only
            string GetCurrentRowAttachments(IMessageTypeDescriptorReader reader, object argument)
            {
                // Same as GetCurrentRowNotes, but for the current row's cached attachments; with
                // no cache entry, the caller's DataSet is unchanged.
                ArgumentValidator.ValidateNonNullReference(reader, "reader", "GridNotesAndAttachmentsAgent.GetCurrentRowAttachments");
                ArgumentValidator.ValidateNonNullReference(argument, "argument", "GridNotesAndAttachmentsAgent.GetCurrentRowAttachments");
                DataSet dsAttachments = argument as DataSet;
                ArgumentValidator.ValidateNonNullReference(dsAttachments, "dsAttachments", "GridNotesAndAttachmentsAgent.GetCurrentRowAttachments");

                string retVal = new SuccessResponse().Xml;

                try
                {
                    NotesAndAttachmentsRowData rowNA = GetCurrentInMemoryNotesAndAttachments();

                    if (rowNA != null)
                    {
                        // Merges into the caller's DataSet in place; the response carries only
                        // success or the error.
                        dsAttachments.Merge(rowNA.Attachments);
                    }
                }
                catch (Exception ex)
                {
                    retVal = new ErrorResponse(ex).Xml;
                }
                return retVal;
            }

        #endregion

    }

        #endregion
}
