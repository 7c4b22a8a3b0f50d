/*
 * A Label that sets its own text rendering hint on the Graphics before painting, so its text draws
 * anti-aliased and grid-fitted by default.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;

namespace EvvaLio
{
    public class SmoothLabel : Label
    {
        private TextRenderingHint mTextRenderingHint;

        public SmoothLabel()
            : base()
        {
            TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // This must come before base.OnPaint, which draws the text with the hint the Graphics
            // holds.
            pe.Graphics.TextRenderingHint = this.TextRenderingHint;
            base.OnPaint(pe);
        }

        public TextRenderingHint TextRenderingHint
        {
            get
            {
                return this.mTextRenderingHint;
            }

            set
            {
                // A new value shows only at the next repaint, since nothing invalidates here.
                this.mTextRenderingHint = value;
            }
        }
    }
}
