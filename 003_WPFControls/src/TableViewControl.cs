/*
 * Supplies converters for column-header text, the drag-selection targets used with
 * DragSelectBehaviour, and a sample host and grid view model. ColumnHeaderTextConverter decides
 * what a header shows by measuring the wrapped text against the header height, caching the result
 * for each width once it fits. The two Boolean converters switch header text between wrapping and
 * ellipsis trimming. The drag targets turn positions into selection changes for the cells panel,
 * row headers, column headers and fixed rows, mapping pixels to cells through the view model's
 * pixel maps and then to absolute indices. TestViewModel and TestGridViewModel wrap a TestGridData
 * source with fixed sizes and stub callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace WPFControls
{
	public class ColumnHeaderTextConverter : IMultiValueConverter
	{
		/// <summary>
		/// Expects the header text first and the TextBlock showing it second. A null text passes
		/// straight through. The TextBlock's DataContext must be the column header view model and
		/// its Parent must be a FrameworkElement.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string text = values[0] as string;
			if (null == text) return text;
			TextBlock textBlock = values[1] as TextBlock;
			RALDARENGridColumnHeaderViewModel vm = textBlock.DataContext as RALDARENGridColumnHeaderViewModel;
			double parentActualWidth = (textBlock.Parent as FrameworkElement).ActualWidth;
			// A header whose width has not changed since its text last fitted gets the cached text
			// back without being measured again.
			if (parentActualWidth == vm.WidthForLastTextUpdate) return vm.IsMultiLineHeader ? vm.TextFromLastUpdate : vm.TextFromLastUpdate.Replace(Environment.NewLine, " ");
			Typeface typeFace = new Typeface(
					textBlock.FontFamily,
					textBlock.FontStyle, textBlock.FontWeight,
					textBlock.FontStretch);

			FormattedText formattedText = new FormattedText(
					text,
					System.Threading.Thread.CurrentThread.CurrentCulture,
					textBlock.FlowDirection,
					typeFace,
					textBlock.FontSize,
					textBlock.Foreground);
			formattedText.TextAlignment = textBlock.TextAlignment;
			FrameworkElement parent = textBlock.Parent as FrameworkElement;
			// Wraps at the parent width less 12, floored at 0. A 100-wide parent wraps at 88, and
			// an 8-wide one wraps at 0.
			formattedText.MaxTextWidth = Math.Max(0, parent.ActualWidth - 12);
			double actualHeight = vm.Parent.ColumnHeaderHeight;
			// Overflowing text is swapped for the parent's GetColumnHeaderText result and is not
			// cached, so the next call at the same width measures again.
			if (formattedText.Height > actualHeight)
			{
				text = vm.Parent.GetColumnHeaderText(
					vm.ColumnIndex, text);
				// Single-line headers get line breaks flattened into spaces on every return path,
				// after the measurement, which was taken on the text with its breaks.
				if (!vm.IsMultiLineHeader) text = text.Replace(Environment.NewLine, " ");
				return text;
			}
			// Only text that fits is cached, together with the width it was measured at.
			vm.WidthForLastTextUpdate = parentActualWidth;
			vm.TextFromLastUpdate = text;
			if (!vm.IsMultiLineHeader) text = text.Replace(Environment.NewLine, " ");
			return text;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	public class BoolToTextWrappingConverter : IValueConverter
	{
		/// <summary>
		/// Any non-bool value, null included, throws on the unboxing cast. True lets the header
		/// wrap, and false keeps it on one line.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if ((bool)value)
			{
				return TextWrapping.WrapWithOverflow;
			}
			else
			{
				return TextWrapping.NoWrap;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}	
	}
	public class BoolToTextTrimmingConverter : IValueConverter
	{
		/// <summary>
		/// Reverses the wrapping converter on the same flag: wrapped text is never trimmed, while
		/// single-line text ends in an ellipsis.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if ((bool)value)
			{
				return TextTrimming.None;
			}
			else
			{
				return TextTrimming.CharacterEllipsis;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	/// <summary>
	/// Shared base for the targets. It exposes the grid view model's scroll offsets as the
	/// properties IDragSelectionTarget reads, so DeltaScrollX and DeltaScrollY write straight to
	/// the view model.
	/// </summary>
	class DragSelectionTargetBase
	{
		public double ScrollHorizontalOffset
		{
			get { return VM.ScrollHorizontalOffset; }
			set { VM.ScrollHorizontalOffset = value; }
		}
		public double ScrollVerticalOffset
		{
			get { return VM.ScrollVerticalOffset; }
			set { VM.ScrollVerticalOffset = value; }
		}
		IADIGridViewModel mVM;
		protected IADIGridViewModel VM
		{
			get { return mVM; }
			set { mVM = value;  }
		}
		protected DragSelectionTargetBase(IADIGridViewModel vm)
		{
			mVM = vm;
		}
	}

	class CellsPanelDragSelectionTarget : DragSelectionTargetBase, IDragSelectionTarget
	{
		public CellsPanelDragSelectionTarget(IADIGridViewModel vm)
			: base(vm) { }
		/// <summary>
		/// A press on a scroll bar starts no drag.
		/// </summary>
		public bool CanBeginDragSelect(object originalSource)
		{
			return !VMUtil.IsOverAScrollBar(originalSource); 
		}
		/// <summary>
		/// Pixel positions map to visible cells through the pixel maps, then to absolute indices.
		/// The clicked cell becomes the new selection. In row-select mode the columns are given as
		/// 0 and -1 instead of the clicked column.
		/// </summary>
		public void OnBeginDragSelect(Point pos)
		{
			VM.ActiveSelection.SelDragging = true;
			int row = VM.GetAbsoluteRow(VM.RowPixMap.PixToCell(pos.Y));
			int column = VM.GetAbsoluteColumn(VM.ColPixMap.PixToCell(pos.X));
			VM.CellSelected(row, column);
			VM.ActiveSelection.SelectRows(row, row);
			if (VM.RowSelect)
				VM.ActiveSelection.SelectColumns(0, -1);
			else
				VM.ActiveSelection.SelectColumns(column, column);
		}
		/// <summary>
		/// With Shift held, the existing selection is dragged to the clicked cell without calling
		/// CellSelected. Row-select mode always extends the selection to the last column.
		/// </summary>
		public void OnBeginRangeDragSelect(Point pos)
		{
			VM.ActiveSelection.SelDragging = true;
			int row = VM.GetAbsoluteRow(VM.RowPixMap.PixToCell(pos.Y));
			int column = VM.GetAbsoluteColumn(VM.ColPixMap.PixToCell(pos.X));
			VM.ActiveSelection.DragColumnSelectionTo(VM.RowSelect ? VM.NumberOfColumns - 1 : column);
			VM.ActiveSelection.DragRowSelectionTo(row);
		}
		public void OnEndDragSelect()
		{
			VM.ActiveSelection.SelDragging = false;
			VM.View.FinishedDragSelection();
		}
		/// <summary>
		/// Runs only while the selection or a corner is being dragged. Columns are handled before
		/// rows, and each AddColumnsUpTo or AddRowsUpTo call comes before the selection is extended
		/// to that index. AddColumnsUpTo is skipped in row-select mode, where the column end is
		/// pinned to the last column.
		/// </summary>
		public void OnDragSelect(Point pos, Point dragOrigin)
		{
			if (!VM.ActiveSelection.SelDragging && !VM.CornerDragging) return;
			int column = VM.GetAbsoluteColumn(VM.ColPixMap.PixToCell(pos.X));
			if (!VM.RowSelect) VM.AddColumnsUpTo(column);
			VM.ActiveSelection.DragColumnSelectionTo(
				VM.RowSelect ? VM.NumberOfColumns - 1 : column);
			int row = VM.GetAbsoluteRow(VM.RowPixMap.PixToCell(pos.Y));
			VM.AddRowsUpTo(row);
			VM.ActiveSelection.DragRowSelectionTo(row);
		}
		public FrameworkElement GetMouseCaptureElem()
		{
			return VM.View.GetDragSelectMouseCaptureElem();
		}
		/// <summary>
		/// The visible pane is placed at the current scroll offsets. When the pointer leaves it on
		/// any side, auto-scroll runs on that axis.
		/// </summary>
		public Rect ScrollAreaRect
		{ 
			get
			{
				return new Rect(ScrollHorizontalOffset, ScrollVerticalOffset, VM.EffectivePaneWidth, VM.EffectivePaneHeight);
			}
		}
	}

	/// <summary>
	/// Row-header drags select whole rows and never scroll horizontally, because the scroll rect
	/// has zero width.
	/// </summary>
	class RowHeadersDragSelectionTarget : DragSelectionTargetBase, IDragSelectionTarget
	{
		public RowHeadersDragSelectionTarget(IADIGridViewModel vm)
			: base(vm) { }
		public bool CanBeginDragSelect(object originalSource) { return true;}
		/// <summary>
		/// Selects the clicked row across all columns and marks the mouse action as a row drag.
		/// Both the range start and the end reset the action to none.
		/// </summary>
		public void OnBeginDragSelect(Point pos)
		{
			int row = VM.GetAbsoluteRow(VM.RowPixMap.PixToCell(pos.Y));
			int column = VM.GetAbsoluteColumn(VM.ColPixMap.PixToCell(pos.X));
			VM.CellSelected(row, column);
			VM.ActiveSelection.SelDragging = true;
			VM.CurrentMouseAction = MouseActionType.kMouseActionDragRowSel;
			VM.ActiveSelection.SelectWholeRows(row, row);
		}
		public void OnBeginRangeDragSelect(Point pos)
		{
			VM.ActiveSelection.SelDragging = true;
			VM.CurrentMouseAction = MouseActionType.kMouseActionNone;
			int row = VM.GetAbsoluteRow(VM.RowPixMap.PixToCell(pos.Y));
			VM.ActiveSelection.DragRowSelectionTo(row);
		}
		public void OnEndDragSelect()
		{
			VM.ActiveSelection.SelDragging = false;
			VM.CurrentMouseAction = MouseActionType.kMouseActionNone;
			VM.View.FinishedDragSelection();
		}
		public void OnDragSelect(Point pos, Point posRelDragStart)
		{
			if (!VM.ActiveSelection.SelDragging && !VM.CornerDragging) return;
			int row = VM.GetAbsoluteRow(VM.RowPixMap.PixToCell(pos.Y));
			VM.AddRowsUpTo(row);
			VM.ActiveSelection.DragRowSelectionTo(row);
		}
		public FrameworkElement GetMouseCaptureElem()
		{
			return VM.View.GetDragSelectMouseCaptureElem();
		}
		public Rect ScrollAreaRect
		{
			get
			{
				return new Rect(0, ScrollVerticalOffset, 0, VM.EffectivePaneHeight);
			}
		}
	}

	/// <summary>
	/// Column-header drags select whole columns and only scroll horizontally. The members are
	/// virtual so that FixedRowDragSelectionTarget can switch to cell selection. mOrigRow stays -1
	/// until that subclass sets it.
	/// </summary>
	class ColumnHeadersDragSelectionTarget : DragSelectionTargetBase, IDragSelectionTarget
	{
		protected int mOrigRow = -1;
		public ColumnHeadersDragSelectionTarget(IADIGridViewModel vm)
			: base(vm) { }

		public virtual bool CanBeginDragSelect(object originalSource)
		{
			// Also refused while the column headers' CanSelect is false.
			return !VMUtil.IsOverAScrollBar(originalSource) && VM.ColumnHeaders.CanSelect;
		}
		public virtual void OnBeginDragSelect(Point pos)
		{
			// Cell editing ends on a header press unless a formula range is being chosen.
			if (!VM.ChoosingFormulaRange) VM.Editing = false;
			int column = VM.GetAbsoluteColumn(VM.ColPixMap.PixToCell(pos.X));
			VM.ActiveSelection.SelectWholeColumns(column, column);
			VM.ActiveSelection.SelDragging = true;
		}
		public virtual void OnBeginRangeDragSelect(Point pos)
		{
			if (!VM.ChoosingFormulaRange) VM.Editing = false;
			VM.ActiveSelection.SelDragging = true;
			int column = VM.GetAbsoluteColumn(VM.ColPixMap.PixToCell(pos.X));
			VM.ActiveSelection.DragColumnSelectionTo(column);
		}
		public virtual void OnEndDragSelect()
		{
			VM.ActiveSelection.SelDragging = false;
			VM.View.FinishedDragSelection();
		}
		public virtual void OnDragSelect(Point pos, Point posRelDragStart)
		{
			if (!VM.ActiveSelection.SelDragging && !VM.CornerDragging) return;
			int column = VM.GetAbsoluteColumn(VM.ColPixMap.PixToCell(pos.X));
			VM.AddColumnsUpTo(column);
			VM.ActiveSelection.DragColumnSelectionTo(column);
		}
		public FrameworkElement GetMouseCaptureElem()
		{
			return VM.View.GetDragSelectMouseCaptureElem();
		}
		public Rect ScrollAreaRect
		{
			get
			{
				return new Rect(ScrollHorizontalOffset, 0, VM.EffectivePaneWidth, 0);
			}
		}
	}

	/// <summary>
	/// Fixed rows behave like column headers, with one difference. While a formula range is being
	/// chosen, or in the parent's cell mode, a press picks a single cell and dragging also extends
	/// the rows.
	/// </summary>
	class FixedRowDragSelectionTarget : ColumnHeadersDragSelectionTarget
	{
		public FixedRowDragSelectionTarget(IADIGridViewModel vm)
			: base(vm) { }

		public override bool CanBeginDragSelect(object originalSource)
		{
			return true;
		}
		public override void OnBeginDragSelect(Point pos)
		{
			int row = VM.GetAbsoluteRow(VM.RowPixMap.PixToCell(pos.Y));
			int column = VM.GetAbsoluteColumn(VM.ColPixMap.PixToCell(pos.X));

			// In cell mode the real row is kept in mOrigRow and the selection starts at row 0. The
			// focus cell moves, without scrolling, only when no formula range is being chosen.
			if (VM.ChoosingFormulaRange || VM.Parent.CellMode)
			{
				if (VM.Parent.CellMode)
				{
					mOrigRow = row; 
					row = 0;
				}
				if (!VM.ChoosingFormulaRange) VM.SetFocusCell_DontScroll(row, column);
				VM.ActiveSelection.SelectRows(row, row);
				VM.ActiveSelection.SelectColumns(column, column);
				VM.ActiveSelection.SelDragging = true;
			}
			else
				base.OnBeginDragSelect(pos);
		}
		public override void OnBeginRangeDragSelect(Point pos)
		{
			VM.ActiveSelection.SelDragging = true;
			int column = VM.GetAbsoluteColumn(VM.ColPixMap.PixToCell(pos.X));
			VM.ActiveSelection.DragColumnSelectionTo(column);
		}
		public override void OnEndDragSelect()
		{
			VM.ActiveSelection.SelDragging = false;
			VM.View.FinishedDragSelection();
		}
		/// <summary>
		/// The base class extends the columns first, then this method extends the rows in the same
		/// two modes.
		/// </summary>
		public override void OnDragSelect(Point pos, Point posRelDragStart)
		{
			if (!VM.ActiveSelection.SelDragging && !VM.CornerDragging) return;
			base.OnDragSelect(pos, posRelDragStart);
			if (VM.ChoosingFormulaRange || VM.Parent.CellMode)
			{
				// This row is the visible index from the pixel map, not an absolute one. It maps
				// to 0 when it matches the remembered row. For example, with FixedRowCount 1 and
				// mOrigRow 3, pointer row 2 gives 2+1 = 3, so the row becomes 0.
				int row = VM.RowPixMap.PixToCell(pos.Y);
				if (mOrigRow>=0 && mOrigRow==row + VM.FixedRowCount)
					row = 0;
				VM.AddRowsUpTo(row);
				VM.ActiveSelection.DragRowSelectionTo(row);
			}
		}
				
	}

	/// <summary>
	/// Interaction logic for TableViewControl.xaml
	/// </summary>
	public partial class TableViewControl : UserControl
	{
		public TableViewControl(ref WPFControlInterop.WPFTableViewInterop host, ref SSGridData dataSource)
		{
			InitializeComponent();
		}
		
	}
	/// <summary>
	/// A fixed-size grid of 400 rows by 200 columns, whose fixed row and column counts come from
	/// the host.
	/// </summary>
	class TestGridViewModel : RALDARENGridViewModelBase
	{
		public TestGridViewModel(IADIGridHostViewModel model, IADIGridDataSource data)
		: base(model, data)
		{
		}
		public override int NumberOfRows { get { return 400; } }
		public override int NumberOfColumns { get { return 200; } }
		public override int FixedRowCount
		{
			get { return Parent.FixedRowCount; }
		}
		public override int FixedColumnCount
		{
			get { return Parent.FixedColumnCount; }
		}
	}
	/// <summary>
	/// Sample host with a single grid at sheet 0, one fixed row, no fixed columns, a 40-high column
	/// header and no context menus. Edits and most callbacks do nothing.
	/// </summary>
	class TestViewModel : RALDARENViewModelBase, IADIGridHostViewModel
	{
		private TestGridData mDataSource;
		private System.Collections.Generic.List<IADIGridViewModel> mGrids;

		private int mSheet = 0;
		public TestViewModel()
		{
			mDataSource = new TestGridData();
			mGrids = new System.Collections.Generic.List<IADIGridViewModel>();
			mGrids.Add(new TestGridViewModel(this, mDataSource));
		}
		public IADIGridViewModel CurrentGrid { get { return mGrids[mSheet]; } }
		public System.Collections.ObjectModel.ObservableCollection<IADIMenuItemViewModel>
			ColumnHeaderContextMenuItems
		{
			get { return null; }
			set { }
		}
		public System.Collections.ObjectModel.ObservableCollection<IADIMenuItemViewModel>
			RowHeaderContextMenuItems
		{ get { return null; } }
		public System.Collections.ObjectModel.ObservableCollection<IADIMenuItemViewModel>
			CellsPanelContextMenuItems
		{ get { return null; } }
		public System.Collections.ObjectModel.ObservableCollection<IADIMenuItemViewModel>
			FixedCellsPanelContextMenuItems
		{ get { return null; } }
		public int FixedRowCount { get { return 1; } }
		public int FixedColumnCount { get { return 0; } }
		/// <summary>
		/// These counts come from the data source's sheet 0, while TestGridViewModel reports its
		/// own 400 by 200.
		/// </summary>
		public int NumberOfRows { get { return mDataSource.GetNumberOfRows(0); } }
		public int NumberOfColumns { get { return mDataSource.GetNumberOfColumns(0); } }
		public int WorkSheet { get { return 0; } }
		public string GetCellValue(int r, int c, bool formatted)
		{
			return mDataSource.GetCellValue(0, r, c, formatted);
		}
		public void SetCellValue(int r, int c, string val) {}
		public string GetCellFormula(int r, int c)
		{
			return mDataSource.GetCellFormula(0, r, c);
		}
		public void RefreshSheets() { }
		public double ColumnHeaderHeight { get { return 40; } }
		public bool RowSelect { get { return false; } }
		public bool CellMode { get { return false; } }
		/// <summary>
		/// Ignores shorterThan and returns, for example, "Column 5". This is the text
		/// ColumnHeaderTextConverter falls back to when a header overflows.
		/// </summary>
		public string GetColumnHeaderText(int colIdx, string shorterThan)
		{
			return "Column " + colIdx.ToString(); 
		}
		public bool FinishedCreating { get { return true; } }
		public string GetStringFromResource(string res) { return res; }
		public void OnEndResizeSelection(int oldStartRow, int oldEndRow, int oldStartColumn, int oldEndColumn) { }
		public void OnDelete() { }
		public void OnDeleteOrClear() { }
		public void OnSelectionChanged() { }
		public void OnEditChanged() { }
		public bool CanBeginCellEdit(bool warnIfCannot) { return true; }
		public bool IsCellEditable(int r, int c) { return true; }
		/// <summary>
		/// The default culture is fixed to en-us, while UserCulture follows the current thread.
		/// </summary>
		public System.Globalization.CultureInfo DefaultCulture
		{
			get { return System.Globalization.CultureInfo.GetCultureInfo("en-us"); }
		}
		public System.Globalization.CultureInfo UserCulture
		{
			get { return System.Threading.Thread.CurrentThread.CurrentCulture; }
		}
		public bool ShowFormulae { get { return false; } set {} }

	}

}
