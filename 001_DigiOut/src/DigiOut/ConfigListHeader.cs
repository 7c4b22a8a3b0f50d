using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace DigiOut
{
    /// <summary>
    /// Defines a control for Windows Forms that looks like the Header on a ListView, but allows it to be full width.
    /// </summary>
    public class ConfigListHeader : Panel
    {
        private System.ComponentModel.Container components;
        
        private Color mLineCol;
        private Color mGradientCol;
        private Color mBaseLineCol;

        private enum OSys { kOSWin2k, kOSXP, kOSVista };
        OSys mOSys;
        
        /// <summary>
        /// Initializes the control so it paints correctly, gets the system colors and
        /// sets the style to double-buffering.
        /// </summary>
        public ConfigListHeader(int lcid)
            : base()
        {
            // The culture is switched only while the controls are built, so resources load in the
            // language given by lcid.
            using (new ManagedUtilities.CultureSetter(lcid))
            {
                InitializeComponent();
            }            
        }

        /// <summary>
        /// Releases resources owned by this control.
        /// </summary>
        private void CleanUp()
        {
        }

        /// <summary>
        /// Paints the gradient using the system colors on the control surface.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect = new Rectangle();
            switch (mOSys)
            {
                case OSys.kOSVista:
                    // On Vista and later the gradient covers the lower half; for a 24-pixel header
                    // it starts at y = 12. Its height runs past the bottom edge and is clipped by
                    // the control.
                    rect = new Rectangle(0, (Bounds.Height - Bounds.Height / 2), Bounds.Width, Bounds.Height - 1);
                    break;
                case OSys.kOSWin2k:
                case OSys.kOSXP:
                    // On 2000 and XP only the bottom quarter is shaded; for a 24-pixel header the
                    // band starts at y = 18.
                    rect = new Rectangle(0, (Bounds.Height - Bounds.Height / 4), Bounds.Width, Bounds.Height - 1);
                    break;
                default:
                    break;
            }

            // The gradient runs from the panel's own back color down to the themed color, so the
            // top of the band blends into the rest of the header.
            LinearGradientBrush brush = new LinearGradientBrush(rect, this.BackColor, mGradientCol, LinearGradientMode.Vertical);
            e.Graphics.FillRectangle(brush, rect);
            brush.Dispose();

            // Only Vista and unthemed systems get a base line drawn on the last pixel row; on
            // themed XP the gradient alone forms the bottom edge.
            if (mOSys == OSys.kOSVista || !Application.RenderWithVisualStyles)
            {
                Pen normalBase = new Pen(mBaseLineCol);
                e.Graphics.DrawLine(normalBase, 0, Bounds.Height - 1, Bounds.Width - 1, Bounds.Height - 1);
                normalBase.Dispose();
            }
        }

        /// <summary>
        /// Resets the colors used when painting our header gradient when the
        /// system colors are changed and when this class is instantiated.
        /// </summary>
        private void OnSystemColorsChanged(object sender, System.EventArgs e)
        {
            SetupColors();
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BorderStyle = BorderStyle.None;
            {
                System.OperatingSystem os = System.Environment.OSVersion;
                
                switch (os.Version.Major)
                {
                    case 5:
                        mOSys = (os.Version.Minor == 0) ? OSys.kOSWin2k : OSys.kOSXP;
                        break;
                    case 6:
                        mOSys = OSys.kOSVista;
                        break;
                    default:
                        mOSys = OSys.kOSWin2k;
                        break;
                }
            }
            SetupColors();

            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            this.SystemColorsChanged += new System.EventHandler(this.OnSystemColorsChanged);

        }

        /// <summary>
        /// Determines the colors used by the gradient
        /// used by this control's OnPaint
        /// </summary>
        private void SetupColors()
        {
            // Without visual styles, building a VisualStyleRenderer throws, so every themed lookup
            // stays inside the check below.
            VisualStyleRenderer myRenderer = null;

            if (Application.RenderWithVisualStyles)
            {                
                myRenderer = new VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.Header.Item.Normal);
                // Older themes expose a gradient color on the header item, while Vista takes its
                // edge fill and uses its edge shadow for the base line.
                if (mOSys != OSys.kOSVista)
                {
                    mGradientCol = myRenderer.GetColor(System.Windows.Forms.VisualStyles.ColorProperty.GradientColor1);
                    mBaseLineCol = Color.White;
                }
                else
                {
                    mGradientCol = myRenderer.GetColor(System.Windows.Forms.VisualStyles.ColorProperty.EdgeFillColor );
                    mBaseLineCol = myRenderer.GetColor(System.Windows.Forms.VisualStyles.ColorProperty.EdgeShadowColor);
                }

                // The line color is taken from the text box border, not from the header element.
                myRenderer = new VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.TextBox.TextEdit.Normal);
                mLineCol = myRenderer.GetColor(System.Windows.Forms.VisualStyles.ColorProperty.BorderColor);
            }
            else
            {
                // With no theme, one neutral gray serves for all three colors so painting still
                // has defined values.
                mGradientCol = mBaseLineCol = mLineCol = Color.Gray;
            }         
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ( disposing )
            {
                try
                {
                    CleanUp();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
                base.Dispose(disposing);
            
        }
    }
}
