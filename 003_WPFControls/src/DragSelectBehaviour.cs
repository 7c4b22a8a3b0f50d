/*
 * Attaches drag-selection to any UIElement through an attached property. Setting an
 * IDragSelectionTarget on an element hooks the element's preview left-button-down, move and up
 * events and records the element-to-target pair in a static map. Button-down looks up the target,
 * captures the mouse on the element the target names, and starts either a plain selection or a
 * Shift range selection. Moves pass the pointer to that same target and auto-scroll it when the
 * pointer leaves its scroll area, and button-up releases capture and ends the drag. The current
 * target, start point and dragging flag are static, so they are shared by every hooked element.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace WPFControls
{
    public class DragSelectBehaviour
    {
        /// <summary>
        /// Changing the value from one target to another unhooks and rehooks the handlers, so an
        /// element carries at most one set of them.
        /// </summary>
        public static readonly DependencyProperty DragSelectTargetProperty = 
			DependencyProperty.RegisterAttached("DragSelectTarget", typeof(IDragSelectionTarget),
                typeof(DragSelectBehaviour), new PropertyMetadata(null,new PropertyChangedCallback(OnDragSelectTargetChanged)));

		public static void SetDragSelectTarget(UIElement element, IDragSelectionTarget value)
		{
			element.SetValue(DragSelectTargetProperty, value);
		}
		public static IDragSelectionTarget GetDragSelectTarget(UIElement element)
		{
			return (IDragSelectionTarget)element.GetValue(DragSelectTargetProperty);
		}
		/// <summary>
		/// Assumes depObj is a UIElement. Clearing the value removes the map entry, and replacing
		/// it overwrites the entry.
		/// </summary>
		private static void OnDragSelectTargetChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
		{
			UIElement elem = depObj as UIElement;
			if (args.OldValue != null)
			{
				elem.PreviewMouseLeftButtonDown -= DragSelectTarget_PreviewMouseLeftButtonDown;
				elem.PreviewMouseMove -= DragSelectTarget_PreviewMouseMove;
				elem.PreviewMouseLeftButtonUp -= DragSelectTarget_PreviewMouseLeftButtonUp;
				smTargets.Remove(elem);
			}
			if (args.NewValue != null)
			{
				elem.PreviewMouseLeftButtonDown += DragSelectTarget_PreviewMouseLeftButtonDown;
				elem.PreviewMouseMove += DragSelectTarget_PreviewMouseMove;
				elem.PreviewMouseLeftButtonUp += DragSelectTarget_PreviewMouseLeftButtonUp;
				IDragSelectionTarget target = args.NewValue as IDragSelectionTarget;
				smTargets[elem] = target;
			}
		}
		private static void DragSelectTarget_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The move and up handlers read smCurrentTarget, not the sender, so the target chosen
			// here receives the whole gesture even when events arrive on another hooked element.
			if (smTargets[sender] == null) return;
			smCurrentTarget = smTargets[sender];
			IDragSelectionTarget target = smCurrentTarget;
			if (target == null) return;
			// A refused start still leaves smCurrentTarget set, but the move and up handlers do
			// nothing unless smDragging is true.
			if (!target.CanBeginDragSelect(e.OriginalSource)) return;
			FrameworkElement mouseCaptureElem = target.GetMouseCaptureElem();
			// Capture keeps move and up events arriving while the pointer is outside the element,
			// which auto-scroll needs. The start point is taken in the capture element's
			// coordinates, the same space that later moves use.
			mouseCaptureElem.CaptureMouse();
			smDragStart = e.GetPosition(mouseCaptureElem);
			smDragging = true;
			if (CellRangeSelectKeyDown)
				target.OnBeginRangeDragSelect(smDragStart);
			else
				target.OnBeginDragSelect(smDragStart);
		}

		const double kDeltaScrollFactor = 0.2;
		const double kDeltaScrollOffset = 5;
		private static void DragSelectTarget_PreviewMouseMove(object sender, MouseEventArgs e)
		{

			IDragSelectionTarget target = smCurrentTarget;
			if (target == null || !smDragging) return;
			FrameworkElement mouseCaptureElem = target.GetMouseCaptureElem();
			Point posRelMouseCaptureElem = e.GetPosition(mouseCaptureElem);
			target.OnDragSelect(posRelMouseCaptureElem, smDragStart);

			// A zero width or height turns off scrolling along that axis. The pointer is compared
			// directly with the rect, so both must be in the same coordinates as the target's
			// scroll offsets.
			Rect scrollRect = target.ScrollAreaRect;
			if (scrollRect.Width > 0)
			{
				if (posRelMouseCaptureElem.X > scrollRect.Right)
					DeltaScrollX(smCurrentTarget, posRelMouseCaptureElem.X - scrollRect.Right);
				else if (posRelMouseCaptureElem.X < scrollRect.Left)
					DeltaScrollX(smCurrentTarget, posRelMouseCaptureElem.X - scrollRect.Left);
			}
			if (scrollRect.Height > 0)
			{
				if (posRelMouseCaptureElem.Y > scrollRect.Bottom)
					DeltaScrollY(smCurrentTarget, posRelMouseCaptureElem.Y - scrollRect.Bottom);
				else if (posRelMouseCaptureElem.Y < scrollRect.Top)
					DeltaScrollY(smCurrentTarget, posRelMouseCaptureElem.Y - scrollRect.Top);
			}
		}

		/// <summary>
		/// The step grows with the overshoot and adds a fixed 5 in its direction. For example, 30
		/// past the right edge gives 0.2*30+5 = 11, and 10 before the left edge gives -2-5 = -7.
		/// </summary>
		public static void DeltaScrollX(IDragSelectionTarget target, double delta)
		{
			target.ScrollHorizontalOffset += kDeltaScrollFactor * delta + Math.Sign(delta) * kDeltaScrollOffset;
		}
		public static void DeltaScrollY(IDragSelectionTarget target, double delta)
		{
			target.ScrollVerticalOffset += kDeltaScrollFactor * delta + Math.Sign(delta) * kDeltaScrollOffset;
		}
		private static void DragSelectTarget_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{

			IDragSelectionTarget target = smCurrentTarget;
			if (target == null || !smDragging) return;
			FrameworkElement mouseCaptureElem = target.GetMouseCaptureElem();
			// Capture may already have been lost, so it is released only when held. The dragging
			// flag is cleared before OnEndDragSelect runs.
			if (mouseCaptureElem.IsMouseCaptured) mouseCaptureElem.ReleaseMouseCapture();
			smDragging = false;
			target.OnEndDragSelect();
			smCurrentTarget = null;

		}
		/// <summary>
		/// Either Shift key turns a button-down into a range extension instead of a new selection.
		/// </summary>
		private static bool CellRangeSelectKeyDown
		{
			get
			{
				return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
			}
		}
		static Dictionary<object,IDragSelectionTarget> smTargets = new Dictionary<object,IDragSelectionTarget>();
		static IDragSelectionTarget smCurrentTarget;
		static Point smDragStart;
		static bool smDragging;

    }
}
