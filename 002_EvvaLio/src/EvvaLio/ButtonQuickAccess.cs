using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;


namespace EvvaLio
{
    /// <summary>
    /// The link-style variant: caption in the hot-track color, underlined while the cursor is over
    /// the button.
    /// </summary>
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
      protected override void PaintTextAndBitmap(PaintEventArgs e)
      {
	      ControlElementPainterQA painter2 = new ControlElementPainterQA(e.Graphics);
	      GraphicsPath path = GetRectGraphicsPath(e);

	      // Created on every paint and disposed in the finally block, whichever font ends up being
	      // used.
	      Font underlinedFont = new Font(this.Font, FontStyle.Underline);
	      // Check if mouse is over the button, if so set look to be link
	      bool link;
	      Point mousePos = new Point(Control.MousePosition.X, Control.MousePosition.Y);
		  Rectangle mousePosRect = this.ClientRectangle;
		  Point mousePosLocalized = this.PointToClient(mousePos);
		  // Same hot test as the background: mHot must be set and the cursor must be inside the
		  // client area.
		  if (mousePosRect.Contains(mousePosLocalized) && mHot)
    	    link = true;
	      else
	        link = false; 

          Font fontToUse;
          Bitmap disabledImage = null;
          try
	      {
		    Image image = this.Image;
		    if (!this.Enabled && image != null)
			    image = disabledImage = MakeDisabledImage(image);
		    painter2.PaintImage(image);
		    Color col = kColLinkTextEnabled;
		    if (!this.Enabled)
			    col = kColTextDisabled;
		    if (link == true)
		      fontToUse = underlinedFont;
		    else
		      fontToUse = this.Font;
		    painter2.PaintText(path, fontToUse, col, this.Text);
	      }
	      catch (Exception )
          {}
	      finally
	      {
		    if (path != null)
			  ((IDisposable)path).Dispose();
		    if (underlinedFont != null)
			  ((IDisposable)underlinedFont).Dispose();
		    if (disabledImage != null)
			  disabledImage.Dispose();
	      }
      }
      #endregion

    /// <summary>
    /// Lays out a larger image area than the base painter, with the image 2 pixels from the top.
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
            double test = image.Width + 4;
            if (test <= clipBounds.Width)
            {
                RectangleF clip2 = mGraphics.ClipBounds;
                double test2 = clip2.Width * 0.5;
                // Example: a 100 wide clip and a 70 wide image put the image at x = 50 - 35 = 15.
                float center = (float)test2 - (float)(image.Width / 2);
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
	      // The caption starts 63 pixels below the clip top and is 65 pixels shorter, below the
	      // taller image.
	      Point relativeChildLocationTemp = new Point(0, (int)clip.Top + 63);
	      RectangleF clip2 = mGraphics.ClipBounds;
	      RectangleF clip3 = mGraphics.ClipBounds;
	      Size train = new Size((int)clip3.Width, (int)clip2.Height - 65);
	      
	      SizeF size = (SizeF)train;
	      PointF pos = (System.Drawing.PointF)relativeChildLocationTemp;
	      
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
                  ((IDisposable)format).Dispose();
               if (brush != null)
                  ((IDisposable)brush).Dispose();
            }
            return ret;
          }
          return false;
       }
    } // end of child class
    }
}
