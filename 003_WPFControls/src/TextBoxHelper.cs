/*
 * Exposes a TextBox's caret position as an attached CaretIndex property that binds two-way by
 * default, so a view model can track the caret. A change of the property on a TextBox hooks its
 * TextChanged and SelectionChanged events. Each of those writes the box's current CaretIndex back
 * into the property.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFControls
{
    /// <summary>
    /// Used to detect changes in selection in textboxes in view models.
    /// Allows two-way bindings.
    /// </summary>
    public static class TextBoxHelper
    {
        // CaretIndex
        public static readonly DependencyProperty CaretIndexProperty =
          DependencyProperty.RegisterAttached("CaretIndex", typeof(int),
            typeof(TextBoxHelper), new FrameworkPropertyMetadata(-1,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                  new PropertyChangedCallback(CaretIndexChanged)));

        public static int GetCaretIndex(DependencyObject obj)
        {
            return (int)obj.GetValue(TextBoxHelper.CaretIndexProperty);
        }

        public static void SetCaretIndex(DependencyObject obj, int value)
        {
            obj.SetValue(TextBoxHelper.CaretIndexProperty, value);
        }

        private static void CaretIndexChanged(DependencyObject obj,
          DependencyPropertyChangedEventArgs e)
        {
            // The callback only hooks events; it does not move the TextBox caret itself.
            var tb = obj as TextBox;
            if (tb != null)
            {
                // Removing before adding keeps one subscription per event, because this callback
                // runs on every value change, including those OnChange makes.
                tb.SelectionChanged -= tb_SelectionChanged;
                tb.SelectionChanged += tb_SelectionChanged;
                tb.TextChanged -= tb_TextChanged;
                tb.TextChanged += tb_TextChanged;
            }
        }

        private static void OnChange(object sender)
        {
            var tb = sender as TextBox;
            if (tb != null)
            {
                TextBoxHelper.SetCaretIndex(tb, tb.CaretIndex);
            }
        }

        private static void tb_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnChange(sender);
        }
        private static void tb_SelectionChanged(object sender, RoutedEventArgs e)
        {
            OnChange(sender);
        }
    }
}
