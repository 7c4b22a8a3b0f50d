/*
 * A link-styled variant of the hand-drawn button. Its text uses the hot-track color and is
 * underlined while the cursor is over it. It keeps the base background, border and state handling
 * and replaces only the image-and-text step. That step uses a nested painter that places the image
 * 2 pixels from the top and starts the text 63 pixels down, leaving room for a taller image.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;


namespace EvvaLio
{
    public class ButtonQuickAccess : ButtonCloneOpenNew
    {
       #region Constants
      private static Color kColLinkTextEnabled = SystemColors.HotTrack;
       #endregion
       #region Contructor
      public ButtonQuickAccess()
      {
      
      }
      #endregion
      
      #region OnPaint
      /// <summary>
      /// The link look needs both mHot and the cursor inside the client area. The underlined font
      /// is created on every paint and disposed in finally whether or not it is used.
      /// </summary>
      protected override void PaintTextAndBitmap(PaintEventArgs e)
      {
	      // The variable is typed as the QA painter so that its own PaintImage and PaintText run.
	      // They hide the base methods rather than override them.
	      ControlElementPainterQA painter = new ControlElementPainterQA(e.Graphics);
	      GraphicsPath path = GetRectGraphicsPath(e);

	      Font underlinedFont = new Font(this.Font, FontStyle.Underline);
	      // Check if mouse is over the button, if so set look to be link
		  Point mousePosLocalized = this.PointToClient(Control.MousePosition);
		  bool link = this.ClientRectangle.Contains(mousePosLocalized) && mHot;

          Font fontToUse;
          Bitmap disabledImage = null;
          try
	      {
		    Image image = this.Image;
		    // The grayed copy exists only for this paint and is released in finally.
		    if (!this.Enabled && image != null)
			    image = disabledImage = MakeDisabledImage(image);
		    painter.PaintImage(image);
		    Color col = kColLinkTextEnabled;
		    if (!this.Enabled)
			    col = kColTextDisabled;
		    if (link)
		      fontToUse = underlinedFont;
		    else
		      fontToUse = this.Font;
		    painter.PaintText(path, fontToUse, col, this.Text);
	      }
	      catch (Exception )
          {}
	      finally
	      {
		    if (path != null)
			  path.Dispose();
		    if (underlinedFont != null)
			  underlinedFont.Dispose();
		    if (disabledImage != null)
			  disabledImage.Dispose();
	      }
      }
      #endregion

    /// <summary>
    /// A painter with the same logic as the base but different offsets: the image sits 2 pixels
    /// from the top, and the text box starts 63 pixels down and is 65 pixels shorter.
    /// </summary>
    private class ControlElementPainterQA : ControlElementPainter
    {
       private static int kQAImageWidth = 70;
       private static int kQAImageHeight = 61; 
       private static int kQAPaddingX = 2;
       private static int kQAPaddingY = 2;
       public ControlElementPainterQA(Graphics g)
           :base(g)
       {}

       [return: MarshalAs(UnmanagedType.U1)]   
       public bool PaintImage(Image image)
       {
          if (image != null)
          {
            bool ret;
            RectangleF clipBounds = mGraphics.ClipBounds;
            // Draws only when the image plus 4 pixels fits the clip width. With a 100-wide clip
            // and a 70-wide image, x = 50 - 35 = 15.
            if (image.Width + 4 <= clipBounds.Width)
            {
                float center = (float)(clipBounds.Width * 0.5) - image.Width / 2;
                PointF point = new PointF(center, 2);
                if (mGraphics != null)
                {
                   ret = true;
                   try
                   {
                      mGraphics.DrawImage(image, point);  
                   }
                   catch
                   {
                      ret = false;
                   }
                   return ret;
                }
    	       return false;
             }
          }
          return false;
       }

       [return: MarshalAs(UnmanagedType.U1)]   
       public bool PaintText(GraphicsPath path, Font font, Color color, String text)
       {
          if(String.IsNullOrEmpty(text))
              return false;
	      RectangleF clip = mGraphics.ClipBounds;
	      // A clip at top 0 with height 100 gives a text box from y 63 with height 35, below the
	      // image area.
	      PointF pos = new Point(0, (int)clip.Top + 63);
	      SizeF size = new Size((int)clip.Width, (int)clip.Height - 65);
	      
	      RectangleF textBox = new RectangleF(pos, size); 
        
          if (mGraphics != null)
          {
            mGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            SolidBrush brush = new SolidBrush(color);  
            Boolean ret = true;
            try
            {
               mGraphics.DrawString(text, font, brush, textBox, format);
            }
            catch
            {
               ret = false;
            }
            finally
            {
               if (format != null)
                  format.Dispose();
               if (brush != null)
                  brush.Dispose();
            }
            return ret;
          }
          return false;
       }
    } // end of child class
    }
}
