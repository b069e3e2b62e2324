// Stand-in for the paid data-bound grid control (Syncfusion.Windows.Forms.Grid.GridDataBoundGrid)
// and the host framework's grid helpers (Sage.Windows.Forms.AOF.GridUtility): a Windows Forms
// control that draws its own cells. Row 0 is the header, rows 1..N the records of the bound view
// and, while EnableAddNew, row N+1 the add-new row; column 0 is the row header, columns 1..n the
// bound columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
	/// <summary>
	/// This stub draws every cell itself in rows of one fixed height and has no scroll bars.
	/// Syncfusion's grid shows scroll bars. Here the view moves only by the mouse wheel and by
	/// keeping the current row in view.
	/// </summary>
	public class GridDataBoundGrid : Control, ISupportInitialize
	{
		private const int _defaultColWidth = 100;
		private const int _rowHeaderWidth = 20;
		private const int _resizeMargin = 3;

		private object _dataSource;
		private CurrencyManager _manager;
		private IBindingList _list;
		private GridBoundColumnsCollection _boundColumns = new GridBoundColumnsCollection();
		private GridBoundColumnsCollection _internalColumns = new GridBoundColumnsCollection();
		private readonly GridModel _model;
		private readonly GridDataBoundGridBinder _binder;
		private readonly GridSelections _selections;
		private readonly GridCurrentCell _currentCell = new GridCurrentCell();
		private readonly GridProperties _properties = new GridProperties();
		private readonly GridBaseStylesMap _baseStylesMap = new GridBaseStylesMap();
		private readonly GridCellRendererBase _renderer;
		private readonly Dictionary<GridBoundColumn, int> _colWidths = new Dictionary<GridBoundColumn, int>();
		/// <summary>
		/// Every editable cell is edited in this one plain TextBox in this stub, whatever its
		/// CellType. Syncfusion's grid chooses the editor by cell type, such as a check box or
		/// combo box.
		/// </summary>
		private readonly TextBox _editor = new TextBox();
		private int _editRow = -1;
		private int _editCol = -1;
		private int _firstRow = 1;
		private int _anchorRow = 1;
		private int _hoverRow = -1;
		private int _hoverCol = -1;
		private int _resizeCol = -1;
		private int _resizeStartX;
		private int _resizeStartWidth;
		private string _sortColumn;
		private ListSortDirection _sortDirection;

		public GridDataBoundGrid()
		{
			_model = new GridModel(this);
			_binder = new GridDataBoundGridBinder(this);
			_selections = new GridSelections(this);
			_renderer = new GridCellRendererBase(this);
			EnableAddNew = true;
			EnableEdit = true;
			DefaultRowHeight = 18;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
				| ControlStyles.Selectable | ControlStyles.ResizeRedraw, true);
			_boundColumns.Changed += Columns_Changed;
			_editor.Visible = false;
			_editor.BorderStyle = System.Windows.Forms.BorderStyle.None;
			_editor.KeyDown += Editor_KeyDown;
			_editor.Leave += delegate { CommitEdit(); };
			Controls.Add(_editor);
		}

		#region Events

		public event GridDrawCellEventHandler CellDrawn;
		public event GridDrawCellDisplayTextEventHandler DrawCellDisplayText;
		public event GridPrepareViewStyleInfoEventHandler PrepareViewStyleInfo;
		public event GridCellClickEventHandler CellClick;
		public event GridCurrentCellActivatingEventHandler CurrentCellActivating;
		public event GridCurrentCellMovingEventHandler CurrentCellMoving;
		public event KeyEventHandler CurrentCellKeyDown;
		public event GridRowRangeEventHandler RowsDeleting;
		public event GridCellMouseEventHandler CellMouseHoverEnter;
		public event GridCellMouseEventHandler CellMouseHoverLeave;
		public event GridResizingColumnsEventHandler ResizingColumns;
		public event GridRowEventHandler RowSaved;

		#endregion

		#region Properties

		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				if (_dataSource == value)
				{
					return;
				}
				CancelEdit();
				_dataSource = value;
				_sortColumn = null;
				Bind();
				_selections.Clear();
				_firstRow = 1;
				_currentCell.RowIndex = (_manager != null && _manager.Position >= 0) ? _manager.Position + 1 : 1;
				_currentCell.ColIndex = 1;
				_binder.OnDataSourceChanged();
				Invalidate();
			}
		}

		public GridBoundColumnsCollection GridBoundColumns
		{
			get { return _boundColumns; }
		}

		public GridModel Model
		{
			get { return _model; }
		}

		public GridDataBoundGridBinder Binder
		{
			get { return _binder; }
		}

		public GridSelections Selections
		{
			get { return _selections; }
		}

		public GridCurrentCell CurrentCell
		{
			get { return _currentCell; }
		}

		public GridProperties Properties
		{
			get { return _properties; }
		}

		public GridBaseStylesMap BaseStylesMap
		{
			get { return _baseStylesMap; }
		}

		public bool EnableAddNew { get; set; }

		public bool EnableEdit { get; set; }

		/// <summary>
		/// In this stub every row, the header included, has this one height, and rows cannot be
		/// resized. Syncfusion's grid also keeps separate heights for single rows in its model.
		/// </summary>
		public int DefaultRowHeight { get; set; }

		/// <summary>
		/// Only DoubleClick has an effect in this stub: a left double-click on a header cell, away
		/// from a column border, sorts the bound list. Syncfusion's grid can also sort on a single
		/// header click when set to do so.
		/// </summary>
		public GridSortBehavior SortBehavior { get; set; }

		public bool UseListChangedEvent { get; set; }

		/// <summary>
		/// In this stub any value but None draws the same flat one-pixel line around the client
		/// area. Syncfusion's grid draws Fixed3D as a sunken three-dimensional border.
		/// </summary>
		public System.Windows.Forms.BorderStyle BorderStyle { get; set; }

		/// <summary>
		/// This is only stored, and nothing in this stub reads it, so columns can never be dragged
		/// to a new order. Syncfusion's grid lets the user drag selected columns to move them when
		/// this is true.
		/// </summary>
		public bool AllowDragSelectedCols { get; set; }

		/// <summary>
		/// This is only stored in this stub. Clicks, and the Up, Down and Enter keys, always select
		/// whole record rows whatever flags are set. Syncfusion's grid limits selection to the
		/// kinds of range that these flags allow.
		/// </summary>
		public GridSelectionFlags AllowSelection { get; set; }

		public bool OptimizeInsertRemoveCells { get; set; }

		public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior { get; set; }

		public bool SmartSizeBox { get; set; }

		/// <summary>
		/// This is only stored in this stub, and cells are always painted plainly by the renderer
		/// below. Syncfusion's grid draws parts of itself with the system's visual styles when this
		/// is true.
		/// </summary>
		public bool ThemesEnabled { get; set; }

		/// <summary>
		/// The style of a cell as it is shown: its Text and whether it is ReadOnly.
		/// </summary>
		public GridStyleInfo this[int rowIndex, int colIndex]
		{
			get
			{
				GridBoundColumn column = ColumnAt(colIndex);
				GridStyleInfo style = column != null ? column.StyleInfo.Clone() : new GridStyleInfo();
				if (rowIndex == 0 || column == null)
				{
					style.Text = (rowIndex == 0 && column != null) ? column.HeaderText : string.Empty;
					style.CellType = "Header";
					style.Interior = new Syncfusion.Drawing.BrushInfo(SystemColors.Control);
					style.ReadOnly = true;
				}
				else
				{
					style.Text = CellText(rowIndex, column);
					style.ReadOnly = column.ReadOnly || column.StyleInfo.ReadOnly;
				}
				return style;
			}
		}

		internal GridBoundColumnsCollection Columns
		{
			get { return _boundColumns.Count > 0 ? _boundColumns : _internalColumns; }
		}

		internal int RecordCount
		{
			get { return _list != null ? _list.Count : 0; }
		}

		internal int RowCountInternal
		{
			get { return RecordCount + ((EnableAddNew && _list != null && _list.AllowNew) ? 1 : 0); }
		}

		#endregion

		#region Public methods

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// The grid column of the bound column with this mapping name, or -1.
		/// </summary>
		public int NameToColIndex(string mappingName)
		{
			GridBoundColumnsCollection columns = Columns;
			for (int i = 0; i < columns.Count; i++)
			{
				if (columns[i].MappingName == mappingName)
				{
					return i + 1;
				}
			}
			return -1;
		}

		/// <summary>
		/// The cell under the point, in the grid's client coordinates; false where there is none.
		/// </summary>
		public bool PointToRowCol(Point point, out int rowIndex, out int colIndex)
		{
			rowIndex = -1;
			colIndex = -1;
			if (point.X < 0 || point.Y < 0)
			{
				return false;
			}
			int row = point.Y < DefaultRowHeight ? 0 : _firstRow + (point.Y - DefaultRowHeight) / DefaultRowHeight;
			if (row > _model.RowCount)
			{
				return false;
			}
			int[] edges = ColumnEdges();
			for (int col = 0; col <= Columns.Count; col++)
			{
				if (point.X >= edges[col] && point.X < edges[col + 1])
				{
					rowIndex = row;
					colIndex = col;
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Binding

		private void Bind()
		{
			if (_list != null)
			{
				_list.ListChanged -= List_ListChanged;
			}
			if (_manager != null)
			{
				_manager.PositionChanged -= Manager_PositionChanged;
			}
			_manager = null;
			_list = null;
			if (_dataSource != null)
			{
				if (BindingContext == null)
				{
					BindingContext = new BindingContext();
				}
				_manager = (CurrencyManager)BindingContext[_dataSource];
				_list = _manager.List as IBindingList;
				_list.ListChanged += List_ListChanged;
				_manager.PositionChanged += Manager_PositionChanged;
			}
			_internalColumns = new GridBoundColumnsCollection();
			DataTable table = Sage.Windows.Forms.AOF.GridUtility.GetDataTable(_dataSource);
			if (table != null)
			{
				foreach (DataColumn dataColumn in table.Columns)
				{
					GridBoundColumn column = new GridBoundColumn();
					column.MappingName = dataColumn.ColumnName;
					column.HeaderText = dataColumn.ColumnName;
					_internalColumns.Add(column);
				}
			}
		}

		protected override void OnBindingContextChanged(EventArgs e)
		{
			base.OnBindingContextChanged(e);
			if (_dataSource != null && BindingContext != null && (_manager == null || BindingContext[_dataSource] != _manager))
			{
				Bind();
				Invalidate();
			}
		}

		private void List_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (_currentCell.RowIndex > _model.RowCount)
			{
				_currentCell.RowIndex = Math.Max(1, _model.RowCount);
			}
			Invalidate();
		}

		private void Manager_PositionChanged(object sender, EventArgs e)
		{
			if (_manager.Position >= 0 && _manager.Position + 1 != _currentCell.RowIndex && _editRow < 0)
			{
				_currentCell.RowIndex = _manager.Position + 1;
				EnsureVisible(_currentCell.RowIndex);
				Invalidate();
			}
		}

		private void Columns_Changed(object sender, EventArgs e)
		{
			Invalidate();
		}

		internal void SetBoundColumns(GridBoundColumnsCollection columns)
		{
			_boundColumns.Changed -= Columns_Changed;
			_boundColumns = columns ?? new GridBoundColumnsCollection();
			_boundColumns.Changed += Columns_Changed;
			Invalidate();
		}

		internal DataRowView RecordAt(int rowIndex)
		{
			return (rowIndex >= 1 && rowIndex <= RecordCount) ? _list[rowIndex - 1] as DataRowView : null;
		}

		private GridBoundColumn ColumnAt(int colIndex)
		{
			return (colIndex >= 1 && colIndex <= Columns.Count) ? Columns[colIndex - 1] : null;
		}

		private string CellText(int rowIndex, GridBoundColumn column)
		{
			DataRowView record = RecordAt(rowIndex);
			if (record == null || column.MappingName == null || !record.DataView.Table.Columns.Contains(column.MappingName))
			{
				return string.Empty;
			}
			return Convert.ToString(record[column.MappingName], CultureInfo.CurrentCulture);
		}

		internal int ColWidth(int colIndex)
		{
			GridBoundColumn column = ColumnAt(colIndex);
			int width = _rowHeaderWidth;
			if (column != null && !_colWidths.TryGetValue(column, out width))
			{
				width = _defaultColWidth;
			}
			width = _model.RaiseQueryColWidth(colIndex, width);
			return (colIndex == 0 && !_properties.RowHeaders) ? 0 : Math.Max(0, width);
		}

		/// <summary>
		/// The left edge of each column, then the right edge of the last one.
		/// </summary>
		private int[] ColumnEdges()
		{
			int[] edges = new int[Columns.Count + 2];
			for (int col = 0; col <= Columns.Count; col++)
			{
				edges[col + 1] = edges[col] + ColWidth(col);
			}
			return edges;
		}

		private Rectangle CellBounds(int rowIndex, int colIndex, int[] edges)
		{
			int top = rowIndex == 0 ? 0 : DefaultRowHeight * (1 + rowIndex - _firstRow);
			return new Rectangle(edges[colIndex], top, edges[colIndex + 1] - edges[colIndex], DefaultRowHeight);
		}

		private void EnsureVisible(int rowIndex)
		{
			int visibleRows = Math.Max(1, ClientSize.Height / DefaultRowHeight - 1);
			if (rowIndex < _firstRow)
			{
				_firstRow = Math.Max(1, rowIndex);
			}
			else if (rowIndex >= _firstRow + visibleRows)
			{
				_firstRow = rowIndex - visibleRows + 1;
			}
		}

		#endregion

		#region Current cell, selection and editing

		/// <summary>
		/// Moves the current cell. Leaving a record whose edit is pending ends that edit and raises
		/// RowSaved; a record row becomes the binding's current position.
		/// </summary>
		internal void MoveCurrentCell(int rowIndex, int colIndex)
		{
			CommitEdit();
			rowIndex = Math.Max(1, Math.Min(rowIndex, Math.Max(1, _model.RowCount)));
			int leftRow = _currentCell.RowIndex;
			if (rowIndex != leftRow && EndRecordEdit(leftRow))
			{
				rowIndex = Math.Min(rowIndex, _model.RowCount);
			}
			_currentCell.RowIndex = rowIndex;
			_currentCell.ColIndex = Math.Max(0, Math.Min(colIndex, Columns.Count));
			if (_manager != null && rowIndex <= RecordCount && _manager.Position != rowIndex - 1)
			{
				_manager.Position = rowIndex - 1;
			}
			EnsureVisible(rowIndex);
			Invalidate();
		}

		private bool EndRecordEdit(int rowIndex)
		{
			DataRowView record = RecordAt(rowIndex);
			if (record == null || !(record.IsNew || record.IsEdit))
			{
				return false;
			}
			if (_manager.Position != rowIndex - 1)
			{
				_manager.Position = rowIndex - 1;
			}
			_manager.EndCurrentEdit();
			if (RowSaved != null)
			{
				RowSaved(this, new GridRowEventArgs(rowIndex));
			}
			return true;
		}

		private bool IsEditable(int rowIndex, int colIndex)
		{
			GridBoundColumn column = ColumnAt(colIndex);
			DataTable table = Sage.Windows.Forms.AOF.GridUtility.GetDataTable(_dataSource);
			return EnableEdit && rowIndex >= 1 && rowIndex <= _model.RowCount && column != null
				&& !column.ReadOnly && !column.StyleInfo.ReadOnly && column.StyleInfo.CellType != "Static"
				&& table != null && column.MappingName != null && table.Columns.Contains(column.MappingName);
		}

		/// <summary>
		/// Edits the current cell in place; on the add-new row a record is added first.
		/// </summary>
		private void BeginEdit(string initialText)
		{
			int row = _currentCell.RowIndex;
			int col = _currentCell.ColIndex;
			if (!IsEditable(row, col))
			{
				return;
			}
			if (row > RecordCount)
			{
				_manager.AddNew();
				row = RecordCount;
				_currentCell.RowIndex = row;
			}
			_editRow = row;
			_editCol = col;
			EnsureVisible(row);
			_editor.Bounds = Rectangle.Inflate(CellBounds(row, col, ColumnEdges()), -2, -2);
			_editor.MaxLength = ColumnAt(col).StyleInfo.MaxLength;
			_editor.Text = initialText ?? CellText(row, ColumnAt(col));
			_editor.Visible = true;
			_editor.Focus();
			_editor.SelectionStart = _editor.Text.Length;
			Invalidate();
		}

		/// <summary>
		/// Writes the editor's text into the record.
		/// </summary>
		internal void CommitEdit()
		{
			if (_editRow < 0)
			{
				return;
			}
			DataRowView record = RecordAt(_editRow);
			GridBoundColumn column = ColumnAt(_editCol);
			_editRow = -1;
			bool hadFocus = _editor.Focused;
			_editor.Visible = false;
			if (record != null && column != null)
			{
				DataColumn dataColumn = record.DataView.Table.Columns[column.MappingName];
				try
				{
					record[column.MappingName] = (dataColumn.DataType == typeof(string)) ? (object)_editor.Text
						: (_editor.Text.Length == 0 ? (object)DBNull.Value : Convert.ChangeType(_editor.Text, dataColumn.DataType, CultureInfo.CurrentCulture));
				}
				catch (FormatException)
				{
					// The value keeps its old content when the text does not fit the column.
				}
				// A record that is already in the table takes the change now; a new one waits
				// until its row is left.
				if (!record.IsNew)
				{
					record.EndEdit();
				}
			}
			if (hadFocus)
			{
				Focus();
			}
			Invalidate();
		}

		private void CancelEdit()
		{
			_editRow = -1;
			_editor.Visible = false;
		}

		private void Editor_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				CancelEdit();
				Focus();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
			{
				CommitEdit();
				Focus();
				if (e.KeyCode != Keys.Enter)
				{
					MoveToRow(e.KeyCode == Keys.Up ? -1 : 1);
				}
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}

		/// <summary>
		/// Makes the cell that many rows up or down current, as a user's arrow key does, and
		/// selects its row.
		/// </summary>
		private void MoveToRow(int offset)
		{
			if (ActivateCell(Math.Max(1, _currentCell.RowIndex + offset), _currentCell.ColIndex))
			{
				SelectOnly(_currentCell.RowIndex);
			}
		}

		private void SelectOnly(int rowIndex)
		{
			_selections.Clear();
			_selections.SelectRange(GridRangeInfo.Row(rowIndex), true);
			_anchorRow = rowIndex;
		}

		/// <summary>
		/// Makes a cell current: CurrentCellActivating (whose handler may change the column), then
		/// CurrentCellMoving, then the move; false when a handler cancels it.
		/// </summary>
		internal bool ActivateCell(int rowIndex, int colIndex)
		{
			GridCurrentCellActivatingEventArgs activating = new GridCurrentCellActivatingEventArgs(rowIndex, colIndex);
			if (CurrentCellActivating != null)
			{
				CurrentCellActivating(this, activating);
			}
			if (activating.Cancel)
			{
				return false;
			}
			GridCurrentCellMovingEventArgs moving = new GridCurrentCellMovingEventArgs(activating.RowIndex, activating.ColIndex);
			if (CurrentCellMoving != null)
			{
				CurrentCellMoving(this, moving);
			}
			if (moving.Cancel)
			{
				return false;
			}
			MoveCurrentCell(activating.RowIndex, activating.ColIndex);
			return true;
		}

		/// <summary>
		/// A click on a cell: the row's selection (Shift extends it, Ctrl toggles the row), so that
		/// CurrentCellActivating sees it, then CurrentCellMoving, the move and CellClick.
		/// </summary>
		private void ClickCell(int rowIndex, int colIndex, MouseEventArgs e)
		{
			bool wasSelected = _selections.Contains(rowIndex);
			if ((ModifierKeys & Keys.Shift) != 0)
			{
				_selections.Clear();
				_selections.SelectRange(GridRangeInfo.Rows(_anchorRow, rowIndex), true);
			}
			else if ((ModifierKeys & Keys.Control) != 0)
			{
				_selections.SelectRange(GridRangeInfo.Row(rowIndex), !wasSelected);
				_anchorRow = rowIndex;
			}
			else if (e.Button == MouseButtons.Left || !wasSelected)
			{
				SelectOnly(rowIndex);
			}
			if (!ActivateCell(rowIndex, colIndex))
			{
				return;
			}
			if (CellClick != null)
			{
				CellClick(this, new GridCellClickEventArgs(rowIndex, colIndex, e));
			}
		}

		private void DeleteSelectedRows()
		{
			List<int> rows = Sage.Windows.Forms.AOF.GridUtility.GetRowNumbersForAnySelection(this);
			if (rows.Count == 0)
			{
				return;
			}
			GridRowRangeEventArgs args = new GridRowRangeEventArgs(GridRangeInfo.Rows(rows[0], rows[rows.Count - 1]));
			if (RowsDeleting != null)
			{
				RowsDeleting(this, args);
			}
			if (args.Cancel)
			{
				return;
			}
			// The rows announced by RowsDeleting are removed, whatever its handlers did meanwhile.
			List<DataRowView> records = new List<DataRowView>();
			foreach (int row in rows)
			{
				DataRowView record = RecordAt(row);
				if (record != null)
				{
					records.Add(record);
				}
			}
			foreach (DataRowView record in records)
			{
				record.Delete();
			}
			_selections.Clear();
		}

		private void Sort(int colIndex)
		{
			GridBoundColumn column = ColumnAt(colIndex);
			PropertyDescriptor property = (_manager != null && column != null) ? _manager.GetItemProperties().Find(column.MappingName, false) : null;
			if (property == null || !_list.SupportsSorting)
			{
				return;
			}
			CommitEdit();
			EndRecordEdit(_currentCell.RowIndex);
			_sortDirection = (_sortColumn == column.MappingName && _sortDirection == ListSortDirection.Ascending)
				? ListSortDirection.Descending : ListSortDirection.Ascending;
			_sortColumn = column.MappingName;
			_list.ApplySort(property, _sortDirection);
			_selections.Clear();
			Invalidate();
		}

		#endregion

		#region Mouse and keyboard

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			CommitEdit();
			int row;
			int col;
			if (!PointToRowCol(e.Location, out row, out col))
			{
				return;
			}
			int border = ColumnBorderAt(e.X);
			if (row == 0 && e.Button == MouseButtons.Left && border >= 0)
			{
				GridResizingColumnsEventArgs args = new GridResizingColumnsEventArgs(GridRangeInfo.Cols(border, border));
				if (ResizingColumns != null)
				{
					ResizingColumns(this, args);
				}
				if (!args.Cancel)
				{
					_resizeCol = border;
					_resizeStartX = e.X;
					_resizeStartWidth = ColWidth(border);
				}
			}
			else if (row > 0)
			{
				ClickCell(row, col, e);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_resizeCol >= 0)
			{
				GridBoundColumn column = ColumnAt(_resizeCol);
				if (column != null)
				{
					_colWidths[column] = Math.Max(5, _resizeStartWidth + e.X - _resizeStartX);
					Invalidate();
				}
				return;
			}
			int row;
			int col;
			bool inCell = PointToRowCol(e.Location, out row, out col);
			Cursor = (inCell && row == 0 && ColumnBorderAt(e.X) >= 0) ? Cursors.VSplit : Cursors.Default;
			if (!inCell)
			{
				row = -1;
				col = -1;
			}
			if (row != _hoverRow || col != _hoverCol)
			{
				LeaveHoveredCell(e);
				if (inCell)
				{
					_hoverRow = row;
					_hoverCol = col;
					if (CellMouseHoverEnter != null)
					{
						CellMouseHoverEnter(this, new GridCellMouseEventArgs(row, col, e));
					}
				}
			}
		}

		private void LeaveHoveredCell(MouseEventArgs e)
		{
			if (_hoverRow < 0)
			{
				return;
			}
			GridCellMouseEventArgs args = new GridCellMouseEventArgs(_hoverRow, _hoverCol, e);
			_hoverRow = -1;
			_hoverCol = -1;
			if (CellMouseHoverLeave != null)
			{
				CellMouseHoverLeave(this, args);
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			LeaveHoveredCell(new MouseEventArgs(MouseButtons.None, 0, -1, -1, 0));
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			_resizeCol = -1;
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			int row;
			int col;
			if (e.Button != MouseButtons.Left || !PointToRowCol(e.Location, out row, out col))
			{
				return;
			}
			if (row == 0 && SortBehavior == GridSortBehavior.DoubleClick && ColumnBorderAt(e.X) < 0)
			{
				Sort(col);
			}
			else if (row > 0 && row == _currentCell.RowIndex && col == _currentCell.ColIndex)
			{
				BeginEdit(null);
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			_firstRow = Math.Max(1, Math.Min(_firstRow - Math.Sign(e.Delta) * 3, Math.Max(1, _model.RowCount)));
			Invalidate();
		}

		/// <summary>
		/// The column whose right border lies under x, or -1.
		/// </summary>
		private int ColumnBorderAt(int x)
		{
			int[] edges = ColumnEdges();
			for (int col = 1; col <= Columns.Count; col++)
			{
				if (edges[col + 1] > edges[col] && Math.Abs(x - edges[col + 1]) <= _resizeMargin)
				{
					return col;
				}
			}
			return -1;
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
				case Keys.Enter:
					return true;
				case Keys.Escape:
					DataRowView record = RecordAt(_currentCell.RowIndex);
					return record != null && (record.IsNew || record.IsEdit);
			}
			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// Raises CurrentCellKeyDown; unless handled, arrows and Enter move, Delete deletes the
		/// selected records, F2 edits and Escape drops the current record's pending edit.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled)
			{
				return;
			}
			if (CurrentCellKeyDown != null)
			{
				CurrentCellKeyDown(this, e);
			}
			if (e.Handled)
			{
				e.SuppressKeyPress = true;
				return;
			}
			switch (e.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Enter:
					MoveToRow(e.KeyCode == Keys.Up ? -1 : 1);
					break;
				case Keys.Left:
				case Keys.Right:
					ActivateCell(_currentCell.RowIndex, Math.Max(0, _currentCell.ColIndex + (e.KeyCode == Keys.Left ? -1 : 1)));
					break;
				// In this stub, Delete always removes the selected records unless a RowsDeleting
				// handler cancels it. Syncfusion's grid also has an EnableRemove switch that turns
				// this off.
				case Keys.Delete:
					DeleteSelectedRows();
					break;
				case Keys.F2:
					BeginEdit(null);
					break;
				case Keys.Escape:
					if (_manager != null && RecordAt(_currentCell.RowIndex) != null)
					{
						_manager.CancelCurrentEdit();
					}
					break;
				default:
					return;
			}
			e.Handled = true;
			e.SuppressKeyPress = true;
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (!e.Handled && !char.IsControl(e.KeyChar) && IsEditable(_currentCell.RowIndex, _currentCell.ColIndex))
			{
				BeginEdit(e.KeyChar.ToString());
				e.Handled = true;
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Each cell: PrepareViewStyleInfo, the cell drawn by the renderer (DrawCellDisplayText
		/// before its text), then CellDrawn, whose handler may draw over it.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(_properties.BackgroundColor);
			int rowCount = _model.RowCount;
			int[] edges = ColumnEdges();
			List<int> rows = new List<int>();
			rows.Add(0);
			for (int row = _firstRow; row <= rowCount && DefaultRowHeight * (1 + row - _firstRow) < ClientSize.Height; row++)
			{
				rows.Add(row);
			}
			foreach (int row in rows)
			{
				for (int col = 0; col <= Columns.Count; col++)
				{
					Rectangle bounds = CellBounds(row, col, edges);
					if (bounds.Width <= 0 || !bounds.IntersectsWith(e.ClipRectangle))
					{
						continue;
					}
					GridStyleInfo style = this[row, col];
					if (PrepareViewStyleInfo != null)
					{
						PrepareViewStyleInfo(this, new GridPrepareViewStyleInfoEventArgs(row, col, style));
					}
					_renderer.Draw(g, bounds, row, col, style);
					if (CellDrawn != null)
					{
						CellDrawn(this, new GridDrawCellEventArgs(g, bounds, row, col, style, _renderer));
					}
				}
			}
			if (Focused && _currentCell.RowIndex > 0 && _currentCell.ColIndex > 0)
			{
				using (Pen pen = new Pen(SystemColors.WindowText, 2))
				{
					Rectangle current = CellBounds(_currentCell.RowIndex, _currentCell.ColIndex, edges);
					current.Inflate(-1, -1);
					g.DrawRectangle(pen, current);
				}
			}
			if (BorderStyle != System.Windows.Forms.BorderStyle.None)
			{
				ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		internal void DrawCellText(Graphics g, Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style)
		{
			GridDrawCellDisplayTextEventArgs args = new GridDrawCellDisplayTextEventArgs(g, bounds, rowIndex, colIndex, style);
			if (DrawCellDisplayText != null)
			{
				DrawCellDisplayText(this, args);
			}
			if (args.Cancel || string.IsNullOrEmpty(style.Text))
			{
				return;
			}
			Rectangle textBounds = new Rectangle(bounds.Left + 2 + style.TextMargins.Left, bounds.Top,
				bounds.Width - 4 - style.TextMargins.Left - style.TextMargins.Right, bounds.Height);
			using (Font font = new Font(Font, (style.Font.Bold || rowIndex == 0) ? FontStyle.Bold : FontStyle.Regular))
			{
				TextRenderer.DrawText(g, style.Text, font, textBounds, style.TextColor,
					TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
			}
		}

		#endregion
	}

	/// <summary>
	/// Paints a cell plainly: its background (the selection's colour on a selected record row),
	/// its grid lines, and its text unless DrawCellDisplayText is cancelled.
	/// </summary>
	public class GridCellRendererBase
	{
		private readonly GridDataBoundGrid _grid;

		internal GridCellRendererBase(GridDataBoundGrid grid)
		{
			_grid = grid;
		}

		public void Draw(Graphics g, Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style)
		{
			Color back = style.Interior != null ? style.Interior.BackColor : SystemColors.Window;
			if (rowIndex > 0 && colIndex > 0 && _grid.Selections.Contains(rowIndex))
			{
				back = Color.FromArgb(190, 210, 240);
			}
			using (Brush brush = new SolidBrush(back))
			{
				g.FillRectangle(brush, bounds);
			}
			using (Pen pen = new Pen(SystemColors.ControlDark))
			{
				g.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
				g.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
			}
			_grid.DrawCellText(g, bounds, rowIndex, colIndex, style);
		}
	}

	public class GridModel
	{
		private readonly GridDataBoundGrid _grid;
		private readonly GridModelOptions _options = new GridModelOptions();

		internal GridModel(GridDataBoundGrid grid)
		{
			_grid = grid;
		}

		public event GridRowColSizeEventHandler QueryColWidth;
		public event GridRowColCountEventHandler QueryRowCount;

		public GridModelOptions Options
		{
			get { return _options; }
		}

		/// <summary>
		/// The last row's index: the records, and the add-new row while EnableAddNew. Raises
		/// QueryRowCount with it.
		/// </summary>
		public int RowCount
		{
			get
			{
				GridRowColCountEventArgs args = new GridRowColCountEventArgs(_grid.RowCountInternal);
				if (QueryRowCount != null)
				{
					QueryRowCount(this, args);
				}
				return args.Count;
			}
		}

		internal int RaiseQueryColWidth(int colIndex, int width)
		{
			GridRowColSizeEventArgs args = new GridRowColSizeEventArgs(colIndex, width);
			if (QueryColWidth != null)
			{
				QueryColWidth(this, args);
			}
			return args.Handled ? args.Size : width;
		}
	}

	public class GridDataBoundGridBinder
	{
		private readonly GridDataBoundGrid _grid;

		internal GridDataBoundGridBinder(GridDataBoundGrid grid)
		{
			_grid = grid;
		}

		public event EventHandler DataSourceChanged;

		/// <summary>
		/// The record position; setting it moves the current cell to that record's row.
		/// </summary>
		public int CurrentPosition
		{
			get { return _grid.CurrentCell.RowIndex - 1; }
			set { _grid.ActivateCell(value + 1, Math.Max(1, _grid.CurrentCell.ColIndex)); }
		}

		/// <summary>
		/// The columns in use: the GridBoundColumns given, else one for each column of the table.
		/// </summary>
		public GridBoundColumnsCollection InternalColumns
		{
			get { return _grid.Columns; }
		}

		public GridBoundColumnsCollection GridBoundColumns
		{
			get { return _grid.GridBoundColumns; }
			set { _grid.SetBoundColumns(value); }
		}

		public int RowIndexToPosition(int rowIndex)
		{
			return rowIndex - 1;
		}

		internal void OnDataSourceChanged()
		{
			if (DataSourceChanged != null)
			{
				DataSourceChanged(_grid, EventArgs.Empty);
			}
		}
	}

	public class GridSelections
	{
		private readonly GridDataBoundGrid _grid;
		private readonly List<GridRangeInfo> _ranges = new List<GridRangeInfo>();

		internal GridSelections(GridDataBoundGrid grid)
		{
			_grid = grid;
		}

		internal IList<GridRangeInfo> Ranges
		{
			get { return _ranges; }
		}

		/// <summary>
		/// Selects the range, or with select false takes it out of the selection.
		/// </summary>
		public void SelectRange(GridRangeInfo range, bool select)
		{
			if (!select)
			{
				_ranges.RemoveAll(delegate(GridRangeInfo r) { return r.Top >= range.Top && r.Bottom <= range.Bottom; });
			}
			else if (!_ranges.Contains(range))
			{
				_ranges.Add(range);
			}
			_grid.Invalidate();
		}

		public void Clear()
		{
			_ranges.Clear();
			_grid.Invalidate();
		}

		internal bool Contains(int rowIndex)
		{
			foreach (GridRangeInfo range in _ranges)
			{
				if (rowIndex >= range.Top && rowIndex <= range.Bottom)
				{
					return true;
				}
			}
			return false;
		}
	}
}

namespace Sage.Windows.Forms.AOF
{
	using Syncfusion.Windows.Forms.Grid;

	public class SelectedDataInfo
	{
		internal SelectedDataInfo(DataRow row)
		{
			Row = row;
		}

		public DataRow Row { get; private set; }
	}

	public static class GridUtility
	{
		/// <summary>
		/// The record rows in the selected ranges, in order.
		/// </summary>
		public static List<int> GetRowNumbersForAnySelection(GridDataBoundGrid grid)
		{
			List<int> rows = new List<int>();
			int last = Math.Min(grid.RecordCount, grid.Model.RowCount);
			for (int row = 1; row <= last; row++)
			{
				if (grid.Selections.Contains(row))
				{
					rows.Add(row);
				}
			}
			return rows;
		}

		/// <summary>
		/// The DataRow at the grid row; null for the header, the add-new row or past the end.
		/// </summary>
		public static SelectedDataInfo GetSelectedDataRowInfo(GridDataBoundGrid grid, int rowIndex, int colIndex)
		{
			DataRowView record = grid.RecordAt(rowIndex);
			return new SelectedDataInfo(record != null ? record.Row : null);
		}

		public static int GetColumnIndex(GridDataBoundGrid grid, string mappingName)
		{
			return grid.NameToColIndex(mappingName);
		}

		public static DataTable GetDataTableFromDataSource(GridDataBoundGrid grid)
		{
			return GetDataTable(grid.DataSource);
		}

		internal static DataTable GetDataTable(object dataSource)
		{
			DataView view = dataSource as DataView;
			return view != null ? view.Table : dataSource as DataTable;
		}
	}
}
