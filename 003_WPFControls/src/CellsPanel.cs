using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WPFControls
{
    /// <summary>
    /// The grid's cells: the scrolling panel (in the grid's scroller) shows the rows after the
    /// fixed ones; the Fixed panel above it shows the fixed rows and follows the horizontal
    /// scroll. xmCells draws the text of each visible cell, its value or, with ShowFormulae, its
    /// formula, and the grid lines.
    /// </summary>
    public class CellsPanel : UserControl
    {
        public static readonly DependencyProperty FixedProperty =
            DependencyProperty.Register("Fixed", typeof(bool), typeof(CellsPanel),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public CellsPanel()
        {
            xmCells = new CellsElement(this);
            Content = xmCells;
            Background = Brushes.White;
            ClipToBounds = true;
            DataContextChanged += CellsPanel_DataContextChanged;
        }

        public CellsElement xmCells;

        public bool Fixed
        {
            get { return (bool)GetValue(FixedProperty); }
            set { SetValue(FixedProperty, value); }
        }

        public ScrollViewer DataScroller { get; set; }

        public RALDARENGrid Grid { get; set; }

        public void OnDataScrolled()
        {
            xmCells.InvalidateVisual();
        }

        /// <summary>
        /// The panel's size follows the grid view model (the inherited DataContext): it is
        /// measured again on each of the view model's changes, and for another sheet's.
        /// </summary>
        private void CellsPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is INotifyPropertyChanged)
                ((INotifyPropertyChanged)e.OldValue).PropertyChanged -= ViewModel_PropertyChanged;
            if (e.NewValue is INotifyPropertyChanged)
                ((INotifyPropertyChanged)e.NewValue).PropertyChanged += ViewModel_PropertyChanged;
            InvalidateMeasure();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateMeasure();
        }

        /// <summary>
        /// The panel draws nothing itself: invalidating it redraws its cells.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            xmCells.InvalidateVisual();
        }

        /// <summary>
        /// The scrolling panel is as large as the scrollable data; the fixed panel as high as the
        /// fixed rows and as wide as it is given.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            base.MeasureOverride(constraint);
            IADIGridViewModel vm = (Grid == null) ? null : Grid.VM;
            RALDARENGridViewModelBase grid = vm as RALDARENGridViewModelBase;
            if (grid == null)
                return new Size(0, 0);
            if (Fixed)
                return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width, grid.FixedRowCount > 0 ? grid.FixedDataHeight : 0);
            return new Size(grid.ScrollableDataWidth, grid.ScrollableDataHeight);
        }

        public class CellsElement : FrameworkElement
        {
            private static readonly Pen kGridLinePen = new Pen(new SolidColorBrush(Color.FromRgb(0xD0, 0xD7, 0xE5)), 1);
            private readonly CellsPanel mPanel;

            public CellsElement(CellsPanel panel)
            {
                mPanel = panel;
            }

            protected override void OnRender(DrawingContext dc)
            {
                IADIGridViewModel vm = (mPanel.Grid == null) ? null : mPanel.Grid.VM;
                if (vm == null || vm.Parent == null)
                    return;

                // The fixed panel shows rows 0 to FixedRowCount - 1, shifted with the horizontal
                // scroll; the scrolling panel shows the visible rows after them, in its own
                // coordinates.
                int firstRow, lastRow, rowBase;
                double xShift;
                if (mPanel.Fixed)
                {
                    rowBase = 0;
                    firstRow = 0;
                    lastRow = vm.FixedRowCount - 1;
                    xShift = -vm.ScrollHorizontalOffset;
                }
                else
                {
                    rowBase = vm.FixedRowCount;
                    double top = (mPanel.DataScroller == null) ? 0 : mPanel.DataScroller.VerticalOffset;
                    double height = (mPanel.DataScroller == null) ? ActualHeight : mPanel.DataScroller.ViewportHeight;
                    firstRow = vm.RowPixMap.PixToCell(top);
                    lastRow = Math.Min(vm.RowPixMap.PixToCell(top + height), vm.NumberOfRows - rowBase - 1);
                    xShift = 0;
                }
                double left = mPanel.Fixed ? vm.ScrollHorizontalOffset : ((mPanel.DataScroller == null) ? 0 : mPanel.DataScroller.HorizontalOffset);
                double width = mPanel.Fixed ? ActualWidth : ((mPanel.DataScroller == null) ? ActualWidth : mPanel.DataScroller.ViewportWidth);
                int firstCol = vm.ColPixMap.PixToCell(left);
                int lastCol = Math.Min(vm.ColPixMap.PixToCell(left + width), vm.NumberOfColumns - 1);

                Typeface typeface = new Typeface("Segoe UI");
                bool showFormulae = vm.Parent.ShowFormulae;
                for (int r = firstRow; r <= lastRow; ++r)
                {
                    double y = vm.RowPixMap.CellTopLeftToPix(r);
                    double h = vm.RowPixMap.GetCellExtent(r);
                    for (int c = firstCol; c <= lastCol; ++c)
                    {
                        double x = vm.ColPixMap.CellTopLeftToPix(c) + xShift;
                        double w = vm.ColPixMap.GetCellExtent(c);
                        dc.DrawRectangle(null, kGridLinePen, new Rect(x, y, w, h));

                        int row = rowBase + r;
                        if (vm.Editing && vm.IsEditCell(row, c))
                            continue;
                        string text = null;
                        if (showFormulae)
                            text = vm.GetCellFormula(row, c);
                        if (String.IsNullOrEmpty(text))
                            text = vm.GetCellValue(row, c, true);
                        if (String.IsNullOrEmpty(text))
                            continue;

                        FormattedText formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, 11, Brushes.Black);
                        formatted.MaxTextWidth = Math.Max(1, w - 4);
                        formatted.MaxLineCount = 1;
                        formatted.Trimming = TextTrimming.CharacterEllipsis;
                        dc.PushClip(new RectangleGeometry(new Rect(x, y, w, h)));
                        dc.DrawText(formatted, new Point(x + 2, y + Math.Max(0, (h - formatted.Height) / 2)));
                        dc.Pop();
                    }
                }
            }
        }
    }
}
