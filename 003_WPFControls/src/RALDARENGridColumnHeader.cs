/*
 * Provides a column header button for a custom grid that turns mouse input into grid
 * notifications. The template's left and right Thumb grippers resize columns: each drag step goes
 * to ParentGrid.OnColumnResize, and drag completion goes to OnFinishedColumnResize. The column
 * index is kept in mResizeHeader between those two events. Left-button press, move and release
 * form one gesture, with state shared through mSelecting, mDragging and mDragStartFired. Releasing
 * over the header reports a click, while leaving the header with the mouse captured reports
 * drag-off start, progress and end in screen coordinates. VM and ParentGrid must be assigned
 * before the header receives input.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace WPFControls
{
    //simplified from System.Windows.Controls.DataGridColumnHeader
    [TemplatePart(Name = LeftHeaderGripperTemplateName, Type = typeof(Thumb))]
    [TemplatePart(Name = RightHeaderGripperTemplateName, Type = typeof(Thumb))]
    public class RALDARENGridColumnHeader : ButtonBase
    {
        /// <summary>
        /// A ControlTemplate for this header must name its Thumbs with these strings to get resize
        /// grippers; a missing or non-Thumb part leaves that gripper null, and that side simply
        /// cannot resize.
        /// </summary>
        private const string LeftHeaderGripperTemplateName = "PART_LeftHeaderGripper";
        private const string RightHeaderGripperTemplateName = "PART_RightHeaderGripper";
        
        /// <summary>
        /// Supplies ColumnIndex and the Parent cursors; the resize and mouse handlers read it with
        /// no null check.
        /// </summary>
        private IADIGridColumnHeaderViewModel mVM = null;
        /// <summary>
        /// Holds -1 while no resize is in progress; each DragDelta stores the column being resized
        /// here so that DragCompleted can report the same column.
        /// </summary>
        private int mResizeHeader = -1;
        private IADIGridView mParentGrid = null;
        private Thumb _leftGripper;
        private Thumb _rightGripper;
        private bool _suppressClickEvent;
        /// <summary>
        /// Set on a press that lands on the header and cleared on every left release, so a click is
        /// reported only when both press and release happen over the header.
        /// </summary>
        private bool mSelecting = false;
        /// <summary>
        /// True only while the press captured the mouse; drag-off notifications in OnMouseMove are
        /// sent only while it is set.
        /// </summary>
        private bool mDragging = false;
        /// <summary>
        /// Separates the first out-of-bounds move of a captured drag, which reports drag-off start,
        /// from every later move, which reports dragging.
        /// </summary>
        private bool mDragStartFired = false;

        static RALDARENGridColumnHeader()
        {
            // Makes the theme style keyed by this type, and so its template with the gripper
            // parts, the default look.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RALDARENGridColumnHeader), new FrameworkPropertyMetadata(typeof(RALDARENGridColumnHeader)));
        }

        public RALDARENGridColumnHeader()
        {
            
            // Keeps a press on the header from taking keyboard focus away from the grid's content.
            this.Focusable = false;
            mDragging = false;
            mDragStartFired = false;
        }

        public IADIGridColumnHeaderViewModel VM
        {
            get
            {
                return mVM;
            }
            set
            {
                mVM = value;
            }
        }


        #region Dependency Properties

        public static readonly DependencyProperty IsInCellSelectionProperty = DependencyProperty.Register("IsInCellSelection", typeof(bool), typeof(RALDARENGridColumnHeader), new UIPropertyMetadata(false, new PropertyChangedCallback(VisualPropertyChangedCallback)));
        /// <summary>
        /// No longer does anything - you should let the entire column select
        /// </summary>
        public bool IsInCellSelection
        {
            get { return (bool)GetValue(IsInCellSelectionProperty); }
            set { SetValue(IsInCellSelectionProperty, value); }
        }

        /// <summary>
        /// Used only by IsInCellSelectionProperty; a change to that property just forces the header
        /// to redraw.
        /// </summary>
        private static void VisualPropertyChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            (o as RALDARENGridColumnHeader).InvalidateVisual();
        }


        public static readonly DependencyProperty SeparatorBrushProperty = DependencyProperty.Register("SeparatorBrush", typeof(System.Windows.Media.Brush), typeof(RALDARENGridColumnHeader), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Specifies the bursh to use to draw the line seperating columns
        /// </summary>
        public System.Windows.Media.Brush SeparatorBrush
        {
            get
            {
                return (System.Windows.Media.Brush)GetValue(SeparatorBrushProperty);
            }
            set
            {
                SetValue(SeparatorBrushProperty, value);
            }
        }

        public static readonly DependencyProperty SeparatorVisibilityProperty = DependencyProperty.Register("SeparatorVisibility", typeof(System.Windows.Visibility), typeof(RALDARENGridColumnHeader), new FrameworkPropertyMetadata(System.Windows.Visibility.Visible));

        /// <summary>
        /// Specifies the visibility of the line seperating columns. 
        ///  Default is Visible
        /// </summary>
        public System.Windows.Visibility SeparatorVisibility
        {
            get
            {
                return (Visibility)GetValue(SeparatorVisibilityProperty);
            }
            set
            {
                SetValue(SeparatorVisibilityProperty, value);
            }
        }

       
        /// <summary>
        /// Typed as object, so any value can be assigned; the default is null.
        /// </summary>
        public static readonly DependencyProperty ContextMenuItemsProperty = DependencyProperty.Register("ContextMenuItems", typeof(Object), typeof(RALDARENGridColumnHeader), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Obtains/sets the list of menu items to display in the column header context menu
        /// </summary>
        public object ContextMenuItems
        {
            get { return GetValue(ContextMenuItemsProperty); }
            set { SetValue(ContextMenuItemsProperty, value); }
        }

        /// <summary>
        /// AffectsRender makes a change to this value trigger a re-render; OnMouseMove reads it to
        /// decide whether to swap in VM.Parent.DragCursor once a captured drag leaves the header.
        /// </summary>
        public static readonly DependencyProperty UseDragCursorProperty = DependencyProperty.Register("UseDragCursor", typeof(bool), typeof(RALDARENGridColumnHeader), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        ///Whether to show the drag cursor when dragging off the header  
        /// </summary>
        public bool UseDragCursor
        {
            get
            {
                return (bool)GetValue(UseDragCursorProperty);
            }
            set
            {
                SetValue(UseDragCursorProperty, value);
            }
        }

        /// <summary>
        /// Defaults to the down-arrow type; OnMouseMove maps the hand type to VM.Parent.HandCursor,
        /// and maps both down-arrow and none to VM.Parent.SelectCursor.
        /// </summary>
        public static readonly DependencyProperty CursorTypeProperty = DependencyProperty.Register("CursorType", typeof(GridCursorType), typeof(RALDARENGridColumnHeader), new FrameworkPropertyMetadata(GridCursorType.kCursorHeaderDownArrow, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        ///The type of cursor to show when hovering over the clickable area of the header
        /// </summary>
        public GridCursorType CursorType
        {
            get
            {
                return (GridCursorType)GetValue(CursorTypeProperty);
            }
            set
            {
                SetValue(CursorTypeProperty, value);
            }
        }
        #endregion

        #region Column Header Gripper stuff

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // WPF calls this each time a template is applied, so the grippers are re-fetched from
            // whichever template is current.
            HookupGripperEvents();
        }

        private void HookupGripperEvents()
        {
            // Unhooking first detaches the handlers from the previous template's thumbs and keeps
            // a reapplied template from subscribing the same handlers twice.
            UnhookGripperEvents();

            _leftGripper = GetTemplateChild(LeftHeaderGripperTemplateName) as Thumb;
            _rightGripper = GetTemplateChild(RightHeaderGripperTemplateName) as Thumb;

            if (_leftGripper != null)
            {
                _leftGripper.DragStarted += OnColumnHeaderGripperDragStarted;
                _leftGripper.DragDelta += OnColumnHeaderResize;
                _leftGripper.DragCompleted += OnColumnHeaderGripperDragCompleted;
                _leftGripper.MouseDoubleClick += OnGripperDoubleClicked;
                SetLeftGripperVisibility();
            }
            if (_rightGripper != null)
            {
                _rightGripper.DragStarted += OnColumnHeaderGripperDragStarted;
                _rightGripper.DragDelta += OnColumnHeaderResize;
                _rightGripper.DragCompleted += OnColumnHeaderGripperDragCompleted;
                _rightGripper.MouseDoubleClick += OnGripperDoubleClicked;
                SetRightGripperVisibility();
            }
        }

        private void UnhookGripperEvents()
        {
            if (_leftGripper != null)
            {
                _leftGripper.DragStarted -= OnColumnHeaderGripperDragStarted;
                _leftGripper.DragDelta -= OnColumnHeaderResize;
                _leftGripper.DragCompleted -= OnColumnHeaderGripperDragCompleted;
                _leftGripper.MouseDoubleClick -= OnGripperDoubleClicked;
                _leftGripper = null;
            }
            if (_rightGripper != null)
            {
                _rightGripper.DragStarted -= OnColumnHeaderGripperDragStarted;
                _rightGripper.DragDelta -= OnColumnHeaderResize;
                _rightGripper.DragCompleted -= OnColumnHeaderGripperDragCompleted;
                _rightGripper.MouseDoubleClick -= OnGripperDoubleClicked;
                _rightGripper = null;
            }
        }

        /// <summary>
        /// The right gripper resizes this column and the left gripper resizes the one before it.
        /// For example, with ColumnIndex 3 the right gripper gives 3 and the left gives 2. With
        /// ColumnIndex 0 the left gripper gives -1, which every caller treats as no column. Any
        /// sender other than the right gripper counts as left.
        /// </summary>
        private int HeaderToResize(object gripper)
        {
            return (gripper == _rightGripper) ? VM.ColumnIndex : VM.ColumnIndex - 1;
        }

        private void OnColumnHeaderGripperDragStarted(object sender, DragStartedEventArgs e)
        {
            // DragStarted is marked handled only when a real column is resizable; the first
            // column's left gripper leaves it unhandled.
            int rh = HeaderToResize(sender);
            if (rh >= 0)
                e.Handled = true;
        }

        private void OnColumnHeaderResize(object sender, DragDeltaEventArgs e)//essentially OnTargetResized
        {
            // Stored in the field rather than a local so that OnColumnHeaderGripperDragCompleted
            // can report which column finished.
            mResizeHeader = HeaderToResize(sender);
            if (mResizeHeader >= 0)
            {
                // The left gripper's DragDelta handler is removed only while the grid recomputes
                // widths and is added back straight after. Any DragDelta the left gripper raises
                // during the recompute is therefore not handled here. The handler is removed from
                // the left gripper even when the right gripper is the sender. A template without a
                // left gripper has none to remove.
                if (_leftGripper != null)
                    _leftGripper.DragDelta -= OnColumnHeaderResize; ;
                // The thumb's horizontal change is passed through unchanged; the grid decides how
                // widths respond to it.
                RecomputeColumnWidthsOnColumnResize(mResizeHeader, e.HorizontalChange);


                if (_leftGripper != null)
                    _leftGripper.DragDelta += OnColumnHeaderResize; 
                e.Handled = true;
            }
        }

        private void RecomputeColumnWidthsOnColumnResize(int column, double horizontalChange)//essentially OnTargetResized
        {
            if (column < 0)
                return;

            // ParentGrid is called with no null check, so it must be set before any gripper drag.
            ParentGrid.OnColumnResize(column, horizontalChange);
        }

        private void OnColumnHeaderGripperDragCompleted(object sender, DragCompletedEventArgs e)
        {

            // The drag-completed handler reports the column the last resize step stored, then
            // forgets it, so a drag completed before any delta arrives reports nothing.
            if (mResizeHeader >= 0)
                ParentGrid.OnFinishedColumnResize(mResizeHeader);
            mResizeHeader = -1;
        }

        private void OnGripperDoubleClicked(object sender, MouseButtonEventArgs e)
        {
        }

        private static void OnNotifyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RALDARENGridColumnHeader)d).NotifyPropertyChanged(d, e);
        }

        internal void NotifyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {}

        private void OnCanUserResizeColumnsChanged()
        {
            SetLeftGripperVisibility();
            SetRightGripperVisibility();
        }

        private void OnCanUserResizeChanged()
        {
        }

        private void SetLeftGripperVisibility()
        {
        }

        private void SetLeftGripperVisibility(bool canPreviousColumnResize)
        {
        }

        private void SetRightGripperVisibility()
        {
        }
        #endregion

        #region Actions

        /// <summary>
        /// Overriding ButtonBase.OnClick without calling the base means the Click event is never
        /// raised and no Command runs; clicks reach the grid only through OnColumnHeaderClicked in
        /// OnMouseLeftButtonUp.
        /// </summary>
        protected override void OnClick()
        {
            //nothing necessary here - we're not doing any click actions on header clicks
        }

       
        /// <summary>
        /// Receives every notification this header sends: column resize, click, right-button
        /// release and drag-off. The mouse handlers check it for null; the resize path does not.
        /// </summary>
        public IADIGridView ParentGrid
        {
            get
            {
                return mParentGrid;
            }
            set
            {
                mParentGrid = value;
            }
        }
        internal bool SuppressClickEvent
        {
            get
            {
                return _suppressClickEvent;
            }
            set
            {
                _suppressClickEvent = value;
            }
        }

        private Panel ParentPanel
        {
            get
            {
                return VisualParent as Panel;
            }
        }

        #endregion

        
        //These three overrides implement drag and selection for the header
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
           
            // In every click mode except Hover, the base ButtonBase call already captures the
            // mouse on press. The Hover check below takes capture in the one mode where the base
            // does not.
            base.OnMouseLeftButtonDown(e);
            // InputHitTest returns null when the point is not over any hit-testable part of the
            // header, so null means the pointer is outside.
            IInputElement alive = InputHitTest(e.GetPosition(this));
            bool inBounds = !(alive == null);

            if (inBounds)
                mSelecting = true;
            
            if (ClickMode == ClickMode.Hover && e.ButtonState == MouseButtonState.Pressed)
                this.CaptureMouse();
            // Capture means a drag-off may follow, so the start flag is reset here; a press that
            // did not capture leaves mDragging false and never produces drag-off notifications.
            if (this.IsMouseCaptured)
            {
                mDragging = true;
                mDragStartFired = false;
            }
         
            // Marked handled so the press does not bubble on to the grid's own handlers.
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            IInputElement alive = InputHitTest(e.GetPosition(this));
            bool inBounds = !(alive == null);
            if (inBounds)
            {
                // The cursor is reassigned only when the matching VM.Parent cursor exists and
                // differs from the current one, which avoids resetting Cursor on every move.
                if (CursorType == GridCursorType.kCursorHeaderHand && VM.Parent.HandCursor != null && !VM.Parent.HandCursor.Equals(Cursor))
                    this.Cursor = VM.Parent.HandCursor;
                else if (CursorType == GridCursorType.kCursorHeaderDownArrow && VM.Parent.SelectCursor != null && this.Cursor != VM.Parent.SelectCursor)
                    this.Cursor = VM.Parent.SelectCursor;
                else if (CursorType == GridCursorType.kCursorNone && VM.Parent.SelectCursor != null && this.Cursor != VM.Parent.SelectCursor)
                    this.Cursor = VM.Parent.SelectCursor;
            }
            // Drag-off starts only when the pointer leaves the header while capture is held;
            // capture keeps moves arriving here after the pointer is outside.
            if (this.IsMouseCaptured && !inBounds)
            {
                if (UseDragCursor)
                {
                    if (VM.Parent.DragCursor != null && this.Cursor != VM.Parent.DragCursor)
                        this.Cursor = VM.Parent.DragCursor;
                }
                if (mDragging && ParentGrid != null)
                {
                    if (!mDragStartFired)
                    {
                        // The header-relative position is converted to screen pixels and truncated
                        // to int before reporting; for example, 120.7 becomes 120.
                        Point p = e.GetPosition(this);
                        p = this.PointToScreen(p);
                        ParentGrid.OnColumnHeaderDragOffStarted(VM.ColumnIndex, (int)p.X, (int)p.Y);
                        this.CaptureMouse(); //there was an issue with1 the capture not working first time through. Perhaps capture only works on ReleaseMouse?
                        mDragStartFired = true;
                    }
                    else
                    {
                        Point p = e.GetPosition(this);
                        p = this.PointToScreen(p);
                        ParentGrid.OnColumnHeaderDragOffDragging(VM.ColumnIndex, (int)p.X, (int)p.Y);
                    }
                }
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // In Hover mode this class took the capture itself, so it releases it here; in the
            // other modes the base call already released it.
            if (ClickMode == ClickMode.Hover && this.IsMouseCaptured)
            {
                this.ReleaseMouseCapture();
            }
            IInputElement alive = InputHitTest(e.GetPosition(this));
            bool inBounds = !(alive == null);
            // A release over the header is reported as a click if the press also began there. A
            // release outside reports drag-off ended, whether or not a drag-off start was ever
            // sent.
            if (inBounds)
            {
                if (mSelecting && ParentGrid != null)
                    ParentGrid.OnColumnHeaderClicked(VM.ColumnIndex);
            }

            else
            {
                Point p = e.GetPosition(this);
                p = this.PointToScreen(p);
                if (ParentGrid != null)
                    ParentGrid.OnColumnHeaderDragOffEnded(VM.ColumnIndex, (int)p.X, (int)p.Y);
            }

            // All gesture state is cleared on every left release, so the next press starts a fresh
            // gesture.
            mSelecting = false;
            mDragging = false;
            mDragStartFired = false;
            e.Handled = true;
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            IInputElement alive = InputHitTest(e.GetPosition(this));
            bool inBounds = !(alive == null);
            // A right-button release is reported only over the header and leaves the left-button
            // gesture state untouched.
            if (inBounds)
            {
                if (ParentGrid != null)
                    ParentGrid.OnColumnHeaderRightMouseButtonUp(VM.ColumnIndex);
            }
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            // Marks lost capture as handled so it does not bubble further; the gesture flags are
            // left as they are until the next left release.
            e.Handled = true;
        }
    }
}
