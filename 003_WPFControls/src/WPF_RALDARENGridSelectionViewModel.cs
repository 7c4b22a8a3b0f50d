using System;
using System.Windows;


namespace WPFControls
{
	/// <summary>
	/// Selection box state: start/end row and column, focused cell and drag anchor, with pixel
	/// positions for the bordered overlay. An end index of -1 means "to the last row/column".
	/// </summary>
	public class RALDARENGridSelectionViewModelBase : RALDARENViewModelBase, IADIGridSelectionViewModel
	{
		protected const double kBorderPadding = 1;
		// Note that the border edge lines are SHARED with the content cells that the border surrounds.
		// So when we compute "cell offset" we need to take that into account: there is 1-pixel shared -- 
		// i.e. ONE edge line for ALL cell edge lines. The top-left begins with a single extended 
		// cell line which is shared with TEXT CELL MARGIN.

		protected int mSelStartCol = 0;
		/// <summary>
		/// -1 is the open-ended sentinel; EndColumn reads it as NumberOfColumns - 1.
		/// </summary>
		protected int mSelEndCol   = -1;
		protected int mSelStartRow = 0;
		protected int mSelEndRow   = -1;
		private int mSheet;
		protected int mFocusCol = 0;
		protected int mFocusRow = 0;
		protected int mBeginDragRow = 0;
		protected int mBeginDragCol = 0;
		private bool mSelDragging = false;
		private IADIGridViewModel mParentVM;

		public int Sheet { get { return mSheet; } set { mSheet = value; } }
		public virtual IADIGridViewModel Parent { get { return mParentVM; } set { mParentVM = value; } }
		public virtual bool IsActive { get { return true; } }

		/// <summary>
		/// Sets the range without notifying the parent. Width/height of -1 mean open-ended;
		/// otherwise end = start + size - 1, e.g. l=2, w=3 gives end column 4.
		/// </summary>
		public void SetSilent(int l, int t, int w, int h)
		{
			mSelStartCol = l;
			mSelStartRow = t;
			if (w == -1) mSelEndCol = -1; else mSelEndCol = l + w - 1;
			if (h == -1) mSelEndRow = -1; else mSelEndRow = t + h - 1;
		}

		/// <summary>
		/// Same as SetSilent, then raises the selection-change notification and commits.
		/// </summary>
		public void SetNotify(int l, int t, int w, int h)
		{
			mSelStartCol = l;
			mSelStartRow = t;
			if (w == -1) mSelEndCol = -1; else mSelEndCol = l + w - 1;
			if (h == -1) mSelEndRow = -1; else mSelEndRow = t + h - 1;
			Parent.OnSelChanged();
			Parent.CommitSelection();
		}

		// Implies always at least one active cell!
		public void DragColumnSelectionTo(int targetCol)
		{
			// The drag anchor stays one corner, so start is the smaller and end the larger of
			// anchor and target; at least one column stays selected.
			if (targetCol < 0) targetCol = 0;
			var min = Math.Min(mBeginDragCol, targetCol);
			if (min != StartColumn) 
				StartColumn = min;
			min = Math.Max(mBeginDragCol, targetCol);
			if (min != EndColumn) 
				EndColumn = min;
		}

		// Implies always at least one active cell!
		public void DragRowSelectionTo(int targetRow)
		{
			// Negative targets, e.g. dragging above the grid, clamp to the first row.
			if (targetRow < 0) targetRow = 0;
			// When selection starts in fixed area, we can drag backwards, but not into main rows.
			if (StartRow >= Parent.FixedRowCount) targetRow = Math.Max(Parent.FixedRowCount, targetRow);
			var min = Math.Min(mBeginDragRow, targetRow);
			if (min != StartRow) 
				StartRow = min;
			min = Math.Max(mBeginDragRow, targetRow);
			if (min != EndRow) 
				EndRow = min;
		}

		public void SelectAll()
		{
			mSelStartRow = mBeginDragRow = mFocusRow = Parent.FixedRowCount;
			mSelStartCol = mBeginDragCol = mFocusCol = Parent.FixedColumnCount;
			mSelEndRow = mSelEndCol = -1;

			Parent.OnSelChanged();
			Parent.CommitSelection();
		}

		public void SetFocusToSelectionTopLeft()
		{
			mFocusRow = mSelStartRow;
			mFocusCol = mSelStartCol;
			OnPropertyChanged("FocusMargin");
		}

		public int StartColumn 
		{ 
			get { return mSelStartCol; } 
			// The change is reported before the field is assigned, and then EnsureValid clamps the
			// range before it is committed.
			set 
			{ 
				if (value != mSelStartCol) 
					Parent.OnSelChanged();
				mSelStartCol = value;  
				EnsureValid(Parent);
				Parent.CommitSelection();
			} 
		}
		public int EndColumn 
		{ 
			// An end of -1 resolves to the last column, so a whole-column selection follows the
			// column count.
			get { return mSelEndCol == -1 ? Parent.NumberOfColumns - 1 : mSelEndCol; } 
			set 
			{ 
				if (value != mSelEndCol) 
					Parent.OnSelChanged();
				// The end column is clamped to the last column index.
				mSelEndCol = Math.Min(value, Parent.NumberOfColumns - 1);
				EnsureValid(Parent);
				Parent.CommitSelection();
			} 
		}
		public int StartRow 
		{ 
			get { return mSelStartRow; } 
			set 
			{ 
				if (value != mSelStartRow) 
					Parent.OnSelChanged();
				mSelStartRow = value;
				EnsureValid(Parent);
				Parent.CommitSelection();
			} 
		}
		public int EndRow 
		{ 
			get { return mSelEndRow == -1 ? Parent.NumberOfRows - 1 : mSelEndRow; } 
			set 
			{ 
				if (value != mSelEndRow)
					Parent.OnSelChanged();
				// The upper bound here is NumberOfRows, not NumberOfRows - 1; EnsureValid then
				// lowers it to the last row.
				mSelEndRow = Math.Min(Parent.NumberOfRows, value); 
				EnsureValid(Parent);
				Parent.CommitSelection();
			} 
		}

		/// <summary>
		/// Raw values keep the -1 sentinel, so callers can tell an open-ended selection from an
		/// explicit last index.
		/// </summary>
		public int EndColumn_Raw { get { return mSelEndCol; } }
		public int EndRow_Raw { get { return mSelEndRow; } }
		/// <summary>
		/// Compares the raw fields, so a -1 end (open-ended) does not count here.
		/// </summary>
		public bool IsWholeRow { get { return mSelEndCol - mSelStartCol == Parent.NumberOfColumns - 1 && mSelStartCol == 0; } }
		public bool IsWholeColumn { get { return mSelEndRow - mSelStartRow == Parent.NumberOfRows - 1 && mSelStartRow == 0; } }

		/// <summary>
		/// Clamps the range to the grid. The setters it calls run EnsureValid again, which ends
		/// once the values are in range.
		/// </summary>
		private void EnsureValid(IADIGridViewModel vm)
		{
			if (StartRow < 0) StartRow = 0;
			if (EndRow >= vm.NumberOfRows) EndRow = vm.NumberOfRows - 1;
			if (StartColumn < 0) StartColumn = 0;
			if (EndColumn >= vm.NumberOfColumns) EndColumn = vm.NumberOfColumns - 1;
		}

		// Public properties for XAML binding

		public int Width { get { return EndColumn - StartColumn + 1; } }
		public int Height { get { return EndRow - StartRow + 1; } } 

		// Pixel dimensions for bordered layout control 

		public double LeftPixel
		{
			get 
			{
				int min = Math.Min(StartColumn, EndColumn);
				// Pixels are grid-absolute; the border shares its edge line with the cells, so it
				// moves one pixel left but not below zero.
				double dim = Parent.ColPixMap.CellTopLeftToPix(min);
				// From here left edge is shared between content and padding border.
				dim = Math.Max(0, dim - kBorderPadding); // "expand with extended edge"
				// Are we in the fixed region?
				if (StartColumn >= Parent.FixedColumnCount)
					dim -= Parent.ScrollHorizontalOffset;
				return dim;
			}
		}

		public double TopPixelRelGridRow
		{
			get 
			{
				int min = Math.Min(StartRow, EndRow);
				double dim = Parent.RowPixMap.CellTopLeftToPix(min);
				if (StartRow >= Parent.FixedRowCount)
					dim -= Parent.ScrollVerticalOffset;
				// Note, we don't subtract 1 here: the selection border is sharing the edge line with grid content cell.
				return dim;
			}
		}

		/// <summary>
		/// The fixed rows sit in a separate container, so their heights are removed when the
		/// selection starts below them.
		/// </summary>
		public virtual double TopPixel
		{
			get
			{
				double val = TopPixelRelGridRow;
				if (StartRow >= Parent.FixedRowCount)
					for (int i = 0; i < Parent.FixedRowCount; ++i)
						val -= Parent.RowPixMap.GetCellExtent(i);
				return val;
			}
		}

		/// <summary>
		/// Unscrolled, unpadded grid coordinates.
		/// </summary>
		public double SelectionLeft_Abs
		{
			get
			{
				int min = Math.Min(StartColumn, EndColumn);
				double dim = Parent.ColPixMap.CellTopLeftToPix(min);
				// Don't adjust tow or left!
				return dim;
			}
		}

		public double SelectionTop_Abs
		{
			get	
			{
				int min = Math.Min(StartRow, EndRow);
				double dim = Parent.RowPixMap.CellTopLeftToPix(min);
				return dim;
			}
		}

		public bool SelDragging 
		{
			get { return mSelDragging; }
			set 
			{
				// Only the release (true to false) commits; the field is set first so the commit
				// sees dragging as finished.
				if (value != mSelDragging) // Whem the press is released
					if (!value)
					{
						mSelDragging = value; 
						Parent.CommitSelection();
					}
				mSelDragging = value; 
			}
		}

		// The cell/shape submitted to SetFocus, that ended up having focus.
		public virtual int FocusRow { get { return mFocusRow; } set { if (mFocusRow != value) Parent.OnSelChanged(); mFocusRow = value; } }
		public virtual int FocusCol 
		{ 
			get { return mFocusCol; } 
			set 
			{ 
				if (mFocusCol != value)
					Parent.OnSelChanged();
				mFocusCol = value; 
				// The focus width depends on the column, so it is raised as well.
				OnPropertyChanged("FocusWidthInPixels");  // Changing columns implies changing the focus!
			} 
		}
		public virtual double FocusLeft 
		{ 
			get 
			{ 
				double val = Parent.ColPixMap.CellTopLeftToPix(FocusCol);
				if (FocusCol >= Parent.FixedColumnCount)
					val -= Parent.ScrollHorizontalOffset;
				return val;
			} 
		}
		public virtual double FocusTop 
		{ 
			get 
			{ 
				double val = Parent.RowPixMap.CellTopLeftToPix(FocusRow);  
				if (FocusRow >= Parent.FixedRowCount)
					val -= Parent.ScrollVerticalOffset;
				return val;
			} 
		}

		public void Reset()
		{
			// Collapses the selection to the focused cell, or to the focused row across all
			// columns in row-select mode.
			SelectRows(FocusRow, FocusRow);
			if (Parent.RowSelect)
				SelectColumns(0, Parent.NumberOfColumns - 1);
			else
				SelectColumns(FocusCol, FocusCol);
		}

		public void SetEnd(int r, int c)
		{
			EndRow = r;
			if (!Parent.RowSelect)
				EndColumn = c;
		}

		/// <summary>
		/// These set fields directly, with no clamping or change notification before the commit;
		/// the start also becomes the drag anchor.
		/// </summary>
		public void SelectRows(int s, int e)
		{
			mSelStartRow = mBeginDragRow = s;
			mSelEndRow = e;
			Parent.CommitSelection();
		}

		public void SelectWholeRows(int s, int e)
		{
			mBeginDragCol = mSelStartCol = 0;
			mSelEndCol = -1;
			mBeginDragRow = mSelStartRow = s;
			mSelEndRow = e;
			SetFocusToSelectionTopLeft();
			Parent.CommitSelection();
		}

		public void SelectColumns(int s, int e)
		{
			mSelStartCol = mBeginDragCol = s;
			mSelEndCol = e;
			Parent.CommitSelection();
		}

		public void SelectWholeColumns(int s, int e)
		{
			mBeginDragRow = mSelStartRow = 0;
			mSelEndRow = -1;
			mBeginDragCol = mSelStartCol = s;
			mSelEndCol = e;
			SetFocusToSelectionTopLeft();
			Parent.CommitSelection();
		}
	
		public void SetDragBeginCell(int r, int c)
		{
			mBeginDragRow = r;
			mBeginDragCol = c;
		}

		public bool IsWithin(int r, int c)
		{
			return r >= StartRow && r <= EndRow && c >= StartColumn && c <= EndColumn;
		}
	}

	// +-**----+
	// |AABB** |
	// |CCDD** |
	// ********
	public class RALDARENGridSelectionViewModel : RALDARENGridSelectionViewModelBase
	{
		public double WidthInPixels 
		{ 
			get 
			{
				if (Parent == null) return 0;
				int min = Math.Min(StartColumn, EndColumn);
				int max = Math.Max(StartColumn, EndColumn);
				// Span from the left edge of min to the left edge of max + 1, plus one pixel of
				// padding on each side.
				double val = (Parent.ColPixMap.CellTopLeftToPix(max + 1) - Parent.ColPixMap.CellTopLeftToPix(min));
				return val + 2; // 1 per edge padding
			} 
		}
		public double HeightInPixels 
		{ 
			get 
			{
				if (Parent == null) return 0;
				int min = Math.Min(StartRow, EndRow);
				int max = Math.Max(StartRow, EndRow);
				double val = 0;
				// Careful, the actual array can have more rows than the sequence map.
				// We don't need to worry about this for selection.
				double a = Parent.RowPixMap.CellTopLeftToPix(min);
				double b = Parent.RowPixMap.CellTopLeftToPix(max + 1);
				// With fixed rows selected, the scrolled-away height is subtracted, but the box
				// never gets smaller than the fixed-row height.
				if (min < Parent.FixedRowCount)
				{
					double fixedHeight = Parent.HeightOfFixedRows;
					val = Math.Max(fixedHeight, (b - a) - Parent.ScrollVerticalOffset);
				}
				else
					val = b - a;
				// For "whole column" selection, we go a 'bit past' the fixed header area just to have the border board everything.
				if (mSelEndRow == -1)
					val += 10;
				return val + 2; 
			} 
		}
		// for selection width
		public double FocusWidthInPixels 
		{ 
			get 
			{
				if (Parent == null) return 0;
				var val = Parent.ColPixMap.GetCellExtent(FocusCol);
				return val;
			} 
		}

		/// <summary>
		/// False after a reversed or emptied range, such as an end of -1 on an empty grid.
		/// </summary>
		public bool HasSelection { get { return EndColumn >= StartColumn && EndRow >= StartRow; } }

		public double FocusHeightInPixels 
		{ 
			get 
			{
				if (Parent == null) return 0;
				var val = Parent.RowPixMap.GetCellExtent(FocusRow);
				return val;
			} 
		}

		private bool FixedRowSelected { get { return StartRow < Parent.FixedRowCount; } }

		private bool UnfixedSelectionVisible
		{
			get 
			{
				if (FixedRowSelected)
				{
					double top = Parent.RowPixMap.CellTopLeftToPix(StartRow);
					double bottom = Parent.RowPixMap.CellTopLeftToPix(EndRow + 1);
					// True when part of a selection that starts in the fixed rows still shows
					// below them after vertical scroll, as HeightInPixels measures it.
					return (bottom - top) - Parent.ScrollVerticalOffset > Parent.HeightOfFixedRows;
				}
				return true;
			}
		}
		public Thickness FocusMargin
		{
			get
			{
				if (Parent == null) return new Thickness();
				// Note "-TopPixel" is needed because TopPixel includes fixed rows, which we have in separate container.
				return new Thickness(FocusLeft - LeftPixel + kBorderPadding, FocusTop - TopPixelRelGridRow + kBorderPadding, 0, 0);
			}
		}
		public bool HasFocus { get { return !Parent.IsReadOnly; } }
		/// <summary>
		/// Hidden while editing, while choosing a formula range (that uses the formula selection),
		/// when the grid is inactive, or when the range is empty.
		/// </summary>
		public override bool IsActive { get { return !Parent.Editing && !Parent.ChoosingFormulaRange && Parent.IsActiveGrid && EndRow >= StartRow && EndColumn >= StartColumn; } }

		// These properties are for the grid layout.
		public int GridRow { get { return StartRow < Parent.FixedRowCount ? 1 : 2; } }
		public int GridColumn { get { return StartColumn < Parent.FixedColumnCount ? 1 : 2; } }
		public int GridRowSpan { get { return FixedRowSelected && UnfixedSelectionVisible ? 2 : 1; } }
		public int GridColumnSpan { get { return 1; } }

		protected override void OnOtherViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			base.OnOtherViewModelPropertyChanged(sender, e);
			// IsActive depends on Parent.Editing, so bindings need to be told it changed.
			if (e.PropertyName == "Editing")
				OnPropertyChanged("IsActive");
		}
	}
}
