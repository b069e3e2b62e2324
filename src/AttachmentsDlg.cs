using Sage.Windows.Forms.Controls;
using System;
using Syncfusion.Windows.Forms.Grid;
using Sage.Diagnostics;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Drawing;
using Sage.PInvoke;
using Sage.Windows.Forms.AOF;
using System.ComponentModel;
using System.Windows.Forms;
using Sage.Windows.Forms.CompositeControls;
using Sage.Business.AOF.Services;

namespace Sage.LS1.NotesAndAttachments
{
    /// <summary>
    /// AttachmentsDlg lets users add new attachments and opens them for viewing or editing. You must first use 
    /// the non default constructor for instantiating this class and pass it an instance of Sage.Business.AOF.Services.AttachmentsService.
    /// Call one of the Show methods to display the dialog on top of all other windows, one of the ShowDialog methods to display
    /// a modal dialog, or the UpdateAttachments methods to update the attachment hyperlinks without showing the dialog but not without having
    /// processed them first.
    /// </summary>
    /// <remarks>Managed code clients must make calls to the non-default constructor before calling any of the public methods.
    /// Client does not need to call the Update method on a DataAdapter instance.</remarks>
    public class AttachmentsDlg : System.Windows.Forms.Form
    {
        #region Data members

        /// <summary>
        /// The private constructor creates no controls, so it cannot be used to show the dialog.
        /// </summary>
        private AttachmentsDlg()
        {
        }

        private bool _cancelled;

        /// <summary>
        /// The tooltip delay is in milliseconds.
        /// </summary>
        private const int _toolTipInitialDelay = 500;
        /// <summary>
        /// -1 in both hover fields means no data cell is under the pointer.
        /// </summary>
        private int hoverRow = -1;
        private int hoverCol = -1;
        private const int _numColumnsPervasive = 3;
        private bool _isPervasiveData;
        private System.Windows.Forms.ToolTip toolTip;

        private DataSet _dsAttachmentsCache = null;
        private DataRow _drStoItem = null;
        private AttachmentsService _attachmentsService = null;

        private bool _wasDirty = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button cmdOk;
        private System.Windows.Forms.Button cmdCancel;
        private GridDataBoundGrid gridAttachments;

        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private GridBoundColumn colName;
        private GridBoundColumn colDesc;
        private GridBoundColumn colDate;
        private GridBoundColumn colLocation;
        private GridBoundColumn colOwner;

        private PersistWindowStateComponent persistWindowStateComponent1;
        private Sage.Windows.Forms.AOF.GridColumnSaverAgent gridColumnSaverAgent1;
        private Sage.AOF.WorkingSet workingSet1;
        private Sage.Windows.Forms.AOF.Design.GridAgentOrganizer gridAgentOrganizer1;
        private Sage.Windows.Forms.AOF.GridFacilitiesAgent gridFacilitiesAgent1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripAdd;
        private System.Windows.Forms.ToolStripButton toolStripOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripDelete;
        private System.Windows.Forms.ToolStripButton toolStripHelp;
        private Sage.Windows.Forms.AOF.GridShowHideColumnAgent gridShowHideColumnAgent1;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of the AttachmentsDlg class.
        /// </summary>
        /// <param name="attachmentsService">An instance of Sage.Business.AOF.Services.AttachmentsService used to 
        /// retrieve hyperlinks and other business logic. Must not be null.</param>
        public AttachmentsDlg(AttachmentsService attachmentsService)
        {
            // The service is checked before any control is created, so a null argument fails
            // before a form is built.
            ArgumentValidator.ValidateNonNullReference(attachmentsService, "attachmentsService", "AttachmentsDlg.AttachmentsDlg");
            _attachmentsService = attachmentsService;
            InitializeComponent();
            toolTip = new System.Windows.Forms.ToolTip(components);
            toolTip.InitialDelay = _toolTipInitialDelay;
            // A ReshowDelay of 0 shows the next cell's tip at once while moving between cells.
            toolTip.ReshowDelay = 0;
            // Dynamic row height lets wrapped text enlarge a row instead of clipping it.
            gridAttachments.Model.Options.WrapCellBehavior = GridWrapCellBehavior.DynamicRowHeight;
            SetInitialButtonStatus();
            AddEventHandlers();
        }

        #endregion

        #region Shows

        /// <summary>
        /// Lets users add new attachments and opens hyperlinks for viewing or editing. The form is shown non-modal on top of all other windows.
        /// Based on instance of AttachmentsService created using application's default user data manager instance.
        /// <returns>This method does not return a result.</returns>
        /// </summary>
        public void Show(DataRow drStoItem, DataSet attachments)
        {
            InitializeAttachmentsDlg(drStoItem, attachments, null);
            base.Show();
        }

        /// <summary>
        /// Lets users add new attachments and opens hyperlink for viewing or editing. 
        /// The form is shown non-modal on top of all other windows. 
        /// The attachments dataset must have been obtained by calling the application's user data manager instance.
        /// <returns>This method does not return a result.</returns>
        /// </summary>
        public void Show(DataRow drStoItem, DataSet attachments, String dlgTitle)
        {
            InitializeAttachmentsDlg(drStoItem, attachments, dlgTitle);
            base.Show();
        }

        /// <summary>
        /// Lets users add new attachments and opens them for viewing or editing, based on the hyperlink for each attachment.
        /// Clients must call the ShowDialog method of another form and pass it as the owner when calling the Show method
        /// of an instance of this form.
        /// <returns>This method does not return a result.</returns>
        /// </summary>
        public void Show(System.Windows.Forms.IWin32Window owner, DataRow drStoItem, DataSet attachments)
        {
            InitializeAttachmentsDlg(drStoItem, attachments, null);
            base.Show(owner);
        }

        /// <summary>
        /// Lets users add new attachments and opens them for viewing or editing, based on the hyperlink for each attachment.
        /// Clients must call the ShowDialog method of another form and pass it as the owner when calling the Show method
        /// of an instance of this form. The attachments dataset must have been obtained by calling the application's user data manager instance.
        /// <returns>This method does not return a result.</returns>
        /// </summary>
        public void Show(System.Windows.Forms.IWin32Window owner, DataRow drStoItem, DataSet attachments, String dlgTitle)
        {
            InitializeAttachmentsDlg(drStoItem, attachments, dlgTitle);
            base.Show(owner);
        }

        #endregion

        #region ShowDialogs

        /// <summary>
        /// Lets users add new attachments and opens them for viewing or editing, based on the hyperlink for each attachment.
        /// Defaults are used for the owner window, and an AttachmentsService is created based on the application's default user data manager instance.
        /// <returns>DialogResult: OK or Cancel.</returns>
        /// </summary>
        public DialogResult ShowDialog(DataRow drStoItem, DataSet attachments)
        {
            InitializeAttachmentsDlg(drStoItem, attachments, null);
            return base.ShowDialog();
        }

        /// <summary>
        /// Lets users add new attachments and opens them for viewing or editing.
        /// The default owner window is used. The attachments dataset must have been obtained by calling the application's user data manager instance. 
        /// <returns>DialogResult: OK or Cancel.</returns>
        /// </summary>
        public DialogResult ShowDialog(DataRow drStoItem, DataSet attachments, String dlgTitle)
        {
            InitializeAttachmentsDlg(drStoItem, attachments, dlgTitle);
            return base.ShowDialog();
        }

        /// <summary>Lets users add new attachments and opens them for viewing or editing, based on the hyperlink for each attachment.
        /// An instance of AttachmentsService must be created based on the application's default user data manager instance and passed to the non-default constructor.
        /// <returns>DialogResult: OK or Cancel.</returns>
        /// </summary>
        public DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner, DataRow drStoItem, DataSet attachments)
        {
            InitializeAttachmentsDlg(drStoItem, attachments, null);
            return base.ShowDialog(owner);
        }

        /// <summary>
        /// Lets users add new attachments and opens them for viewing or editing, based on the hyperlink for each attachment.
        /// The dialog is shown modal to the given owner window. The attachments dataset must have been obtained by calling the application's user data manager instance. 
        /// <returns>DialogResult: OK or Cancel.</returns>
        /// </summary>
        public DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner, DataRow drStoItem, DataSet attachments, String dlgTitle)
        {
            InitializeAttachmentsDlg(drStoItem, attachments, dlgTitle);
            return base.ShowDialog(owner);
        }

        #endregion

        /// <summary>
        /// Updates the Attachments Database using the attachmentsService and the cached dataset.
        /// Clients should not call the Update method on the dataset adapter.
        /// </summary>
        public void UpdateAttachments()
        {
            try
            {
                _attachmentsService.UpdateAttachments(_drStoItem, _dsAttachmentsCache);
            }
            catch (Sage.Business.AOF.DataUpdateException ex)
            {
                // Only a DataUpdateException wrapping a DBConcurrencyException is handled here;
                // every other update failure is rethrown to the caller.
                if (ex.InnerException != null && ex.InnerException is DBConcurrencyException)
                {
                    DialogResult result = MessageBoxHelper.Show(this, Sage.LS1.NotesAndAttachments.Resources.MsgAttachmentsConcurrencyViolation, this.Text,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);

                    // Yes reloads the stored attachments over the cache and drops this dialog's
                    // pending edits. No leaves the cache as it was, still holding those edits.
                    if (result == DialogResult.Yes)
                    {
                        DataSet latestAttachments = _attachmentsService.GetAttachments(_drStoItem);
                        NotesAndAttachmentsHelper.CopyDataSet(latestAttachments, _dsAttachmentsCache);
                    }
                }
                else
                    throw;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // Handlers are removed only when components exist; a form built with the
                    // private constructor has none.
                    RemoveEventHandlers();
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        private void PersistSettings()
        {
            // This asks the settings coordinator in the workspace to save, which includes window
            // state and grid columns.
            workingSet1.MessageBoard(Sage.AOF.WorkingSetScope.Workspace).SendMessage(new Sage.Messaging.MessageTypeDescriptor(Sage.AOF.Constants.RaiseSaveforSettingsCoordinator).Xml, null);
            // WasDirty reports that settings were saved at least once; it does not track whether
            // attachment data changed.
            _wasDirty = true;
        }

        /// <summary>
        /// Nothing is selected before binding, so both row actions start disabled.
        /// </summary>
        private void SetInitialButtonStatus()
        {
            toolStripOpen.Enabled = false;
            toolStripDelete.Enabled = false;
        }

        private void InitializeAttachmentsDlg(DataRow drStoItem, DataSet dsAttachments, String dlgTitle)
        {
            ArgumentValidator.ValidateNonNullReference(drStoItem, "drStoItem", "AttachmentsDlg.InitializeAttachmentsDlg");
            ArgumentValidator.ValidateNonNullReference(dsAttachments, "dsAttachments", "AttachmentsDlg.InitializeAttachmentsDlg");
            // The dataset's layout is checked before the grid binds to Tables[0].
            AttachmentsService.ValidateAttachmentsDataSet(dsAttachments);

            // A null title falls back to the resource format filled with the record's description.
            // An empty string is used as given.
            if (dlgTitle == null)
            {
                dlgTitle = String.Format(CultureInfo.CurrentCulture, Resources.AttachmentsDlgDefaultTitle,
                        AttachmentsService.GetStoItemDescription(drStoItem));
            }

            this.Text = dlgTitle;
            gridAttachments.Focus();

            // Only the presence of the key matters here; its value is never read.
            _isPervasiveData = dsAttachments.ExtendedProperties.Contains("IsPervasiveData");

            // Description and Owner are removed before the grid is bound. The Count guard keeps a
            // second Show call from removing them again, because after the first removal the grid
            // holds exactly _numColumnsPervasive columns.
            if (_isPervasiveData && gridAttachments.GridBoundColumns.Count > _numColumnsPervasive)
            {
                GridBoundColumn descColumn = GetColumnForMappingName("Description");
                gridAttachments.GridBoundColumns.Remove(descColumn);
                GridBoundColumn ownerColumn = GetColumnForMappingName("Owner");
                gridAttachments.GridBoundColumns.Remove(ownerColumn);
            }

            // The grid must be bound before rows are selected below, because Model.RowCount
            // reflects the bound table.
            gridAttachments.DataSource = dsAttachments.Tables[0];

            _dsAttachmentsCache = dsAttachments;
            _drStoItem = drStoItem;
            // Mono raises the closing events for Cancel before its Click handler sets _cancelled,
            // so a flag left over from the last show is cleared here.
            _cancelled = false;

            // Row 0 is the column header, so row 1 is the first data row. An empty table leaves
            // nothing selected, and Open and Delete stay disabled.
            if (gridAttachments.Model.RowCount > 0)
            {
                gridAttachments.Selections.Clear();
                gridAttachments.Selections.SelectRange(GridRangeInfo.Row(1), true);
                gridAttachments.Binder.CurrentPosition = gridAttachments.Binder.RowIndexToPosition(1);
            }
        }
        
        /// <summary>
        /// Returns null when no column has the mapping name.
        /// </summary>
        private GridBoundColumn GetColumnForMappingName(String mappingName)
        {
            foreach (GridBoundColumn col in gridAttachments.GridBoundColumns)
            {
                if (col.MappingName == mappingName)
                    return col;
            }
            return null;
        }

        private void AddEventHandlers()
        {
            gridAttachments.Model.QueryColWidth += new Syncfusion.Windows.Forms.Grid.GridRowColSizeEventHandler(Model_QueryColWidth);
        }


        private void RemoveEventHandlers()
        {
            gridAttachments.Model.QueryColWidth -= new Syncfusion.Windows.Forms.Grid.GridRowColSizeEventHandler(Model_QueryColWidth);
        }

        private bool DeleteSelectedAttachments()
        {
            bool result = false;

            // A null or empty selection returns false without prompting.
            List<int> selectedRowNumbers = GridUtility.GetRowNumbersForAnySelection(gridAttachments);
            if (selectedRowNumbers != null && selectedRowNumbers.Count > 0)
            {
                string msg = "";
                // The multiple-row prompt shows only the count, formatted invariantly. For
                // example, 3 selected rows give "3".
                if (selectedRowNumbers.Count > 1)
                {
                    msg = String.Format(CultureInfo.CurrentCulture, Resources.MsgConfirmMultipleAttachmentsDelete, selectedRowNumbers.Count.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    // Add only one column's data to make it less deep vertically... also, make it a little 
                    // less chatty by not prefacing or postfixing with messages.
                    string strAttachmentName = gridAttachments[selectedRowNumbers[0], 1].Text;
                    msg = String.Format(CultureInfo.CurrentCulture, Resources.MsgConfirmAttachmentDelete, strAttachmentName);
                }

                DialogResult delResponse = MessageBoxHelper.Show(this, msg, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (delResponse == DialogResult.Yes)
                {
                    // The DataRows are collected first and deleted afterwards. Deleting inside the
                    // first loop would shift the positions that later row numbers map to, so those
                    // numbers would point at the wrong rows.
                    List<DataRow> drList = new List<DataRow>();
                    foreach (int rowNum in selectedRowNumbers)
                    {
                        // Column 0 is passed only to locate the row; the returned Row is null for
                        // grid rows without a data row, and those rows are skipped.
                        SelectedDataInfo selectedDataInfo = GridUtility.GetSelectedDataRowInfo(gridAttachments, rowNum, 0);
                        if (selectedDataInfo.Row != null)
                            drList.Add(selectedDataInfo.Row);
                    }
                    foreach (DataRow deleteMe in drList)
                    {
                        deleteMe.Delete();
                    }
                    // A true result means the user confirmed the delete. It is true even if no
                    // selected row mapped to a DataRow.
                    result = true;
                    // Since the action is a multi-select, remove the selections because they are confusing
                    // after the deletion is complete.
                    gridAttachments.Selections.Clear();
                    SetButtonEnableStatus();
                }
            }
            return result;
        }

        private void OpenSelectedAttachments()
        {
            int iColLocation = GridUtility.GetColumnIndex(gridAttachments, "Location");
            // Each selected row is opened in turn. Rows with an empty Location are skipped.
            List<int> rowNumbers = GridUtility.GetRowNumbersForAnySelection(gridAttachments);
            foreach (int rowNum in rowNumbers)
            {
                string locationHyperLink = gridAttachments[rowNum, iColLocation].Text;
                if (!String.IsNullOrEmpty(locationHyperLink))
                {
                    try
                    {
                        // The location is opened through the shell's file association. Only
                        // Win32Exception, such as a missing file or a missing association, is
                        // shown to the user; other exceptions propagate.
                        System.Diagnostics.Process.Start(locationHyperLink);
                    }
                    catch (System.ComponentModel.Win32Exception ex)
                    {
                        MessageBoxHelper.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
        }

        private static String GetCurrentUser()
        {
            String user = Sage.Business.Security.SecurityServices.CurrentUserIdentifier();
            if (!String.IsNullOrEmpty(user))
                return user;
            else
            {
                return String.Format(CultureInfo.InvariantCulture, "{0}\\{1}",
                    Environment.UserDomainName, Environment.UserName);
            }
        }

        /// <summary>
        /// Retrieves the Location values in the Attachements dialog.
        /// </summary>
        private List<string> GetLocationsListFromDlg()
        {
            List<String> existingFiles = new List<String>();
            int locationColIndex = GridUtility.GetColumnIndex(gridAttachments, "Location");

            // Grid rows run from 1 to RowCount inclusive, because row 0 is the header.
            for (int rowIndex = 1; rowIndex <= gridAttachments.Model.RowCount; ++rowIndex)
            {
                existingFiles.Add(gridAttachments[rowIndex, locationColIndex].Text);
            }
            return existingFiles;
        }

        /// <summary>
        /// Callers pass the list built by VerifyFilesBeingAdded; an empty list shows nothing.
        /// </summary>
        private void DisplayDuplicateWarningsOnAdd(List<string> locationsAlreadyInDb)
        {
            if (locationsAlreadyInDb.Count > 0)
            {
                StringBuilder error = new StringBuilder();
                foreach (string fullFilePath in locationsAlreadyInDb)
                {
                    // Each path is prefixed with CRLF, so every path lands on its own line under
                    // the message text.
                    error.AppendFormat(CultureInfo.CurrentCulture, "\r\n{0}", fullFilePath);
                }
                string msgFormat = locationsAlreadyInDb.Count > 1 ? Resources.MsgFilesAlreadyAttached : Resources.MsgFileAlreadyAttached;
                string msg = String.Format(CultureInfo.CurrentCulture, msgFormat, error.ToString());
                MessageBoxHelper.Show(this, msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Returns Yes when the list is empty, so callers can treat Yes as "proceed" whether or not
        /// a prompt was shown.
        /// </summary>
        private DialogResult DisplaySharedWarningOnAdd(List<String> filesNotShared)
        {
            if (filesNotShared.Count > 0)
            {
                StringBuilder error = new StringBuilder();
                foreach (string fullFilePath in filesNotShared)
                {
                    error.AppendFormat(CultureInfo.CurrentCulture, "\r\n{0}", fullFilePath);
                }
                string msgFormat = filesNotShared.Count > 1 ? Resources.MsgWarnOnNonSharedFiles : Resources.MsgWarnOnNonSharedFile;
                string msg = String.Format(CultureInfo.CurrentCulture, msgFormat, error.ToString());
                return MessageBoxHelper.Show(this, msg, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            }
            return DialogResult.Yes;
        }

        /// <summary>
        /// Locations must contain fully qualified file names including paths.
        /// </summary>
        private void AddAttachmentsFromList(string[] locations)
        {
            DataTable table = GridUtility.GetDataTableFromDataSource(gridAttachments);
            String currentUser = GetCurrentUser();

            foreach (string location in locations)
            {
                AttachmentInfo attachmentInfo = AttachmentInfoHelper.GetAttachmentInfo(location);
                // This will make things on a network drive come out as UNC paths instead.
                string locationForGrid = GetUNCForFilePath(location);
                // Existence is checked on the converted path, so a share path that cannot be
                // reached fails here even if the local path exists.
                if (IsAttachmentValid(locationForGrid)) 
                {
                    // The description is always added empty, and every new row gets the same owner
                    // and the file's own modified time.
                    AttachmentsService.AddNewAttachment(_isPervasiveData, _drStoItem, table,
                        attachmentInfo.FileName, "", locationForGrid,
                        attachmentInfo.FileModifiedDateTime, currentUser);
                }
                else 
                {
                    string msg = String.Format(CultureInfo.CurrentCulture, Resources.MsgCouldNotAddPathTooLong, locationForGrid);
                    MessageBoxHelper.Show(this, msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// The last grid row is RowCount because data rows start at 1; this brings the newest
        /// addition into view after an add.
        /// </summary>
        private void SelectLastRowInGrid()
        {
            if (gridAttachments.Model.RowCount > 0)
            {
                gridAttachments.Selections.Clear();
                gridAttachments.Selections.SelectRange(GridRangeInfo.Row(gridAttachments.Model.RowCount), true);
                gridAttachments.Binder.CurrentPosition = gridAttachments.Binder.RowIndexToPosition(gridAttachments.Model.RowCount);
            }
        }

        /// <summary>
        /// Will add all files selected using the OpenFileDialog box, and will then 
        /// focus and select the last row in the grid.
        /// </summary>
        private void AddAttachments()
        {
            DialogResult fileDialogResult = openFileDialog.ShowDialog(this);
            if (fileDialogResult == DialogResult.OK)
            {
                AddAttachmentsFromList(openFileDialog.FileNames);
                // After a successful add, the last row is selected so the new attachment is
                // visible.
                SelectLastRowInGrid();
            }
        }

        /// <summary>
        /// Any failure falls back to the path as given, so callers always get a usable string back.
        /// </summary>
        private static String GetUNCForFilePath(String fullFilePath)
        {
            String uncPath = fullFilePath;
            try
            {
                uncPath = Sage.IO.PathUtils.GetUNCPathForFilePath(fullFilePath);
            }
            catch (Exception)
            {
                // We don't really care in this case.
            }
            return uncPath;
        }

        /// <summary>
        /// This function verifies whether the file being added has already been added (locally or by another user).
        /// It also warns the if the file being added has been attached on a drive location other than a network share.
        /// <returns>True if attachements are okay to add; otherwise false.</returns>
        /// </summary>
        private bool VerifyFilesBeingAdded(String[] locations)
        {
            bool ok = true;
            // Compare against what's in the dialog grid control - this covers attachments by other users
            // on this record as well as a user doing an "Add" of an existing attachment.
            List<string> existingFilesOnRecord = GetLocationsListFromDlg();

            List<string> locationsAlreadyInDb = new List<string>();
            List<string> filesNotShared = new List<string>();

            // First, let's define some UNC paths because sometimes, what we're given could just be c:\windows\attachments.docx while 
            // another user is given \\mycomputer\c$\windows\attachments.docx. The later should be fine on this system (assuming the sharing 
            // permissions are valid), but we might as well convert these up front.
            foreach (string location in locations)
            {
                AttachmentInfo attachmentInfo = AttachmentInfoHelper.GetAttachmentInfo(location);
                // Locations with no AttachmentInfo are ignored here and are neither reported as
                // duplicates nor as non-shared.
                if (attachmentInfo != null)
                {
                    // Defaulted to the selected (with possible non UNC path).
                    string locationToCompareForGrid = location;

                    // Paths that are already UNC are compared as given. Local paths are first
                    // converted, so a local path and a share path to the same file can match a
                    // grid row.
                    if (!Sage.IO.PathUtils.IsPathUNC(location))
                    {
                        // For the bits we're about to do, we want to compare either UNC only locations OR
                        // we're comparing only the not UNC locations so the equality checks work.
                        locationToCompareForGrid = GetUNCForFilePath(location);
                        // A path that stays non-UNC after conversion is not on a share, and other
                        // users may not be able to open it.
                        if (!Sage.IO.PathUtils.IsPathUNC(locationToCompareForGrid))
                        {
                            // Track anything that isn't UNC.
                            filesNotShared.Add(locationToCompareForGrid);
                        }
                    }
                    // Track anything that is already attached to this record.
                    if (existingFilesOnRecord.Contains (locationToCompareForGrid))
                    {
                        locationsAlreadyInDb.Add(locationToCompareForGrid);
                    }
                }
            }

            // Duplicates take priority. When any duplicate is found, the non-shared warning is
            // never shown and the whole batch is rejected, including files that are not
            // duplicates.
            if (locationsAlreadyInDb.Count > 0)
            {
                DisplayDuplicateWarningsOnAdd(locationsAlreadyInDb);
                ok = false;
            }
            else
            {
                if (ok && filesNotShared.Count > 0)
                {
                    DialogResult userResponse = DisplaySharedWarningOnAdd(filesNotShared);
                    // Only Yes accepts non-shared files; No rejects the whole batch.
                    ok = (userResponse == DialogResult.Yes);
                }
            }

            return ok;
        }

        /// <summary>
        /// Open and Delete are enabled exactly when at least one row is selected; a null selection
        /// counts as none.
        /// </summary>
        private void SetButtonEnableStatus()
        {
            List<int> selectedRowNumbers = GridUtility.GetRowNumbersForAnySelection(gridAttachments);
            if (selectedRowNumbers != null && selectedRowNumbers.Count > 0)
            {
                toolStripOpen.Enabled = true;
                toolStripDelete.Enabled = true;
            }
            else
            {
                toolStripOpen.Enabled = false;
                toolStripDelete.Enabled = false;
            }
        }

        /// <summary>
        /// Retrieves the shell's small icon for the attachment's file using SHGetFileInfo.
        /// </summary>
        private Image GetImageForRow(int rowIdx)
        {
            string location;
            SHFILEINFO shfi = new SHFILEINFO();

            int iColLocation = gridAttachments.NameToColIndex("Location");
            location = gridAttachments[rowIdx, iColLocation].Text;

            // The return value is nonzero on success; only then does shfi.hIcon hold the small
            // icon for the location.
            IntPtr hImgSmall = Shell32.SHGetFileInfo(location, 0,
                                                     ref shfi,
                                                     System.Runtime.InteropServices.Marshal.SizeOf(shfi),
                                                     Shell32.SHGFI_ICON | Shell32.SHGFI_SMALLICON);

            if (hImgSmall != IntPtr.Zero)
            {
                // The icon is converted to a bitmap so it can be drawn with Graphics.DrawImage.
                // The bitmap is a copy, so the icon and the shell's icon handle are released here.
                System.Drawing.Icon icon = System.Drawing.Icon.FromHandle(shfi.hIcon);
                Bitmap bitmap = icon.ToBitmap();
                icon.Dispose();
                User32.DestroyIcon(shfi.hIcon);
                return bitmap;
            }
            else return null;
        }

        private static bool IsAttachmentValid(string fullFilePathAndName)
        {
            return File.Exists(fullFilePathAndName);
        }


        #region Event Handlers and brief functions

        /// <summary>
        /// The flag is read and cleared in On_FormClosing, so that handler asks about unsaved
        /// changes even when no user-close reason is reported.
        /// </summary>
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // Under circumstances involving Accessibility Client software, the Cancel button
            // fires FormClosing, but does not fire ProcessCmdKey instead.
            _cancelled = true;
        }

        private void gridAttachments_OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            int row;
            int col;
            bool pointToRowCol = gridAttachments.PointToRowCol(new System.Drawing.Point(e.X, e.Y), out row, out col);
            if (pointToRowCol && row > 0)
            {
                // The tooltip is rebuilt only when the pointer enters a different cell. Resetting
                // it on every move would restart its delay and make it flicker.
                if (col != hoverCol || row != hoverRow)
                {
                    hoverCol = col;
                    hoverRow = row;
                    // Deactivating before SetToolTip makes the new text show after InitialDelay
                    // instead of keeping the old tip visible.
                    if (toolTip.Active)
                    {
                        toolTip.Active = false;
                    }
                    string toolTipText;
                    int colLocation = gridAttachments.NameToColIndex("Location");
                    // Validity is always judged from the Location column, whichever column is
                    // hovered. A missing file gives every cell in its row the broken-link text.
                    if (IsAttachmentValid(gridAttachments[row, colLocation].Text))
                    {
                        toolTipText = gridAttachments[hoverRow, hoverCol].Text;
                    }
                    else
                    {
                        // Broken links show a tooltip naming the missing location.
                        string brokenLink = gridAttachments[row, colLocation].Text;
                        toolTipText = String.Format(CultureInfo.CurrentCulture, Resources.MsgBrokenLink, brokenLink);
                    }
                    toolTip.SetToolTip(gridAttachments, toolTipText);
                    toolTip.Active = true;
                }
            }
            else
            {
                // No longer pointing at a cell with text, so deactivate tooltip.
                if (!pointToRowCol || row == 0)
                {
                    hoverCol = -1;
                    hoverRow = -1;
                    if (toolTip.Active)
                    {
                        toolTip.Active = false;
                    }
                }
            }
        }

        private void Model_QueryColWidth(object sender, GridRowColSizeEventArgs e)
        {
            // Pervasive data shows only the first three columns. Any column index above
            // _numColumnsPervasive gets width 0 and Handled is set so the grid keeps that width.
            // This also hides columns the settings agents might restore.
            if (_isPervasiveData && e.Index > _numColumnsPervasive)
            {
                e.Size = 0;
                e.Handled = true;
            }
        }

        private void gridAttachments_OnRowDeleting(object sender, GridRowRangeEventArgs e)
        {
            // The grid's own row removal is always cancelled, so rows are removed only through
            // DataRow.Delete above, after the user said Yes.
            DeleteSelectedAttachments();
            e.Cancel = true;
        }

        private void On_FormClosing(object sender, FormClosingEventArgs e)
        {
            // OK keeps the changes without asking; Mono reports its close as UserClosing too.
            if (_cancelled || (e.CloseReason == CloseReason.UserClosing && this.DialogResult != DialogResult.OK))
            {
                // Under circumstances involving Accessibility Client software, the Cancel button
                // fires FormClosing, but does not fire ProcessCmdKey instead.
                _cancelled = false;
                // Only reached for user closes or after Cancel. Cancel keeps the form open, No
                // discards every pending row change, and Yes keeps the changes in the cache for
                // the caller to save with UpdateAttachments.
                if (_dsAttachmentsCache.HasChanges())
                {
                    String msg = String.Format(CultureInfo.CurrentCulture, Sage.LS1.NotesAndAttachments.Resources.MsgSaveChanges,
                        Sage.LS1.NotesAndAttachments.Resources.MsgAttachments);
                    DialogResult result = MessageBoxHelper.Show(this, msg, this.Text,
                         MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                    else if (result == DialogResult.No)
                    {
                        _dsAttachmentsCache.RejectChanges();
                    }
                }
            }
            // This runs on every FormClosing, even when the close was cancelled above, so WasDirty
            // turns true once any close is attempted.
            PersistSettings();
        }

        /// <summary>
        /// Verifies the selected files and cancels the OK of the file dialog if the verification fails.
        /// </summary>
        private void openFileDialog_OnFileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling FileOk keeps the file dialog open with the selection intact, so the user
            // can change it.
            String[] files = openFileDialog.FileNames;
            if (!VerifyFilesBeingAdded(files))
            {
                e.Cancel = true;
            }
        }

        private void gridAttachments_OnMouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The user could double click on an empty space, so only open attachments
            // when the click hits a cell below the header.
            int row;
            int col;
            bool pointToRowCol = gridAttachments.PointToRowCol(new System.Drawing.Point(e.X, e.Y), out row, out col);
            // Only a left double click on a data row opens anything. The header row is left to the
            // grid, where a double click sorts.
            if (pointToRowCol && e.Button == MouseButtons.Left && row > 0)
            {
                OpenSelectedAttachments();
            }
        }

        private void gridAttachments_OnDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Dropped files are checked with the same rules as the file dialog. Copy is
                // reported only when they were actually added.
                string[] droppedFiles = (string[])e.Data.GetData(DataFormats.FileDrop);

                if (VerifyFilesBeingAdded(droppedFiles))
                {
                    AddAttachmentsFromList(droppedFiles);
                    e.Effect = DragDropEffects.Copy;
                }
            }
        }

        private void gridAttachments_OnDragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] draggedFiles = (string[])e.Data.GetData(DataFormats.FileDrop);

                // The drop is allowed only when every dragged item is an existing file. Folders
                // fail File.Exists, so dragging any folder disables the drop for the whole set.
                bool allFiles = true;
                foreach (String file in draggedFiles)
                {
                    if (!File.Exists(file))
                    {
                        allFiles = false;
                        break;
                    }
                }
                if (allFiles)
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
        }

        /// <summary>
        /// Shows the Explorer context menu for the attachment under a right click.
        /// </summary>
        private void gridAttachments_OnCellClick(object sender, GridCellClickEventArgs e)
        {
            // Only right clicks on data rows whose file exists get the shell menu; other right
            // clicks do nothing.
            if (e.MouseEventArgs.Button == MouseButtons.Right)
            {
                // Do not highlight or do anything with the header line.
                if (e.RowIndex > 0)
                {
                    int locationCol = gridAttachments.NameToColIndex("Location");
                    string attachmentLocation = gridAttachments[e.RowIndex, locationCol].Text;
                    if (File.Exists(attachmentLocation))
                    {
                        ContextMenuHelper.DisplayExplorerContextMenu(attachmentLocation, true, gridAttachments, e.MouseEventArgs.X, e.MouseEventArgs.Y);
                    }
                }
            }
        }

        /// <summary>
        /// This exists to ensure that all selections are made by row selection rather than a random column.
        /// </summary>
        private void gridAttachments_OnCurrentCellActivating(object sender, GridCurrentCellActivatingEventArgs e)
        {
            // A click on a read-only cell is redirected to a full-row selection on column 0.
            // Editable cells such as Description keep their normal cell activation.
            if (gridAttachments[e.RowIndex, e.ColIndex].ReadOnly)
            {
                gridAttachments.Selections.SelectRange(GridRangeInfo.Row(e.RowIndex), true);
                e.ColIndex = 0;
            }
            // Button state is refreshed on every activation because the selection may have
            // changed.
            SetButtonEnableStatus();
        }

        private void toolStripOpen_Click(object sender, EventArgs e)
        {
            OpenSelectedAttachments();
        }

        private void toolStripAdd_Click(object sender, EventArgs e)
        {
            AddAttachments();
        }

        private void toolStripDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedAttachments();
        }

        private void toolStripHelp_Click(object sender, EventArgs e)
        {
            MessageBoxHelper.Show("Not implemented yet!!!");
        }
#endregion


        private void gridAttachments_OnCellDrawn(object sender, GridDrawCellEventArgs e)
        {
            int colName = gridAttachments.NameToColIndex("Name");
            if (e.RowIndex > 0 && e.ColIndex == colName)
            {
                Image toDraw = null;

                int iColLocation = gridAttachments.NameToColIndex("Location");
                // A missing file gets the system warning icon in place of its shell icon.
                if (IsAttachmentValid(gridAttachments[e.RowIndex, iColLocation].Text))
                {
                    toDraw = GetImageForRow(e.RowIndex);
                }
                else
                {
                    // Inaccessible attachments get a system warning icon. The list hands out a
                    // copy of its image, so the list itself is released at once.
                    using (ImageList imglist = new ImageList())
                    {
                        imglist.Images.Add(SystemIcons.Warning);
                        toDraw = imglist.Images[0];
                    }
                }

                if (toDraw != null)
                {
                    e.Style.CellAppearance = GridCellAppearance.Flat;
                    // The right text margin is set to the image width so the text leaves space for
                    // the icon.
                    e.Style.TextMargins.Right = toDraw.Width;
                    // The icon is drawn 3 pixels from the left edge and 1 pixel below the top of
                    // the cell.
                    Point ul = new Point(e.Bounds.Left + 3, e.Bounds.Top + 1);
                    Rectangle rectangle = new Rectangle(ul, toDraw.Size);

                    e.Graphics.DrawImage(toDraw, rectangle);
                    // Both images are new for each paint, so each is released once drawn.
                    toDraw.Dispose();
                    // Cancel is set after drawing so the grid does not paint the cell again over
                    // the icon.
                    e.Cancel = true;
                }
            }
        }

        private void gridAttachments_OnPrepareViewStyleInfo(object sender, GridPrepareViewStyleInfoEventArgs e)
        {
            bool valid;

            int iColLocation = gridAttachments.NameToColIndex("Location");
            // Every data cell of a row whose location is missing is drawn in red. The header row
            // is never checked.
            if (e.RowIndex > 0)
            {
                valid = IsAttachmentValid(gridAttachments[e.RowIndex, iColLocation].Text);
                if (!valid)
                {
                    e.Style.TextColor = Color.Red;
                    e.Cancel = true;
                }
            }

            int colName = gridAttachments.NameToColIndex("Name");
            if (e.RowIndex > 0 && e.ColIndex == colName)
            {
                // Leave room on the left for the icon drawn in the CellDrawn handler.
                e.Style.TextMargins.Left = 20;
                e.Cancel = true;
            }
        }

        public bool WasDirty
        {
            get
            {
                return _wasDirty;
            }
        }



        #region InitializeComponent
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle1 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle2 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle3 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle4 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            this.cmdOk = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.gridAttachments = new Syncfusion.Windows.Forms.Grid.GridDataBoundGrid();
            this.colName = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
            this.colDesc = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
            this.colDate = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
            this.colLocation = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
            this.colOwner = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.persistWindowStateComponent1 = new Sage.Windows.Forms.CompositeControls.PersistWindowStateComponent(this.components);
            this.gridColumnSaverAgent1 = new Sage.Windows.Forms.AOF.GridColumnSaverAgent();
            this.workingSet1 = new Sage.AOF.WorkingSet();
            this.gridAgentOrganizer1 = new Sage.Windows.Forms.AOF.Design.GridAgentOrganizer(this.components);
            this.gridFacilitiesAgent1 = new Sage.Windows.Forms.AOF.GridFacilitiesAgent();
            this.gridShowHideColumnAgent1 = new Sage.Windows.Forms.AOF.GridShowHideColumnAgent();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripAdd = new System.Windows.Forms.ToolStripButton();
            this.toolStripOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripHelp = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridAttachments)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridAgentOrganizer1)).BeginInit();
            this.panel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdOk
            // 
            this.cmdOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdOk.Location = new System.Drawing.Point(559, 378);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(75, 23);
            this.cmdOk.TabIndex = 2;
            this.cmdOk.Text = Sage.LS1.NotesAndAttachments.Resources.BtnOkTitle;
            this.cmdOk.UseVisualStyleBackColor = true;
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdCancel.Location = new System.Drawing.Point(640, 378);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 3;
            this.cmdCancel.Text = Sage.LS1.NotesAndAttachments.Resources.BtnCancelTitle;
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // gridAttachments
            // 
            this.gridAttachments.AllowDragSelectedCols = true;
            this.gridAttachments.AllowDrop = true;
            this.gridAttachments.AllowSelection = ((Syncfusion.Windows.Forms.Grid.GridSelectionFlags)(((Syncfusion.Windows.Forms.Grid.GridSelectionFlags.None | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Any)
                        | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Cell)));
            gridBaseStyle1.Name = "Row Header";
            gridBaseStyle1.StyleInfo.BaseStyle = "Header";
            gridBaseStyle1.StyleInfo.CellType = "RowHeaderCell";
            gridBaseStyle1.StyleInfo.Enabled = true;
            gridBaseStyle1.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            gridBaseStyle2.Name = "Column Header";
            gridBaseStyle2.StyleInfo.BaseStyle = "Header";
            gridBaseStyle2.StyleInfo.CellType = "ColumnHeaderCell";
            gridBaseStyle2.StyleInfo.Enabled = false;
            gridBaseStyle2.StyleInfo.Font.Bold = false;
            gridBaseStyle2.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            gridBaseStyle3.Name = "Standard";
            gridBaseStyle3.StyleInfo.CheckBoxOptions.CheckedValue = "True";
            gridBaseStyle3.StyleInfo.CheckBoxOptions.UncheckedValue = "False";
            gridBaseStyle3.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Window);
            gridBaseStyle4.Name = "Header";
            gridBaseStyle4.StyleInfo.Borders.Bottom = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridBaseStyle4.StyleInfo.Borders.Left = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridBaseStyle4.StyleInfo.Borders.Right = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridBaseStyle4.StyleInfo.Borders.Top = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridBaseStyle4.StyleInfo.CellType = "Header";
            gridBaseStyle4.StyleInfo.Font.Bold = true;
            gridBaseStyle4.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Control);
            gridBaseStyle4.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
            this.gridAttachments.BaseStylesMap.AddRange(new Syncfusion.Windows.Forms.Grid.GridBaseStyle[] {
            gridBaseStyle1,
            gridBaseStyle2,
            gridBaseStyle3,
            gridBaseStyle4});
            this.gridAttachments.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gridAttachments.DefaultRowHeight = 21;
            this.gridAttachments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridAttachments.EnableAddNew = false;
            this.gridAttachments.GridBoundColumns.AddRange(new Syncfusion.Windows.Forms.Grid.GridBoundColumn[] {
            this.colName,
            this.colDesc,
            this.colDate,
            this.colLocation,
            this.colOwner});
            this.gridAttachments.Location = new System.Drawing.Point(0, 25);
            this.gridAttachments.Name = "gridAttachments";
            this.gridAttachments.OptimizeInsertRemoveCells = true;
            this.gridAttachments.Properties.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridAttachments.Properties.RowHeaders = false;
            this.gridAttachments.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.SolidThickText;
            this.gridAttachments.Size = new System.Drawing.Size(703, 335);
            this.gridAttachments.SmartSizeBox = false;
            this.gridAttachments.SortBehavior = Syncfusion.Windows.Forms.Grid.GridSortBehavior.DoubleClick;
            this.gridAttachments.TabIndex = 1;
            this.gridAttachments.ThemesEnabled = true;
            this.gridAttachments.UseListChangedEvent = true;
            this.gridAttachments.DragOver += new System.Windows.Forms.DragEventHandler(this.gridAttachments_OnDragOver);
            this.gridAttachments.CellDrawn += new Syncfusion.Windows.Forms.Grid.GridDrawCellEventHandler(this.gridAttachments_OnCellDrawn);
            this.gridAttachments.RowsDeleting += new Syncfusion.Windows.Forms.Grid.GridRowRangeEventHandler(this.gridAttachments_OnRowDeleting);
            this.gridAttachments.DragDrop += new System.Windows.Forms.DragEventHandler(this.gridAttachments_OnDragDrop);
            this.gridAttachments.PrepareViewStyleInfo += new Syncfusion.Windows.Forms.Grid.GridPrepareViewStyleInfoEventHandler(this.gridAttachments_OnPrepareViewStyleInfo);
            this.gridAttachments.CellClick += new Syncfusion.Windows.Forms.Grid.GridCellClickEventHandler(this.gridAttachments_OnCellClick);
            this.gridAttachments.CurrentCellActivating += new Syncfusion.Windows.Forms.Grid.GridCurrentCellActivatingEventHandler(this.gridAttachments_OnCurrentCellActivating);
            this.gridAttachments.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gridAttachments_OnMouseDoubleClick);
            this.gridAttachments.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridAttachments_OnMouseMove);
            // 
            // colName
            // 
            this.colName.HeaderText = "Name";
            this.colName.MappingName = "Name";
            this.colName.ReadOnly = true;
            this.colName.StyleInfo.AutoSize = true;
            this.colName.StyleInfo.CellType = "TextBox";
            this.colName.StyleInfo.Enabled = true;
            this.colName.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.WhiteSmoke);
            this.colName.StyleInfo.MaxLength = 260;
            this.colName.StyleInfo.ReadOnly = true;
            this.colName.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
            this.colName.StyleInfo.WrapText = false;
            // 
            // colDesc
            // 
            this.colDesc.HeaderText = Sage.LS1.NotesAndAttachments.Resources.ColHeaderDescription;
            this.colDesc.MappingName = "Description";
            this.colDesc.StyleInfo.AutoSize = true;
            this.colDesc.StyleInfo.MaxLength = 100;
            this.colDesc.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
            // 
            // colDate
            // 
            this.colDate.HeaderText = Sage.LS1.NotesAndAttachments.Resources.ColHeaderDate;
            this.colDate.MappingName = "FileModifiedTime";
            this.colDate.ReadOnly = true;
            this.colDate.StyleInfo.AutoSize = true;
            this.colDate.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.WhiteSmoke);
            this.colDate.StyleInfo.ReadOnly = true;
            this.colDate.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
            // 
            // colLocation
            // 
            this.colLocation.HeaderText = Sage.LS1.NotesAndAttachments.Resources.ColHeaderLocation;
            this.colLocation.MappingName = "Location";
            this.colLocation.ReadOnly = true;
            this.colLocation.StyleInfo.AutoSize = true;
            this.colLocation.StyleInfo.Enabled = true;
            this.colLocation.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.WhiteSmoke);
            this.colLocation.StyleInfo.MaxLength = 450;
            this.colLocation.StyleInfo.ReadOnly = true;
            this.colLocation.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
            // 
            // colOwner
            // 
            this.colOwner.HeaderText = Sage.LS1.NotesAndAttachments.Resources.ColHeaderOwner;
            this.colOwner.MappingName = "Owner";
            this.colOwner.ReadOnly = true;
            this.colOwner.StyleInfo.AutoSize = true;
            this.colOwner.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.WhiteSmoke);
            this.colOwner.StyleInfo.ReadOnly = true;
            this.colOwner.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "All files (*.*)|*.*";
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.Title = "Add file(s)";
            this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_OnFileOk);
            // 
            // persistWindowStateComponent1
            // 
            this.persistWindowStateComponent1.Form = this;
            this.persistWindowStateComponent1.PersistenceEnabled = true;
            this.persistWindowStateComponent1.SettingsFileName = "WindowState-Attachments";
            this.persistWindowStateComponent1.SettingsFolderName = "Attachments";
            // 
            // gridColumnSaverAgent1
            // 
            ((Sage.AOF.Agent)(this.gridColumnSaverAgent1)).InstanceName = "AttachmentsDlg";
            this.gridColumnSaverAgent1.SettingsCoordinator = "SettingsCoordinator";
            // 
            // gridAgentOrganizer1
            // 
            this.gridAgentOrganizer1.ActivationPipeline.Add(this.gridFacilitiesAgent1);
            this.gridAgentOrganizer1.ActivationPipeline.Add(this.gridColumnSaverAgent1);
            this.gridAgentOrganizer1.ActivationPipeline.Add(this.gridShowHideColumnAgent1);
            this.gridAgentOrganizer1.BucketName = "SettingsCoordinator";
            this.gridAgentOrganizer1.ControlColumnsName = "ControlColumns";
            this.gridAgentOrganizer1.DelayActivation = false;
            this.gridAgentOrganizer1.Grid = this.gridAttachments;
            this.gridAgentOrganizer1.GridName = "gridAttachments";
            this.gridAgentOrganizer1.RequiredColumnsName = "RequiredColumns";
            this.gridAgentOrganizer1.SettingsCoordinatorName = "SettingsCoordinator";
            this.gridAgentOrganizer1.workingSet = this.workingSet1;
            // 
            // gridFacilitiesAgent1
            // 
            this.gridFacilitiesAgent1.BufferColumn = "";
            this.gridFacilitiesAgent1.ControlColumns = "ControlColumns";
            this.gridFacilitiesAgent1.FillLastColumn = true;
            this.gridFacilitiesAgent1.GridHelp = "GridHelp";
            ((Sage.AOF.Agent)(this.gridFacilitiesAgent1)).InstanceName = "GridFacilitiesAgent";
            this.gridFacilitiesAgent1.RequiredColumns = "RequiredColumns";
            this.gridFacilitiesAgent1.RowHeaderWidth = 20;
            this.gridFacilitiesAgent1.SelectAll = true;
            // 
            // gridShowHideColumnAgent1
            // 
            this.gridShowHideColumnAgent1.ControlColumns = "ControlColumns";
            ((Sage.AOF.Agent)(this.gridShowHideColumnAgent1)).InstanceName = "GridShowHideColumnAgent";
            this.gridShowHideColumnAgent1.RequiredColumns = "RequiredColumns";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.gridAttachments);
            this.panel1.Controls.Add(this.toolStrip1);
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(703, 360);
            this.panel1.TabIndex = 7;
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripAdd,
            this.toolStripOpen,
            this.toolStripSeparator1,
            this.toolStripDelete,
            this.toolStripHelp});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(703, 25);
            this.toolStrip1.TabIndex = 0;
            // 
            // toolStripAdd
            // 
            this.toolStripAdd.Image = Sage.LS1.NotesAndAttachments.Resources.AttachmentAdd;
            this.toolStripAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripAdd.Name = "toolStripAdd";
            this.toolStripAdd.Size = new System.Drawing.Size(46, 22);
            this.toolStripAdd.Text = Sage.LS1.NotesAndAttachments.Resources.BtnAdd;
            this.toolStripAdd.Click += new System.EventHandler(this.toolStripAdd_Click);
            // 
            // toolStripOpen
            // 
            this.toolStripOpen.Image = Sage.LS1.NotesAndAttachments.Resources.AttachmentOpen;
            this.toolStripOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripOpen.Name = "toolStripOpen";
            this.toolStripOpen.Size = new System.Drawing.Size(53, 22);
            this.toolStripOpen.Text = Sage.LS1.NotesAndAttachments.Resources.BtnOpen;
            this.toolStripOpen.Click += new System.EventHandler(this.toolStripOpen_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripDelete
            // 
            this.toolStripDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDelete.Image = Sage.LS1.NotesAndAttachments.Resources.AttachmentDelete;
            this.toolStripDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDelete.Name = "toolStripDelete";
            this.toolStripDelete.Size = new System.Drawing.Size(23, 22);
            this.toolStripDelete.Text = Sage.LS1.NotesAndAttachments.Resources.BtnDelete;
            this.toolStripDelete.Click += new System.EventHandler(this.toolStripDelete_Click);
            // 
            // toolStripHelp
            // 
            this.toolStripHelp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripHelp.Image = Sage.LS1.NotesAndAttachments.Resources.Help;
            this.toolStripHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripHelp.Name = "toolStripHelp";
            this.toolStripHelp.Size = new System.Drawing.Size(23, 22);
            this.toolStripHelp.Text = Sage.LS1.NotesAndAttachments.Resources.BtnHelpTitle;
            this.toolStripHelp.Click += new System.EventHandler(this.toolStripHelp_Click);
            // 
            // AttachmentsDlg
            // 
            this.AcceptButton = this.cmdOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(727, 413);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.Name = "AttachmentsDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.On_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.gridAttachments)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridAgentOrganizer1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
