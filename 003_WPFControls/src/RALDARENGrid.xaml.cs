/*
 * Implements an editable grid control driven by an IADIGridViewModel taken from the DataContext,
 * plus several value converters for its bindings. When the DataContext changes, the grid registers
 * itself with the view model as its view and refreshable target, and the model supplies row and
 * column pixel maps, selections and editing state. Mouse, keyboard and text input are turned into
 * view-model calls such as focusing a cell, starting an edit or adding a row or column past the
 * end. Column header actions from child panels are passed on through public events. Selection
 * adorners are attached only once Loaded has found the adorner layers and a view model exists,
 * whichever happens last.
 */
namespace WPFControls 
{
	using System;
	using System.ComponentModel;
	using System.Windows.Threading;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Documents;
	using System.Windows.Input;

	/* An editable grid suitable for DataPad and JMP. Tries to match
     * the JMP UI. Or at least, the JMP UI as we understand it. */

	public partial class RALDARENGrid : UserControl, 
		INotifyPropertyChanged, IRefreshable, IADIGridView
	{
		/****************************************************************
         * 
		 * Constructor
		 * 
		 ****************************************************************/
		public RALDARENGrid()
		{
			// Both cell panels, scrolling and fixed, get the same scroll viewer and a back
			// reference to this grid, so they read scroll offsets and the view model through it.
			InitializeComponent();
			xmCellsPanel.DataScroller = GridScroller;
			xmCellsPanel_Fixed.DataScroller = GridScroller;
			xmCellsPanel.Grid = this;
			xmCellsPanel_Fixed.Grid = this;
			xmCellsPanel.PreviewMouseMove += xmCellsPanel_PreviewMouseMove;
			// Leaving the edit box is what commits an edit in progress.
			xmEdit.LostFocus += xmEdit_LostFocus;
			DataContextChanged += RALDARENGrid_DataContextChanged;
			Loaded += RALDARENGrid_Loaded;
		}

		/// <summary>
		/// Set only from DataContextChanged, and null whenever the DataContext is not an
		/// IADIGridViewModel; many handlers below dereference it without a null check.
		/// </summary>
		private IADIGridViewModel mVM;
		/// <summary>
		/// Both layers stay null until Loaded runs, and either can stay null if no layer was found.
		/// </summary>
		private AdornerLayer mFormulaAdornerLayer;
		private AdornerLayer mCellAdornerLayer;

		void RALDARENGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			mVM = DataContext as IADIGridViewModel;
			if (mVM != null)
			{
				mVM.Refreshable = this;
				mVM.View = this;
				// The adorners are built on the view model's selection objects, so a new view
				// model replaces them; before the first Loaded the layers are null and Loaded adds
				// them instead.
				if (mFormulaAdornerLayer != null && mCellAdornerLayer != null)
				{
					RemoveAdorners();
					AddAdorners();
				}
			}
			// Runs even when mVM is null, in which case Refresh returns without doing anything.
			Refresh();
		}

		/// <summary>
		/// The adorner layer can only be found once the control is in the visual tree, and it can
		/// be null when there is none. A load after an earlier one first takes the earlier
		/// adorners away; without a view model yet, DataContextChanged adds them later.
		/// </summary>
		void RALDARENGrid_Loaded(object sender, RoutedEventArgs e)
		{
			if (mFormulaAdornerLayer != null && mCellAdornerLayer != null)
				RemoveAdorners();
			mCellAdornerLayer = AdornerLayer.GetAdornerLayer ( xmCellSelection );
			mFormulaAdornerLayer = AdornerLayer.GetAdornerLayer ( xmFormulaSelection );
			if (VM != null)
				AddAdorners();
		}

		/// <summary>
		/// Each adorner wraps a selection of the current VM, so VM must be non-null here; each
		/// layer is used only if it was found.
		/// </summary>
		void AddAdorners()
		{
			if (mCellAdornerLayer != null)
				mCellAdornerLayer.Add(new SelectionResizeBottomLeftCornerAdorner(this, VM.CellSelection, xmCellSelection));

			if (mFormulaAdornerLayer != null)
				mFormulaAdornerLayer.Add(new SelectionManipulatorAdorner(this, VM.FormulaSelection, xmFormulaSelection));
		}

		/// <summary>
		/// Callers check both layers for null first, because this method dereferences both; it
		/// removes every adorner on the two selection elements, not only those AddAdorners created.
		/// </summary>
		void RemoveAdorners()
		{

			Adorner [] l = mCellAdornerLayer.GetAdorners(xmCellSelection);
			if (l != null)
			{
				for (int i = 0; i < l.Length; i++)
					mCellAdornerLayer.Remove(l[i]);
			}

			l = mFormulaAdornerLayer.GetAdorners(xmFormulaSelection);
			if (l != null)
			{
				for (int i = 0; i < l.Length; i++)
					mFormulaAdornerLayer.Remove(l[i]);
			}
		}

		/****************************************************************
		 *
		 * Public Interface
		 *
		 ****************************************************************/
		public void FocusGrid()
		{
			GridScroller.Focus();
		}

		/// <summary>
		/// The text is selected before a second focus is queued through the dispatcher; caretIdx 3
		/// with selectedLength 0 puts the caret after the third character.
		/// </summary>
		public void FocusEdit(int caretIdx, int selectedLength)
		{
			xmEdit.Focus();
			xmEdit.Select(caretIdx, selectedLength);
			FocusEditControl();
		}

		public void AddInputBinding(ICommand command, InputGesture gesture)
		{
			InputBindings.Add(new InputBinding(command, gesture));
		}

		public void RemoveInputBindings() {
			InputBindings.Clear();
		}

		/// <summary>
		/// Clears every input binding on the control, including any added from outside, before the
		/// view model builds its own set again.
		/// </summary>
		public void RegenerateInputBindings() {
			RemoveInputBindings();
			VM.CreateInputBindings();
		}

		public void SetColumnHeaderCursor(GridCursorType type)
		{
			xmColumnHeaders.SetColumnHeaderCursor(type);
		}
		/****************************************************************
		 *
		 * Properties
		 * 
		 ****************************************************************/
		public ScrollViewer GridScroller
		{
			get 
			{ 
				return xmGridScrollViewer; 
			}
		}

		public IADIGridViewModel VM 
		{ 
			get 
			{
				return mVM;
			}
		}

		/// <summary>
		/// Null while no view model is attached; OnColumnResize and the right-click handlers use
		/// these maps without a null check.
		/// </summary>
		public IADIGridDataPixMap RowPixMap
		{
			get
			{
				return VM == null ? null : VM.RowPixMap;
			}
		}

		public IADIGridDataPixMap ColPixMap
		{
			get
			{
				return VM == null ? null : VM.ColPixMap;
			}
		}

		public RALDARENGrid Host
		{
			get
			{
				return this;
			}
		}

		/****************************************************************
		 * 
		 * Depenency Properties
		 * 
		 ****************************************************************/
		public static readonly DependencyProperty ClickableColumnHeadersProperty =
			DependencyProperty.Register("ClickableColumnHeaders", typeof(bool), typeof(RALDARENGrid),
			new FrameworkPropertyMetadata(false));

		public bool ClickableColumnHeaders
		{
			get { return (bool)GetValue(ClickableColumnHeadersProperty); }
			set { SetValue(ClickableColumnHeadersProperty, value); }
		}


		public static readonly DependencyProperty ColumnSelectRowIndexProperty =
			DependencyProperty.Register("ColumnSelectRowIndex", typeof(int), typeof(RALDARENGrid),
			new FrameworkPropertyMetadata(0));

		public int ColumnSelectRowIndex
		{
			get { return (int)GetValue ( ColumnSelectRowIndexProperty ); }
			set { SetValue ( ColumnSelectRowIndexProperty, value ); }
		}

		/****************************************************************
		 * 
		 * Events
		 * 
		 ****************************************************************/
		public delegate void ColumnHeaderEndDragOffEventHandler(object sender, RALDARENGridColumnHeaderEventArgs fe);
		public delegate void ColumnHeaderDraggingDragOffEventHandler(object sender, RALDARENGridColumnHeaderEventArgs fe);
		public delegate void ColumnHeaderStartDragOffEventHandler(object sender, RALDARENGridColumnHeaderEventArgs fe);
		public delegate void ColumnHeaderClickedEventHandler(object sender, RALDARENGridColumnHeaderEventArgs fe);
		public delegate void ColumnHeaderResizedEventHandler(object sender, ColumnResizedEventArgs ce);
		public delegate void CellSelectionChangedEventHandler(object sender, CellSelectionChangedEventArgs se);
		public delegate void CellDoubleClickedEventHandler(object sender, CellEventArgs ce);


		/// <summary>
		/// Each event is raised by a matching method below only when it has subscribers.
		/// </summary>
		public event ColumnHeaderClickedEventHandler ColumnHeaderClickedEvent;
		public event ColumnHeaderStartDragOffEventHandler ColumnHeaderStartDragOffEvent;
		public event ColumnHeaderDraggingDragOffEventHandler ColumnHeaderDraggingDragOffEvent;
		public event ColumnHeaderEndDragOffEventHandler ColumnHeaderEndDragOffEvent;
		public event ColumnHeaderResizedEventHandler ColumnHeaderResizedEvent;
		public event CellSelectionChangedEventHandler CellSelectionChangedEvent;
		public event CellDoubleClickedEventHandler CellDoubleClickedEvent;

		void xmCellsPanel_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			VM.MouseOverElem = MouseOverElemType.kMouseOverCells;
		}

		/// <summary>
		/// Commits only when no formula range is being chosen and VM.Editing is set.
		/// </summary>
		void xmEdit_LostFocus(object sender, RoutedEventArgs e)
		{
			if (!VM.ChoosingFormulaRange && VM.Editing)
				VM.CommitEdit();
		}

		public void OnColumnHeaderClicked(int colIdx)
		{

			if (ColumnHeaderClickedEvent != null)
				ColumnHeaderClickedEvent(this, new RALDARENGridColumnHeaderEventArgs(colIdx));
		}

		/// <summary>
		/// A right-button release on a header selects that one column whole: colIdx 4 selects
		/// columns 4 through 4.
		/// </summary>
		public void OnColumnHeaderRightMouseButtonUp(int colIdx)
		{
			VM.CellSelection.SelectWholeColumns(colIdx, colIdx);
		}

		/// <summary>
		/// The change is a delta on the current width: 80 with a change of -15 asks for 65, and
		/// SetColumnExtent decides whether it is stored.
		/// </summary>
		public void OnColumnResize(int colIdx, double change)
		{
			double currentWidth = ColPixMap.GetCellExtent(colIdx);
			double newWidth = currentWidth + change;
			SetColumnExtent(colIdx, newWidth);
		}

		/// <summary>
		/// The width is read back from ColPixMap rather than passed in, so listeners get the stored
		/// width; listeners are told before the view model.
		/// </summary>
		public void OnFinishedColumnResize(int colIdx)
		{
			double newWidth = ColPixMap.GetCellExtent(colIdx);
			if (ColumnHeaderResizedEvent != null)
				ColumnHeaderResizedEvent(this, new ColumnResizedEventArgs(colIdx, newWidth));
			VM.OnColumnResized(colIdx);
		}

		void xmGridScrollViewer_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Double-clicks on a scroll bar are ignored, so using the scroll bar never starts an
			// edit.
			if (VMUtil.IsOverAScrollBar(e.OriginalSource))
				return;
			// In row-select mode a double-click is reported with the focus cell instead of
			// starting an edit.
			if (VM.RowSelect)
			{
				if (CellDoubleClickedEvent != null)
					CellDoubleClickedEvent(this, new CellEventArgs(VM.CellSelection.FocusRow, VM.CellSelection.FocusCol));
			}
			else if (e.ChangedButton == MouseButton.Left)
			{
				// The edit box's typeface and font size let the view model turn the click position
				// into a caret index in the cell text.
				Typeface tF = new Typeface(xmEdit.FontFamily, xmEdit.FontStyle, xmEdit.FontWeight, xmEdit.FontStretch);
				if (VM.Parent.CanBeginCellEdit(true))
					VM.BeginEditing_CaretAtPos(e.GetPosition(xmEdit), tF, xmEdit.FontSize);
				else 
				{
					// When editing is refused, the drag begun by the first click is ended and the
					// final selection reported.
					VM.ActiveSelection.SelDragging = false;
					FinishedDragSelection();
				}
			}
		}

		private void DoLineDown(object sender, ExecutedRoutedEventArgs e)
		{
			// Leaves the command unhandled so it keeps routing after this handler.
			e.Handled = false;
			// At the last row, moving down grows the data instead of scrolling: with 20 rows and
			// row 20 the last visible, a row is appended and the view jumps to the bottom.
			if (VM.LastVisibleRow == VM.NumberOfRows)
			{
				VM.AddRowPastEnd();
				GridScroller.ScrollToBottom();
			}
			else
				GridScroller.LineDown();
		}

		private void CanDoLineDown(object sender, CanExecuteRoutedEventArgs e)
		{
			// Always executable, so the key stays active even at the end of the data.
			e.CanExecute = true;
		}

		private void DoLineRight(object sender, ExecutedRoutedEventArgs e)
		{
			e.Handled = false;
			// Fixed columns are left out of the comparison: with 10 columns of which 2 are fixed,
			// a LastVisibleColumn of 8 appends a column.
			if (VM.LastVisibleColumn == VM.NumberOfColumns - VM.FixedColumnCount)
			{
				VM.AddColumnPastEnd();
				GridScroller.ScrollToRightEnd();
			}
			else
				GridScroller.LineRight();
		}

		private void CanDoLineRight(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void xmFixedCellsPanel_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			Point spot = e.GetPosition(xmCellsPanel_Fixed);
			
			// The horizontal offset is added before mapping the column, while the row comes from
			// the raw Y position with no vertical offset or absolute-row mapping.
			int col = VM.GetAbsoluteColumn( ColPixMap.PixToCell( spot.X + VM.ScrollHorizontalOffset ) );
			int row = RowPixMap.PixToCell( spot.Y );
			bool within = VM.CellSelection.IsWithin(row, col);
			// A right-click on the focus cell or inside the selection keeps it; anywhere else
			// selects the clicked column whole.
			if ((row != VM.CellSelection.FocusRow || col != VM.CellSelection.FocusCol) && !within)
				VM.CellSelection.SelectWholeColumns(col, col);
		}

		private void xmGridScrollViewer_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			Point spot = e.GetPosition(GridScroller);

			int col = VM.GetAbsoluteColumn( ColPixMap.PixToCell( spot.X + VM.ScrollHorizontalOffset ) );
			// In the scrolling area both offsets are added and both indices mapped to absolute
			// ones.
			int row = VM.GetAbsoluteRow(RowPixMap.PixToCell( spot.Y + VM.ScrollVerticalOffset ));
			bool within = VM.CellSelection.IsWithin(row, col);
			if ((row != VM.CellSelection.FocusRow || col != VM.CellSelection.FocusCol) && !within)
			{
				// Outside the selection the click moves the focus to that cell and resets the
				// selection; inside it, the selection is left as it is.
				VM.SetFocusCell(row, col);
				VM.CellSelection.Reset();
			}
		}

		public FrameworkElement GetDragSelectMouseCaptureElem()
		{
			// Drag selection captures the mouse on the scrolling cells panel, not on the fixed
			// one.
			return xmCellsPanel;
		}

		/****************************************************************
		 * 
		 * Event Implementations
		 * 
		 ****************************************************************/
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			// Key gestures are matched by hand in the preview pass so grid shortcuts fire before a
			// focused child such as the edit box consumes the key. Modifiers must match exactly,
			// and only the first executable match runs: once the key is handled, no routed command
			// is tried.
			foreach (InputBinding ib in this.InputBindings)
			{
				KeyGesture kg = ib.Gesture as KeyGesture;
				if (kg != null)
				{
					if (kg.Key == e.Key && kg.Modifiers == Keyboard.Modifiers)
					{
						if (ib.Command != null)
						{
							if (ib.Command.CanExecute(this))
							{
								ib.Command.Execute(0);
								e.Handled = true;
								break;
							}
						}
					}
				}
			}

			foreach (CommandBinding cb in this.CommandBindings)
			{
				if (e.Handled)
					break;
				RoutedCommand rCmd = cb.Command as RoutedCommand;
				if (rCmd != null)
				{
					foreach (InputGesture inputGesture in rCmd.InputGestures)
					{
						KeyGesture kg = inputGesture as KeyGesture;
						if (kg != null)
						{
							if (kg.Key == e.Key && kg.Modifiers == Keyboard.Modifiers)
							{
								if (rCmd.CanExecute(this, this))
								{
									rCmd.Execute(0, this);
									e.Handled = true;
									break;
								}

							}
						}
					}
				}
			}

			base.OnPreviewKeyDown(e);
		}

		protected override void OnTextInput(TextCompositionEventArgs e)
		{
			// Base handling runs first; typing while the edit box is unfocused starts an edit
			// unless the grid is read-only.
			base.OnTextInput(e);

			if (!xmEdit.IsFocused && !VM.IsReadOnly)
			{
				// A carriage return never starts an edit, and the parent must allow one.
				if (e.Text.Length > 0 && e.Text[0] != '\r' && VM.Parent.CanBeginCellEdit(true))
				{
					VM.BeginEditing();
					// A backspace starts the edit with an empty box instead of inserting the
					// character.
					if (e.Text[0] == '\b') //back space
						xmEdit.Text = "";
					else
					{
						// The typed text becomes the box content with the caret after it: typing
						// "7" leaves "7" with the caret at index 1.
						xmEdit.Text = e.Text;
						xmEdit.Select(xmEdit.Text.Length, 0);
					}
				}
			}
		}

		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			base.OnPreviewMouseMove(e);
			// Sets the same mouse-over state as the cells panel handler, for a move anywhere over
			// the grid.
			VM.MouseOverElem = MouseOverElemType.kMouseOverCells;
		}

		/****************************************************************
		 * 
		 * Implications on the model
		 * 
		 ****************************************************************/

		public void OnColumnHeaderDragOffStarted(int colIdx, int x, int y)
		{

			if (ColumnHeaderStartDragOffEvent != null)
				ColumnHeaderStartDragOffEvent(this, new RALDARENGridColumnHeaderEventArgs(colIdx, x, y));
		}

		public void OnColumnHeaderDragOffDragging(int colIdx, int x, int y)
		{

			if (ColumnHeaderDraggingDragOffEvent != null)
				ColumnHeaderDraggingDragOffEvent(this, new RALDARENGridColumnHeaderEventArgs(colIdx, x, y));
		}

		public void OnColumnHeaderDragOffEnded(int colIdx, int x, int y)
		{

			if (ColumnHeaderEndDragOffEvent != null)
				ColumnHeaderEndDragOffEvent(this, new RALDARENGridColumnHeaderEventArgs(colIdx, x, y));
		}

		/// <summary>
		/// Works only with an RALDARENViewModelBase. It raises the scroll extents and then pushes the
		/// scroller's current size.
		/// </summary>
		public void Refresh()
		{
			RALDARENViewModelBase viewModel = VM as RALDARENViewModelBase;
			if (viewModel == null)
				return;

			viewModel.OnPropertyChanged("ScrollableDataWidth");
			viewModel.OnPropertyChanged("ScrollableDataHeight");
			VM.RefreshSelection();
			VM.ScrollerActualHeight = GridScroller.ActualHeight;
			VM.ScrollerActualWidth = GridScroller.ActualWidth;

			// Panels are redrawn last, after the view model has the new size and selection.
			InvalidatePanels();
		}

		public void OnDataScrolled()
		{
			// Row headers get the vertical offset directly; the cell panels read offsets through
			// their DataScroller.
			xmRowHeaders.OnDataScrolled(GridScroller.VerticalOffset);
			xmCellsPanel.OnDataScrolled();
			xmCellsPanel_Fixed.OnDataScrolled();
		}

		public void SetColumnExtent(int colIdx, double extent)
		{
			// Header, panels and scroll extents are refreshed only when SetCellExtent returns
			// true; on false nothing else changes.
			if (ColPixMap.SetCellExtent(colIdx, extent))
			{
				xmColumnHeaders.RefreshColumnWidth(colIdx);
				UpdateCellsPanels();
				Refresh();
			}
		}

		void OnDragSelection(int startRow, int startCol, int endRow, int endCol, int focusRow, int focusCol)
		{
			if (CellSelectionChangedEvent != null)
			{
				// The range is normalized so start never exceeds end: a drag from row 9 up to row
				// 3 reports rows 3 to 9.
				CellSelectionChangedEvent(this, new CellSelectionChangedEventArgs(CellSelectionMode.Dragging,
					Math.Min(startRow, endRow), Math.Min(startCol, endCol), Math.Max(startRow, endRow), Math.Max(startCol, endCol), focusRow, focusCol));

			}
		}

		void OnFinishedDragSelection(int startRow, int startCol, int endRow, int endCol, int focusRow, int focusCol)
		{
			if (CellSelectionChangedEvent != null)
			{
				CellSelectionChangedEvent(this, new CellSelectionChangedEventArgs(CellSelectionMode.Finished,
					Math.Min(startRow, endRow), Math.Min(startCol, endCol), Math.Max(startRow, endRow), Math.Max(startCol, endCol), focusRow, focusCol));
			}
		}

		public void FinishedDragSelection()
		{
			if (CellSelectionChangedEvent != null)
			{
				// Nothing is reported while a formula range is being chosen; otherwise the VM's
				// cell selection is normalized the same way, with its focus cell as given.
				if (!VM.ChoosingFormulaRange)
				{
					CellSelectionChangedEvent(this, 
						new CellSelectionChangedEventArgs(CellSelectionMode.Finished,
						Math.Min(VM.CellSelection.StartRow, VM.CellSelection.EndRow), 
						Math.Min(VM.CellSelection.StartColumn, VM.CellSelection.EndColumn), 
						Math.Max(VM.CellSelection.StartRow, VM.CellSelection.EndRow), 
						Math.Max(VM.CellSelection.StartColumn, VM.CellSelection.EndColumn), 
						VM.CellSelection.FocusRow, VM.CellSelection.FocusCol));
				}
			}
		}

		void InvalidatePanels()
		{
			xmRowHeaders.InvalidateVisual();
			xmRowHeaders_Fixed.InvalidateVisual();
			xmCellsPanel.InvalidateVisual();
			xmCellsPanel_Fixed.InvalidateVisual();
		}

		public void OnDeleteCellSelectionContents()
		{
		}

		/****************************************************************
		 * 
		 * XAML Callbacks
		 * 
		 ****************************************************************/

		private void LocateElementAtCell(FrameworkElement elem, int r, int c)
		{
			// Sizes the element to one cell and places it by margin at the cell's top-left in
			// scroller terms: a cell at x 300 with a horizontal offset of 120 gets a left margin
			// of 180.
			elem.Width = ColPixMap.GetCellExtent(c);
			elem.Height = RowPixMap.GetCellExtent(r);
			double x = ColPixMap.CellTopLeftToPix(c);
			double y = RowPixMap.CellTopLeftToPix(r);
			AbsoluteToScrollerRelativeCoords(ref x, ref y);

			elem.Margin = new Thickness(x, y, 0, 0);
		}

		private void FocusEditControl()
		{
			// Queued on the dispatcher, so focusing runs after the current input handling has
			// finished.
			Dispatcher.BeginInvoke(new Action(DoFocusEditControl));
		}

		private void DoFocusEditControl()
		{
			xmEdit.Focus();

			// Scrolling to the focus cell is skipped only in cell mode when the focus row is at or
			// above FixedRowCount.
			if (!VM.Parent.CellMode || VM.CellSelection.FocusRow > VM.FixedRowCount)
				VM.EnsureCellVisible(VM.CellSelection.FocusRow, VM.CellSelection.FocusCol);
			// Forces an immediate redraw and layout pass of the inner cells element.
			xmCellsPanel.xmCells.InvalidateVisual();
			xmCellsPanel.xmCells.UpdateLayout();
		}

		private void AbsoluteToScrollerRelativeCoords(ref double x, ref double y)
		{
			// Subtracting the scroll offsets turns absolute data pixels into positions inside the
			// visible scroller.
			x -= GridScroller.HorizontalOffset;
			y -= GridScroller.VerticalOffset;
		}
				
		private void RefreshOverlayControls()
		{
			VM.RefreshSelection();
		}

		public void UpdateCellsPanels()
		{
			// Each panel is redrawn and laid out synchronously before the view model refreshes its
			// selection.
			xmCellsPanel.InvalidateVisual();
			xmCellsPanel.UpdateLayout();
			xmCellsPanel_Fixed.InvalidateVisual();
			xmCellsPanel_Fixed.UpdateLayout();
			RefreshOverlayControls();
		}

		/****************************************************************
		 * 
		 * INotifyPropertyChanged Implementation
		 * 
		 ****************************************************************/
		public event PropertyChangedEventHandler PropertyChanged;

		void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	/// <summary>
	/// True gives Visible and false gives Collapsed, so a hidden element takes no layout space; a
	/// non-bool value fails the cast and throws.
	/// </summary>
	public class BoolToVisibilityConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if ((bool)value)
			{
				return Visibility.Visible;
			}
			else
			{
				return Visibility.Collapsed;
			}
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}
	}

	public class IntToVisibilityConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Any positive count shows the element; zero or a negative value collapses it.
			if ((int)value > 0)
			{
				return Visibility.Visible;
			}
			else
			{
				return Visibility.Collapsed;
			}
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// Expects values of text, minimum width as a double, and the Control whose font measures the
	/// text. It returns 0.0 when fewer than three values are given, the text is null, the
	/// minimum is not a double, or the third value is not a Control. Width is max(min, text + 10):
	/// min 60 with text 42.5 gives 60, text 70 gives 80.
	/// </summary>
	public class TextToWidthConverter : System.Windows.Data.IMultiValueConverter
	{
		#region IMultiValueConverter Members

		public object Convert ( object [] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			string text = values [ 0 ] == null ? null : values [ 0 ].ToString ();
			if ( values.Length < 3 || text == null || values [ 1 ] == null || ! ( values [ 1 ] is double ) ) return 0.0;
			double minWidth = (double) values [ 1 ];
			Control control = values [ 2 ] as Control;
			if ( control == null ) return 0.0;
			Typeface tf = new Typeface ( control.FontFamily, control.FontStyle, control.FontWeight, control.FontStretch );
			FormattedText formattedText = new FormattedText ( text, System.Threading.Thread.CurrentThread.CurrentCulture, control.FlowDirection, tf, control.FontSize, control.Foreground );
			return Math.Max ( minWidth, formattedText.Width + 10 );
		}

		public object [] ConvertBack ( object value, System.Type [] targetTypes, object parameter, System.Globalization.CultureInfo culture )
		{
			throw new System.NotSupportedException ();
		}

		#endregion
	}

	/// <summary>
	/// A null or empty string gives no image; otherwise the string is a path to an image resource
	/// of this assembly.
	/// </summary>
	public sealed class StringToImageConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members

		public object Convert ( object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			string s = (string)value;
			if ( s != null && s.Length > 0 )
				return new System.Windows.Media.Imaging.BitmapImage ( new Uri ( "pack://application:,,,/WPFControls;component/" + s, UriKind.Absolute ) );
			else
				return null;
		}

		public object ConvertBack ( object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			throw new System.NotSupportedException ();
		}

		#endregion
	}

    public sealed class ErrorBoolToBrushConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Built once in the static constructor and shared by every converter instance.
        /// </summary>
        private static Brush smErrorBrush;
        private static Brush smNormalBrush;

        static ErrorBoolToBrushConverter()
        {
            smErrorBrush = new SolidColorBrush(Color.FromArgb(255, 255, 240, 240));
            // Frozen so the one shared brush cannot change and can be used from any thread.
            if (smErrorBrush.CanFreeze)
                smErrorBrush.Freeze();
            
            smNormalBrush = Brushes.White;
        }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The input is inverted: true gives the white brush, false the error brush.
            bool error = !(bool)value;
            if (error)
                return smErrorBrush;
            else
                return smNormalBrush;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
