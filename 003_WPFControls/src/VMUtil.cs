using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace WPFControls
{
    /// <summary>
    /// Helpers shared by the grid views.
    /// </summary>
    public static class VMUtil
    {
        /// <summary>
        /// True when the element a mouse event came from is a scroll bar or inside one, so the
        /// grid leaves the event to the scroll bar.
        /// </summary>
        public static bool IsOverAScrollBar(object originalSource)
        {
            DependencyObject element = originalSource as DependencyObject;
            while (element != null)
            {
                if (element is ScrollBar)
                    return true;
                element = (element is Visual) ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return false;
        }
    }
}
