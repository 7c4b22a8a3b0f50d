/*
 * Keeps a canvas of column-header controls in step with the grid's horizontal scroll. On each
 * arrange it works out how many headers the visible width needs and appends any that are missing,
 * binding each one to the column view model at the same position. A new DataContext rebinds the
 * existing headers and hands this control to the view model as its View. A left press also records
 * whether it landed on a header's inner control rather than on its text.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;

namespace WPFControls
{
	/// <summary>
	/// Interaction logic for RALDARENGridColumnHeaders.xaml
	/// </summary>
	public partial class RALDARENGridColumnHeaders : UserControl, IADIGridColumnHeadersView
	{
		private RALDARENGridColumnHeadersViewModel mVM;
		public RALDARENGridColumnHeaders()
		{
			InitializeComponent();
			this.DataContextChanged += RALDARENGridColumnHeaders_DataContextChanged;
		}
		/// <summary>
		/// Dependent view models are cleared before the existing headers are rebound from index 0,
		/// so SetButtonBinding recreates any column models it finds missing. View is assigned last.
		/// </summary>
		void RALDARENGridColumnHeaders_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			VM = this.DataContext as RALDARENGridColumnHeadersViewModel;
			if (VM != null)
			{
				VM.ClearDependentViewModels();
				UpdateButtonBindings();
				VM.View = this;
			}
		}
		public RALDARENGridColumnHeadersViewModel VM { get { return mVM; } set { mVM = value; } }
		public bool Fixed { get { return (bool)GetValue(FixedProperty); } set { SetValue(FixedProperty, value); } }
		public bool ClickableHeaders { get { return (bool)GetValue(ClickableHeadersProperty); } set { SetValue(ClickableHeadersProperty, value); } }
		public object ContextMenuItems { get { return GetValue(ContextMenuItemsProperty); } set { SetValue(ContextMenuItemsProperty, value); } }
		public static readonly DependencyProperty FixedProperty =
		DependencyProperty.Register("Fixed", typeof(bool), typeof(RALDARENGridColumnHeaders),
			new UIPropertyMetadata(false, VisualPropertyChangedCallback));
		public static readonly DependencyProperty ClickableHeadersProperty =
		DependencyProperty.Register("ClickableHeaders", typeof(bool), typeof(RALDARENGridColumnHeaders),
			new UIPropertyMetadata( false,VisualPropertyChangedCallback));
		public static readonly DependencyProperty ContextMenuItemsProperty =
		DependencyProperty.Register("ContextMenuItems", typeof(object), typeof(RALDARENGridColumnHeaders), new 
			FrameworkPropertyMetadata(null));
		/// <summary>
		/// Works out the visible column span from the parent's pixel map. If the offset falls in
		/// column 3 and offset plus width falls in column 7, max becomes 8 and 1+8-3 = 6 headers
		/// are needed. A fixed header strip uses VM.FixedRowCount instead. Headers are only
		/// appended, from the current child count upward, and never removed.
		/// </summary>
		public void VirtualizeExtraButtonsIfNeeded()
		{
			double itemCanvasWidth = this.ActualWidth;
			var parentVM = VM.Parent;
			var colPixMap = VM.Parent.ColPixMap;
			var minActualColumn = colPixMap.PixToCell(parentVM.ScrollHorizontalOffset);
			var maxActualColumn = colPixMap.PixToCell(parentVM.ScrollHorizontalOffset + itemCanvasWidth) + 1;
			int actualColumnsNeeded = Fixed? VM.FixedRowCount : 1 + maxActualColumn - minActualColumn;
			var currItemCount = xmCanvas.Children.Count;
			for (int i = currItemCount; i < actualColumnsNeeded; ++i)
			{
				RALDARENGridColumnHeader header = new RALDARENGridColumnHeader();
				SetButtonBinding(header, i);
				header.ParentGrid = parentVM.View;
				header.ContextMenuItems = this.ContextMenuItems;
				
				xmCanvas.Children.Add(header);
			}
		}
		private static void VisualPropertyChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			(o as RALDARENGridColumnHeaders).InvalidateVisual();
		}
		/// <summary>
		/// No headers are added until the view model, its parent's column pixel map and the
		/// parent's creation are all in place. Before then the given bounds are returned unchanged.
		/// </summary>
		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			Size result = base.ArrangeOverride(arrangeBounds);
			if (VM == null || VM.Parent.ColPixMap == null || !VM.Parent.FinishedCreating) return arrangeBounds;
			VirtualizeExtraButtonsIfNeeded();
			return result;
		}
		/// <summary>
		/// CanSelect is reset to true on every press. It is cleared when the hit lands on anything
		/// inside a header other than a TextBlock.
		/// </summary>
		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseLeftButtonDown(e);
			VM.CanSelect = true;

			foreach (RALDARENGridColumnHeader header in xmCanvas.Children)
			{
				var hit = header.InputHitTest(e.GetPosition(header));
				if (hit != null && !(hit is TextBlock))
				{
					VM.CanSelect = false;
					break;
				}
			}
		}
		/// <summary>
		/// For example, with the first visible column at 10, column 12 maps to button 2 and column
		/// 8 clamps to button 0.
		/// </summary>
		public void RefreshColumnWidth(int colIdx)
		{
			// Buttons are indexed relative to the first visible column; columns scrolled off to
			// the left clamp to the first button. A column past the buttons has no text to
			// refresh, but the positions and widths still are.
			int buttonColIdx = colIdx - VM.FirstVisibleColumn;
			if (buttonColIdx < VM.Columns.Count)
				VM.Columns[buttonColIdx < 0 ? 0 : buttonColIdx].RefreshText();
			VM.RefreshPositions();
			VM.RefreshWidths();

		}
		/// <summary>
		/// Copies this control's current cursor to every header. All canvas children are taken to
		/// be RALDARENGridColumnHeader.
		/// </summary>
		public void CursorChanged()
		{
			for (int i = 0; i < xmCanvas.Children.Count; ++i)
			{
				RALDARENGridColumnHeader header = xmCanvas.Children[i] as RALDARENGridColumnHeader;
				header.Cursor = this.Cursor;
			}
		}
		/// <summary>
		/// vmIdx is the header's position on the canvas. An index at or past VM.Columns.Count gets
		/// a new column model from the parent, which is then passed to ColumnAdded.
		/// IsInCellSelection is bound to that model, so the header follows the model's change
		/// notifications.
		/// </summary>
		private void SetButtonBinding(RALDARENGridColumnHeader b, int vmIdx)
		{
			if (VM == null) return;
			if (VM.Columns.Count<=vmIdx)
			{
				b.VM = VM.Parent.CreateColumnHeaderViewModel();
				VM.ColumnAdded(b.VM);
			}
			else
				b.VM = VM.Columns[vmIdx];
			b.DataContext = b.VM;
			System.Windows.Data.Binding bind = new Binding();
			bind.Source = b.VM;
			bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			bind.Path = new PropertyPath("IsInCellSelection");
			b.SetBinding(RALDARENGridColumnHeader.IsInCellSelectionProperty, bind);
		}
		private void UpdateButtonBindings()
		{
			int vmIdx = 0;
			foreach (RALDARENGridColumnHeader header in xmCanvas.Children)
			{
				SetButtonBinding(header, vmIdx);
				++vmIdx;
			}
		}
		public void SetColumnHeaderCursor(GridCursorType type)
		{
			foreach (RALDARENGridColumnHeader header in xmCanvas.Children)
				header.CursorType = type;
		}
	}
}
