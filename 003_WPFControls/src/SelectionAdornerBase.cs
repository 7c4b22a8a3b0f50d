/*
 * Draws handles on the cell selection and lets the user drag them to resize it. The base adorner
 * hooks the grid's preview mouse events. A left press on its drawn handles flags the view model,
 * records the start point in cells-panel coordinates, anchors the selection on the side away from
 * the press and captures the mouse. Moves past a 5-pixel tolerance are forwarded, with
 * auto-scroll, to the cells panel's drag-select target, and release ends the drag. Derived classes
 * draw the handles and use the three virtual hooks to adjust and report the drag.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace WPFControls
{
    public class SelectionAdornerBase : Adorner
    {
        protected const double kBeginDragTolerance = 5d; // pixels before you count it as a drag
        protected const double kBeginDragToleranceSqr = 5d * 5d; // square of that

        /// <summary>
        /// mDragging marks that this adorner started the drag. CornerDragging lives on the shared
        /// view model, so moves and release are handled here only when both are set.
        /// </summary>
        private bool mDragging;
        private Point mDragStart;
        protected RALDARENGrid mGrid;
        private IADIGridSelectionViewModel mSelection;

        protected SelectionAdornerBase(RALDARENGrid grid, IADIGridSelectionViewModel selection, UIElement adornedElement)
            : base(adornedElement)
        {
            mGrid = grid;
            mSelection = selection;

            mGrid.PreviewMouseLeftButtonDown += mGrid_PreviewMouseLeftButtonDown;
            mGrid.PreviewMouseMove += mGrid_PreviewMouseMove;
            mGrid.PreviewMouseLeftButtonUp += mGrid_PreviewMouseLeftButtonUp;
            IsClipEnabled = true;
        }

        ~SelectionAdornerBase()
        {
            mGrid.PreviewMouseLeftButtonDown -= mGrid_PreviewMouseLeftButtonDown;
            mGrid.PreviewMouseMove -= mGrid_PreviewMouseMove;
            mGrid.PreviewMouseLeftButtonUp -= mGrid_PreviewMouseLeftButtonUp;
        }

        /// <summary>
        /// The grid's handlers keep the adorner alive, so it lets go of the grid's events when it
        /// is taken out of its adorner layer.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            if (VisualParent == null)
            {
                mGrid.PreviewMouseLeftButtonDown -= mGrid_PreviewMouseLeftButtonDown;
                mGrid.PreviewMouseMove -= mGrid_PreviewMouseMove;
                mGrid.PreviewMouseLeftButtonUp -= mGrid_PreviewMouseLeftButtonUp;
            }
        }

        /// <summary>
        /// Called after the mouse has been clicked to begin drag-selecting,
        /// derived classes can do additional setup.
        /// </summary>
        protected virtual void OnBeginDragSelect(ref Point origin)
        {
        }

        /// <summary>
        /// Called during the drag as the user attempts to resize the selection
        /// derived classes can adjust the new destination position or origin.
        /// </summary>
        protected virtual void OnAttemptDragSelectTo(ref Point newPos, ref Point newOrigin)
        {
        }

        /// <summary>
        /// Called when the mouse is released to finish drag-selecting. 
        /// </summary>
        protected virtual void OnEndDragSelect()
        {
        }

        protected void mGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // InputHitTest is non-null when the press lands on this adorner's drawn handles; other
            // clicks fall through to the grid's usual handling.
            if (InputHitTest(e.GetPosition(this)) != null)
            {
                mGrid.VM.CornerDragging = true;
                mDragging = true;
                mGrid.VM.CurrentMouseAction = MouseActionType.kMouseActionDragResizeSel;
                // The start point is taken relative to the cells panel, the same space used for
                // later moves and the pixel maps.
                var clickPos = e.GetPosition(mGrid.xmCellsPanel);
                mDragStart = clickPos;
                SetDragBeginCell(clickPos);
                // Capture keeps mouse events arriving while the pointer leaves the panel. Handled
                // stops later handlers on the route from processing the press.
                mGrid.xmCellsPanel.CaptureMouse();
                e.Handled = true;
            }
        }

        protected void mGrid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (InputHitTest(e.GetPosition(this)) != null)
                mGrid.VM.MouseOverElem = MouseOverElemType.kMouseOverSelectionAdorner;

            if (!mGrid.VM.CornerDragging || !mDragging)
                return;

            var mousePos = e.GetPosition(mGrid.xmCellsPanel);
            // Squared lengths are compared with 25, so movement within 5 pixels of the press is
            // not yet a drag.
            if ((mousePos - mDragStart).LengthSquared < kBeginDragToleranceSqr)
                return;

            // The origin is copied so a derived class can shift it for this move without changing
            // the recorded drag start.
            var unchangedOrigin = mDragStart;
            OnAttemptDragSelectTo(ref mousePos, ref unchangedOrigin);
            mGrid.VM.CellsPanelDragSelectTarget.OnDragSelect(mousePos, unchangedOrigin);

            // Scrolls by how far the pointer is past an edge of the visible area. With Right at
            // 400 and the pointer at 430, it scrolls by +30, and by a negative amount past the
            // left or top. A zero-sized area skips scrolling.
            var visibleRect = mGrid.VM.CellsPanelDragSelectTarget.ScrollAreaRect;
            if (visibleRect.Width > 0)
            {
                if (mousePos.X > visibleRect.Right)
                    DragSelectBehaviour.DeltaScrollX(mGrid.VM.CellsPanelDragSelectTarget, mousePos.X - visibleRect.Right);
                else if (mousePos.X < visibleRect.Left)
                    DragSelectBehaviour.DeltaScrollX(mGrid.VM.CellsPanelDragSelectTarget, mousePos.X - visibleRect.Left);
            }

            if (visibleRect.Height > 0)
            {
                if (mousePos.Y > visibleRect.Bottom)
                    DragSelectBehaviour.DeltaScrollY(mGrid.VM.CellsPanelDragSelectTarget,
                        mousePos.Y - visibleRect.Bottom);
                else if (mousePos.Y < visibleRect.Top)
                    DragSelectBehaviour.DeltaScrollY(mGrid.VM.CellsPanelDragSelectTarget, mousePos.Y - visibleRect.Top);
            }
        }

        protected void mGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mGrid.VM.CornerDragging && mDragging)
            {
                mGrid.VM.CornerDragging = false;
                mDragging = false;
                mGrid.VM.CurrentMouseAction = MouseActionType.kMouseActionNone;

                // The hook runs after the drag flags are cleared and capture is released.
                if (mGrid.xmCellsPanel.IsMouseCaptured) mGrid.xmCellsPanel.ReleaseMouseCapture();
                OnEndDragSelect();
            }
        }

        protected IADIGridSelectionViewModel Selection
        {
            get { return mSelection; }
        }

        private void SetDragBeginCell(Point pos)
        {
            int row, col;
            ChooseRowCol(pos, out row, out col);

            mGrid.VM.ActiveSelection.SetDragBeginCell(row, col);

            OnBeginDragSelect(ref pos);
        }

        protected void ChooseRowCol(Point pos, out int row, out int col)
        {
            // Measures the press from the adorned element's top-left in screen space. More than 5
            // pixels right of that edge anchors on the start column, otherwise on the end column,
            // and rows work the same way. With columns 2 to 5 and a press on the right-hand
            // handle, column 2 becomes the begin cell.
            Vector fromOrigin = mGrid.xmCellsPanel.PointToScreen(pos) - AdornedElement.PointToScreen(new Point(0, 0));
            if (fromOrigin.X > kBeginDragTolerance)
                col = mGrid.VM.ActiveSelection.StartColumn;
            else
                col = mGrid.VM.ActiveSelection.EndColumn;
            if (fromOrigin.Y > kBeginDragTolerance)
                row = mGrid.VM.ActiveSelection.StartRow;
            else
                row = mGrid.VM.ActiveSelection.EndRow;
        }

        protected void PointToRowCol(Point pos, out int row, out int col)
        {
            // Adds the fixed counts back to get grid indices. With one fixed row and PixToCell
            // giving 3, row is 4.
            row = mGrid.VM.RowPixMap.PixToCell(pos.Y) + mGrid.VM.FixedRowCount;
            col = mGrid.VM.ColPixMap.PixToCell(pos.X) + mGrid.VM.FixedColumnCount;
        }

        protected Point DragStart
        {
            get { return mDragStart; }
        }
    }

    public class SelectionManipulatorAdorner : SelectionAdornerBase
    {
        public SelectionManipulatorAdorner(RALDARENGrid grid, IADIGridSelectionViewModel selection, UIElement adornedElement)
            : base(grid, selection, adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!Selection.IsActive)
                return;

            Rect adornedElementRect = new Rect(AdornedElement.DesiredSize);

            var BlackFill = new SolidColorBrush(Colors.Black);
            Pen pen = null;

            // Draws four 6x6 black squares with no outline over the corners, shifted one pixel
            // inward horizontally and one pixel down at the top. The top-left square spans -2 to
            // 4.
            drawingContext.DrawRectangle(BlackFill, pen,
                new Rect(adornedElementRect.Left - 3 + 1, adornedElementRect.Top - 3 + 1, 6, 6));
            drawingContext.DrawRectangle(BlackFill, pen,
                new Rect(adornedElementRect.Right - 3 - 1, adornedElementRect.Top - 3 + 1, 6, 6));
            drawingContext.DrawRectangle(BlackFill, pen,
                new Rect(adornedElementRect.Left - 3 + 1, adornedElementRect.Bottom - 3, 6, 6));
            drawingContext.DrawRectangle(BlackFill, pen,
                new Rect(adornedElementRect.Right - 3 - 1, adornedElementRect.Bottom - 3, 6, 6));
        }
    }

    public class SelectionResizeBottomLeftCornerAdorner : SelectionAdornerBase
    {
        private int mCol0;
        private int mCol1;
        private int mRow0;
        private int mRow1;

        public SelectionResizeBottomLeftCornerAdorner(RALDARENGrid grid, IADIGridSelectionViewModel selection,
            UIElement adornedElement)
            : base(grid, selection, adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // No handle is drawn for an inactive selection or when RowSelect is on.
            if (!Selection.IsActive || Selection.Parent.RowSelect)
                return;

            Rect adornedElementRect = new Rect(AdornedElement.DesiredSize);

            // Draws a 6x6 white square at the right-bottom corner with a 4x4 black square inset by
            // one pixel, leaving a white border.
            drawingContext.DrawRectangle(Brushes.White, null,
                new Rect(adornedElementRect.Right - 2 - 2, adornedElementRect.Bottom - 2 - 2, 6, 6));
            drawingContext.DrawRectangle(Brushes.Black, null,
                new Rect(adornedElementRect.Right - 2 - 1, adornedElementRect.Bottom - 2 - 1, 4, 4));
        }

        protected override void OnBeginDragSelect(ref Point origin)
        {
            // Snapshot of the bounds at press time. The clamping below and the final report use
            // these rather than the live selection.
            mCol0 = Selection.StartColumn;
            mCol1 = Selection.EndColumn;
            mRow0 = Selection.StartRow;
            mRow1 = Selection.EndRow;
        }

        protected override void OnAttemptDragSelectTo(ref Point newPos, ref Point newOrigin)
        {
            // dont let the mouse perform silly selections
            var selection = mGrid.VM.ActiveSelection;

            int row, col;
            PointToRowCol(newPos, out row, out col);

            // A pointer column strictly inside the original columns pins the target X to the left
            // edge of the original end column. At or before the start column, the origin moves 5
            // pixels left of that edge instead, and past the end column nothing changes. With
            // columns 2 to 5 and the pointer on 3, X is pinned to column 5's edge.
            if (col > mCol0 && col < mCol1)
            {
                newPos.X = mGrid.VM.ColPixMap.CellTopLeftToPix(mCol1 - mGrid.VM.FixedColumnCount);
                selection.SelectColumns(mCol0, mCol0);
            }
            else if (col <= mCol0)
            {
                newOrigin.X = mGrid.VM.ColPixMap.CellTopLeftToPix(mCol1 - mGrid.VM.FixedColumnCount) - kBeginDragTolerance;
                selection.SelectColumns(mCol1, mCol1);
            }

            if (row > mRow0 && row < mRow1)
            {
                // Each branch subtracts the fixed count before looking up the pixel position, since
                // the pixel maps count from the first data cell.
                newPos.Y = mGrid.VM.RowPixMap.CellTopLeftToPix(mRow1 - mGrid.VM.FixedRowCount);
                selection.SelectRows(mRow0, mRow0);
            }
            else if (row <= mRow0)
            {
                newOrigin.Y = mGrid.VM.RowPixMap.CellTopLeftToPix(mRow1 - mGrid.VM.FixedRowCount) - kBeginDragTolerance;
                selection.SelectRows(mRow1, mRow1);
            }
        }

        protected override void OnEndDragSelect()
        {
            base.OnEndDragSelect();
            // Reports the bounds from before the drag in start row, end row, start column, end
            // column order.
            mGrid.VM.OnEndResizeSelection(mRow0, mRow1, mCol0, mCol1);
        }
    }
}
