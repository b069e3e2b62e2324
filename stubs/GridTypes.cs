// Stand-in for the data-bound grid control's styles, columns, ranges and events
// (Syncfusion.Windows.Forms.Grid, Syncfusion.Drawing); the control itself is in GridDataBoundGrid.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Drawing
{
	/// <summary>
	/// Takes only a solid back colour here, while the grid library's BrushInfo can also describe
	/// gradient and pattern fills.
	/// </summary>
	public class BrushInfo
	{
		public BrushInfo(Color backColor)
		{
			BackColor = backColor;
		}

		public Color BackColor { get; private set; }
	}
}

namespace Syncfusion.Windows.Forms.Grid
{
	[Flags]
	public enum GridSelectionFlags
	{
		None = 0,
		Cell = 1,
		Any = 0xFF,
	}

	/// <summary>
	/// Only Left is defined here, while the grid library's enum also has Center and Right.
	/// </summary>
	public enum GridHorizontalAlignment
	{
		Left,
	}

	/// <summary>
	/// Only Middle is defined here, while the grid library's enum also has Top and Bottom.
	/// </summary>
	public enum GridVerticalAlignment
	{
		Middle,
	}

	public enum GridBorderStyle
	{
		Solid,
	}

	public enum GridShowCurrentCellBorder
	{
		SolidThickText,
	}

	public enum GridSortBehavior
	{
		None,
		DoubleClick,
	}

	public enum GridWrapCellBehavior
	{
		DynamicRowHeight,
	}

	public enum GridCellAppearance
	{
		Flat,
	}

	public class GridBorder
	{
		public GridBorder(GridBorderStyle style)
		{
			Style = style;
		}

		public GridBorderStyle Style { get; private set; }
	}

	public class GridBordersInfo
	{
		public GridBorder Top { get; set; }

		public GridBorder Bottom { get; set; }

		public GridBorder Left { get; set; }

		public GridBorder Right { get; set; }
	}

	public class GridFontInfo
	{
		public bool Bold { get; set; }
	}

	public class GridCheckBoxOptions
	{
		public string CheckedValue { get; set; }

		public string UncheckedValue { get; set; }
	}

	public class GridMarginsInfo
	{
		public int Left { get; set; }

		public int Right { get; set; }
	}

	/// <summary>
	/// The look and content of a cell, or the defaults of a column.
	/// </summary>
	public class GridStyleInfo
	{
		private GridMarginsInfo _textMargins = new GridMarginsInfo();
		private GridBordersInfo _borders = new GridBordersInfo();
		private GridFontInfo _font = new GridFontInfo();
		private GridCheckBoxOptions _checkBoxOptions = new GridCheckBoxOptions();

		public GridStyleInfo()
		{
			Enabled = true;
			TextColor = SystemColors.WindowText;
		}

		public bool AutoSize { get; set; }

		/// <summary>
		/// This stub only stores the name. In the grid library, a style takes every property it
		/// leaves unset from the named base style, but this stub never looks that style up.
		/// </summary>
		public string BaseStyle { get; set; }

		public GridBordersInfo Borders
		{
			get { return _borders; }
		}

		public GridCellAppearance CellAppearance { get; set; }

		public string CellType { get; set; }

		public GridCheckBoxOptions CheckBoxOptions
		{
			get { return _checkBoxOptions; }
		}

		public bool Enabled { get; set; }

		public GridFontInfo Font
		{
			get { return _font; }
		}

		public GridHorizontalAlignment HorizontalAlignment { get; set; }

		public Syncfusion.Drawing.BrushInfo Interior { get; set; }

		public int MaxLength { get; set; }

		public bool ReadOnly { get; set; }

		public string Text { get; set; }

		public Color TextColor { get; set; }

		public GridMarginsInfo TextMargins
		{
			get { return _textMargins; }
		}

		public GridVerticalAlignment VerticalAlignment { get; set; }

		public bool WrapText { get; set; }

		internal GridStyleInfo Clone()
		{
			GridStyleInfo clone = (GridStyleInfo)MemberwiseClone();
			clone._textMargins = new GridMarginsInfo();
			clone._textMargins.Left = _textMargins.Left;
			clone._textMargins.Right = _textMargins.Right;
			return clone;
		}
	}

	public class GridBaseStyle
	{
		private readonly GridStyleInfo _styleInfo = new GridStyleInfo();

		public string Name { get; set; }

		public GridStyleInfo StyleInfo
		{
			get { return _styleInfo; }
		}
	}

	/// <summary>
	/// A plain list in this stub, while the grid library's map can also find a style by its name,
	/// as in BaseStylesMap["Standard"].
	/// </summary>
	public class GridBaseStylesMap : Collection<GridBaseStyle>
	{
		public void AddRange(GridBaseStyle[] styles)
		{
			foreach (GridBaseStyle style in styles)
			{
				Add(style);
			}
		}
	}

	public class GridBoundColumn : Component
	{
		private readonly GridStyleInfo _styleInfo = new GridStyleInfo();

		public string HeaderText { get; set; }

		public string MappingName { get; set; }

		public bool ReadOnly { get; set; }

		public object Tag { get; set; }

		public GridStyleInfo StyleInfo
		{
			get { return _styleInfo; }
		}
	}

	public class GridBoundColumnsCollection : Collection<GridBoundColumn>, ICloneable
	{
		internal event EventHandler Changed;

		public void AddRange(GridBoundColumn[] columns)
		{
			foreach (GridBoundColumn column in columns)
			{
				Add(column);
			}
		}

		/// <summary>
		/// A new collection holding the same columns.
		/// </summary>
		public object Clone()
		{
			GridBoundColumnsCollection clone = new GridBoundColumnsCollection();
			foreach (GridBoundColumn column in this)
			{
				clone.Add(column);
			}
			return clone;
		}

		protected override void InsertItem(int index, GridBoundColumn item)
		{
			base.InsertItem(index, item);
			OnChanged();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			OnChanged();
		}

		protected override void SetItem(int index, GridBoundColumn item)
		{
			base.SetItem(index, item);
			OnChanged();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			OnChanged();
		}

		private void OnChanged()
		{
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// A block of rows and columns; Row and Cols give whole rows or whole columns.
	/// </summary>
	public class GridRangeInfo
	{
		private GridRangeInfo(int top, int left, int bottom, int right)
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}

		/// <summary>
		/// The grid library's GridRangeInfo also has a RangeType and static Cell, Cells, Col and
		/// Table ranges, but this stub offers only Row, Rows and Cols.
		/// </summary>
		public int Top { get; private set; }

		public int Left { get; private set; }

		public int Bottom { get; private set; }

		public int Right { get; private set; }

		public static GridRangeInfo Row(int rowIndex)
		{
			return Rows(rowIndex, rowIndex);
		}

		public static GridRangeInfo Rows(int top, int bottom)
		{
			return new GridRangeInfo(Math.Min(top, bottom), 0, Math.Max(top, bottom), int.MaxValue);
		}

		public static GridRangeInfo Cols(int left, int right)
		{
			return new GridRangeInfo(0, Math.Min(left, right), int.MaxValue, Math.Max(left, right));
		}

		public override bool Equals(object obj)
		{
			GridRangeInfo other = obj as GridRangeInfo;
			return other != null && other.Top == Top && other.Left == Left && other.Bottom == Bottom && other.Right == Right;
		}

		public override int GetHashCode()
		{
			return Top ^ (Bottom << 8) ^ (Left << 16) ^ Right;
		}
	}

	/// <summary>
	/// Holds only the position here, while the grid library's current cell can also be moved and
	/// edited through its own methods.
	/// </summary>
	public class GridCurrentCell
	{
		internal GridCurrentCell()
		{
		}

		public int RowIndex { get; internal set; }

		public int ColIndex { get; internal set; }
	}

	public class GridModelOptions
	{
		public GridWrapCellBehavior WrapCellBehavior { get; set; }
	}

	public class GridProperties
	{
		public GridProperties()
		{
			BackgroundColor = SystemColors.AppWorkspace;
			RowHeaders = true;
		}

		public Color BackgroundColor { get; set; }

		public bool RowHeaders { get; set; }
	}

	public class GridDrawCellEventArgs : CancelEventArgs
	{
		public GridDrawCellEventArgs(Graphics graphics, Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style, GridCellRendererBase renderer)
		{
			Graphics = graphics;
			Bounds = bounds;
			RowIndex = rowIndex;
			ColIndex = colIndex;
			Style = style;
			Renderer = renderer;
		}

		public Graphics Graphics { get; private set; }

		public Rectangle Bounds { get; private set; }

		public int RowIndex { get; private set; }

		public int ColIndex { get; private set; }

		public GridStyleInfo Style { get; private set; }

		public GridCellRendererBase Renderer { get; private set; }
	}

	public delegate void GridDrawCellEventHandler(object sender, GridDrawCellEventArgs e);

	public class GridDrawCellDisplayTextEventArgs : CancelEventArgs
	{
		public GridDrawCellDisplayTextEventArgs(Graphics graphics, Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style)
		{
			Graphics = graphics;
			Bounds = bounds;
			RowIndex = rowIndex;
			ColIndex = colIndex;
			Style = style;
		}

		public Graphics Graphics { get; private set; }

		public Rectangle Bounds { get; private set; }

		public int RowIndex { get; private set; }

		public int ColIndex { get; private set; }

		public GridStyleInfo Style { get; private set; }
	}

	public delegate void GridDrawCellDisplayTextEventHandler(object sender, GridDrawCellDisplayTextEventArgs e);

	public class GridPrepareViewStyleInfoEventArgs : CancelEventArgs
	{
		public GridPrepareViewStyleInfoEventArgs(int rowIndex, int colIndex, GridStyleInfo style)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
			Style = style;
		}

		public int RowIndex { get; private set; }

		public int ColIndex { get; private set; }

		public GridStyleInfo Style { get; private set; }
	}

	public delegate void GridPrepareViewStyleInfoEventHandler(object sender, GridPrepareViewStyleInfoEventArgs e);

	public class GridCellClickEventArgs : CancelEventArgs
	{
		public GridCellClickEventArgs(int rowIndex, int colIndex, MouseEventArgs mouseEventArgs)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
			MouseEventArgs = mouseEventArgs;
		}

		public int RowIndex { get; private set; }

		public int ColIndex { get; private set; }

		public MouseEventArgs MouseEventArgs { get; private set; }
	}

	public delegate void GridCellClickEventHandler(object sender, GridCellClickEventArgs e);

	public class GridCurrentCellActivatingEventArgs : CancelEventArgs
	{
		public GridCurrentCellActivatingEventArgs(int rowIndex, int colIndex)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
		}

		public int RowIndex { get; set; }

		public int ColIndex { get; set; }
	}

	public delegate void GridCurrentCellActivatingEventHandler(object sender, GridCurrentCellActivatingEventArgs e);

	public class GridCurrentCellMovingEventArgs : CancelEventArgs
	{
		public GridCurrentCellMovingEventArgs(int rowIndex, int colIndex)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
		}

		public int RowIndex { get; private set; }

		public int ColIndex { get; private set; }
	}

	public delegate void GridCurrentCellMovingEventHandler(object sender, GridCurrentCellMovingEventArgs e);

	public class GridRowRangeEventArgs : CancelEventArgs
	{
		public GridRowRangeEventArgs(GridRangeInfo range)
		{
			Range = range;
		}

		public GridRangeInfo Range { get; private set; }
	}

	public delegate void GridRowRangeEventHandler(object sender, GridRowRangeEventArgs e);

	public class GridRowColSizeEventArgs : EventArgs
	{
		public GridRowColSizeEventArgs(int index, int size)
		{
			Index = index;
			Size = size;
		}

		public int Index { get; private set; }

		public int Size { get; set; }

		public bool Handled { get; set; }
	}

	public delegate void GridRowColSizeEventHandler(object sender, GridRowColSizeEventArgs e);

	public class GridRowColCountEventArgs : EventArgs
	{
		public GridRowColCountEventArgs(int count)
		{
			Count = count;
		}

		public int Count { get; set; }
	}

	public delegate void GridRowColCountEventHandler(object sender, GridRowColCountEventArgs e);

	public class GridCellMouseEventArgs : EventArgs
	{
		public GridCellMouseEventArgs(int rowIndex, int colIndex, MouseEventArgs mouseEventArgs)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
			MouseEventArgs = mouseEventArgs;
		}

		public int RowIndex { get; private set; }

		public int ColIndex { get; private set; }

		public MouseEventArgs MouseEventArgs { get; private set; }
	}

	public delegate void GridCellMouseEventHandler(object sender, GridCellMouseEventArgs e);

	public class GridResizingColumnsEventArgs : CancelEventArgs
	{
		public GridResizingColumnsEventArgs(GridRangeInfo columns)
		{
			Columns = columns;
		}

		public GridRangeInfo Columns { get; private set; }
	}

	public delegate void GridResizingColumnsEventHandler(object sender, GridResizingColumnsEventArgs e);

	public class GridRowEventArgs : EventArgs
	{
		public GridRowEventArgs(int rowIndex)
		{
			RowIndex = rowIndex;
		}

		public int RowIndex { get; private set; }
	}

	public delegate void GridRowEventHandler(object sender, GridRowEventArgs e);
}
