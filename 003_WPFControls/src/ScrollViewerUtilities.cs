/*
 * Lets bindings follow and drive a ScrollViewer's horizontal and vertical offset and read its
 * actual width and height, through four attached properties typed object, where null means not
 * tracked. Setting a property from null to a value hooks ScrollChanged or SizeChanged on the
 * scroller and records it in a shared weak registry. Each handler then writes the scroller's
 * current offset or size back into that property. Setting it back to null unhooks the handler, and
 * the registry entry is dropped once all four properties are null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;


namespace WPFControls
{
    public class ScrollViewerUtilities
    {
        /// <summary>
        /// Typed object with a null default so that null can mean untracked; any non-null value
        /// must be a boxed double, because the callback unboxes it with a cast.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.RegisterAttached("HorizontalOffset", typeof(object), typeof(ScrollViewerUtilities),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnHorizontalOffsetChanged)));
        public static object GetHorizontalOffset(DependencyObject d) { return d.GetValue(HorizontalOffsetProperty); }
        public static void SetHorizontalOffset(DependencyObject d, object value) { d.SetValue(HorizontalOffsetProperty, value); }

        /// <summary>
        /// Each callback expects d to be a ScrollViewer, so the same object is both the scroller
        /// and the target stored in the registry.
        /// </summary>
        private static void OnHorizontalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scroller = d as ScrollViewer;
            // Every non-null value scrolls, including values the handler writes back; those equal
            // the current offset. Example: a binding sets 120.0 and the viewer scrolls to 120; the
            // user scrolls to 200, the handler stores 200.0, and this line asks for 200 again.
            if (e.NewValue != null)
                scroller.ScrollToHorizontalOffset((double) e.NewValue);

            // Only a change to null unsubscribes; IsTracked runs after this property is already
            // null, so it only sees the other three.
            if (e.OldValue != null && e.NewValue == null)
            {
                scroller.ScrollChanged -= OnTargetScrollChanged_Horizontal;
                if (!IsTracked(d))
                    smRegistry.Remove(scroller);
            }

            // Only the first non-null value subscribes; changes from one value to another skip
            // this block, so the handler is attached once.
            if (e.NewValue != null && e.OldValue == null)
            {
                scroller.ScrollChanged += OnTargetScrollChanged_Horizontal;
                // GetValue adds an entry only when the scroller has none, so the four properties
                // share one entry rather than failing on a duplicate key.
                smRegistry.GetValue(scroller, key => d);
            }
        }

        private static void OnTargetScrollChanged_Horizontal(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scroller = sender as ScrollViewer;
            DependencyObject target;
            // Runs on every ScrollChanged, including viewport or extent changes, and copies the
            // current offset into the property only for a scroller the registry holds.
            if (scroller != null && smRegistry.TryGetValue(scroller, out target))
                target.SetValue(HorizontalOffsetProperty, e.HorizontalOffset);
        }

        /// <summary>
        /// Same scheme as HorizontalOffset, for the vertical axis.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.RegisterAttached("VerticalOffset", typeof(object), typeof(ScrollViewerUtilities),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnVerticalOffsetChanged)));
        public static object GetVerticalOffset(DependencyObject d) { return d.GetValue(VerticalOffsetProperty); }
        public static void SetVerticalOffset(DependencyObject d, object value) { d.SetValue(VerticalOffsetProperty, value); }

        private static void OnVerticalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scroller = d as ScrollViewer;
            if (e.NewValue != null)
                scroller.ScrollToVerticalOffset((double)e.NewValue);

            if (e.OldValue != null && e.NewValue == null)
            {
                scroller.ScrollChanged -= OnTargetScrollChanged_Vertical;
                if (!IsTracked(d))
                    smRegistry.Remove(scroller);
            }

            if (e.NewValue != null && e.OldValue == null)
            {
                scroller.ScrollChanged += OnTargetScrollChanged_Vertical;
                smRegistry.GetValue(scroller, key => d);
            }
        }

        private static void OnTargetScrollChanged_Vertical(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scroller = sender as ScrollViewer;
            DependencyObject target;
            if (scroller != null && smRegistry.TryGetValue(scroller, out target))
                target.SetValue(VerticalOffsetProperty, e.VerticalOffset);
        }

        /// <summary>
        /// A value set here is never applied to the scroller; it only switches tracking on or off,
        /// and the next SizeChanged overwrites it with ActualWidth.
        /// </summary>
        public static readonly DependencyProperty ActualWidthProperty =
            DependencyProperty.RegisterAttached("ActualWidth", typeof(object), typeof(ScrollViewerUtilities),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnActualWidthChanged)));
        public static object GetActualWidth(DependencyObject d) { return d.GetValue(ActualWidthProperty); }
        public static void SetActualWidth(DependencyObject d, object value) { d.SetValue(ActualWidthProperty, value); }

        /// <summary>
        /// Example: a binding sets 0.0 in place of null, the handler is hooked, and after a resize
        /// to 640 wide the property holds 640.0.
        /// </summary>
        private static void OnActualWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scroller = d as ScrollViewer;

            if (e.OldValue != null && e.NewValue == null)
            {
                scroller.SizeChanged -= OnTargetSizeChanged_Width;
                if (!IsTracked(d))
                    smRegistry.Remove(scroller);
            }

            if (e.NewValue != null && e.OldValue == null)
            {
                scroller.SizeChanged += OnTargetSizeChanged_Width;
                smRegistry.GetValue(scroller, key => d);
            }
        }

        private static void OnTargetSizeChanged_Width(object sender, SizeChangedEventArgs e)
        {
            ScrollViewer scroller = sender as ScrollViewer;
            DependencyObject target;
            // Reads ActualWidth from the scroller itself rather than from the event arguments.
            if (scroller != null && smRegistry.TryGetValue(scroller, out target))
                target.SetValue(ActualWidthProperty, scroller.ActualWidth);
        }

        /// <summary>
        /// Same tracking scheme as ActualWidth, registered with plain PropertyMetadata.
        /// </summary>
        public static readonly DependencyProperty ActualHeightProperty =
            DependencyProperty.RegisterAttached("ActualHeight", typeof(object), typeof(ScrollViewerUtilities),
            new PropertyMetadata(null, new PropertyChangedCallback(OnActualHeightChanged)));
        public static object GetActualHeight(DependencyObject d) { return d.GetValue(ActualHeightProperty); }
        public static void SetActualHeight(DependencyObject d, object value) { d.SetValue(ActualHeightProperty, value); }

        private static void OnActualHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scroller = d as ScrollViewer;
            // When the scroller still has the old height, a new value is ignored, so subscription
            // only happens on a first value set while the old value is null or not a double; a
            // clear to null always stops the tracking.
            if (e.NewValue != null && e.OldValue is double && scroller.ActualHeight == (double) e.OldValue) return;

            if (e.OldValue != null && e.NewValue == null)
            {
                scroller.SizeChanged -= OnTargetSizeChanged;
                if (!IsTracked(d))
                    smRegistry.Remove(scroller);
            }
            if (e.NewValue != null && e.OldValue == null)
            {
                scroller.SizeChanged += OnTargetSizeChanged;
                smRegistry.GetValue(scroller, key => d);
            }
        }

        /// <summary>
        /// When this writes a new height, the old stored value differs from the scroller's height,
        /// so the callback's early return does not apply and no resubscription happens.
        /// </summary>
        private static void OnTargetSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ScrollViewer scroller = sender as ScrollViewer;
            DependencyObject target;
            if (scroller != null && smRegistry.TryGetValue(scroller, out target))
                target.SetValue(ActualHeightProperty, scroller.ActualHeight);
        }

        /// <summary>
        /// True while any of the four properties is still set on d, so the shared registry entry
        /// stays until the last one is cleared.
        /// </summary>
        private static bool IsTracked(DependencyObject d)
        {
            // Example: with HorizontalOffset and ActualWidth both set, clearing HorizontalOffset
            // leaves ActualWidth non-null, so the entry stays; clearing ActualWidth afterwards
            // removes it.
            return GetHorizontalOffset(d) != null || GetVerticalOffset(d) != null || GetActualWidth(d) != null || GetActualHeight(d) != null;
        }

        /// <summary>
        /// Static, but the entries are weak: a scroller whose window is closed without its
        /// properties set back to null is not kept alive from here.
        /// </summary>
        private static System.Runtime.CompilerServices.ConditionalWeakTable<ScrollViewer, DependencyObject> smRegistry = new System.Runtime.CompilerServices.ConditionalWeakTable<ScrollViewer, DependencyObject>();
    }
}
