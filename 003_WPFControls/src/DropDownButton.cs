/*
 * A toggle button that opens the ContextMenu in DropDown just below itself on a left click. Its
 * IsChecked is bound to the menu's IsOpen, so the button looks pressed while the menu is showing.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;

namespace WPFControls
{
    public class DropDownButton : ToggleButton
    {
        public static readonly DependencyProperty DropDownProperty =
            DependencyProperty.Register("DropDown", typeof(ContextMenu), typeof(DropDownButton), new UIPropertyMetadata(null));

        public DropDownButton()
        {
            // The path goes through this control's own DropDown property, so the binding follows
            // whatever menu is assigned later; while DropDown is null the path does not resolve.
            Binding isCheckedBinding = new Binding("DropDown.IsOpen");
            isCheckedBinding.Source = this;
            this.SetBinding
                    (System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, isCheckedBinding);
        }

        public ContextMenu DropDown
        {
            get
            {
                return (ContextMenu)GetValue(DropDownProperty);
            }

            set
            {
                SetValue(DropDownProperty, value);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // IsOpen is read before base handling runs, because that handling can change it. A
            // click that lands while the menu is already open therefore does not open it again.
            bool cmOpen = DropDown != null && DropDown.IsOpen;
            base.OnMouseLeftButtonDown(e);

            if (DropDown != null && !cmOpen)
            {
                DropDown.PlacementTarget = this;
                DropDown.Placement = PlacementMode.Bottom;

                // Popup animation is turned off only when the menu's parent is a Popup.
                Popup popup = DropDown.Parent as Popup;
                if (popup != null)
                    popup.PopupAnimation = PopupAnimation.None;

                DropDown.IsOpen = true;
            }
        }
    }
}
