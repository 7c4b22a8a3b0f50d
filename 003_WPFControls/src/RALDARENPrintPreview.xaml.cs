/*
 * A print-preview window whose Document property passes straight through to the xmViewer element,
 * so assigning a paginated document makes the viewer show it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Xps.Serialization;
using System.Windows.Markup;
using ManagedUtilities;

namespace WPFControls
{
    /// <summary>
    /// Interaction logic for RALDARENPrintPreview.xaml
    /// </summary>
    public partial class RALDARENPrintPreview : Window
    { 
        public RALDARENPrintPreview()
        {
            // Builds the window from its markup, which creates xmViewer; Document cannot be used
            // before this runs.
            InitializeComponent();
        }
        
        public IDocumentPaginatorSource Document
        {
            get
            {
                return xmViewer.Document;
            }
            set
            {
                xmViewer.Document = value;
            }
        }
    }
}
