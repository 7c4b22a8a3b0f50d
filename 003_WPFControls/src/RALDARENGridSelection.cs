using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;


namespace WPFControls
{
    public class RALDARENGridSelection : System.Windows.Controls.Control
    {
        /// <summary>
        /// Points the default style key at this type, so the control takes its template from a
        /// theme style keyed by RALDARENGridSelection.
        /// </summary>
        static RALDARENGridSelection()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RALDARENGridSelection), new FrameworkPropertyMetadata(typeof(RALDARENGridSelection)));
        }
    }
}
