/*
 * Draws a Windows Forms button entirely by hand: OnPaint first paints the background and border,
 * then the image and the text on top. Hover state is kept in mHot, which mouse enter sets and
 * mouse leave, drag-out and focus loss clear; the pressed look comes from mouse capture instead.
 * Each paint builds a rectangle path and a rounded path from the clip rectangle. It passes them,
 * with pens and brushes it creates and disposes itself, to a nested painter that wraps the paint
 * Graphics. While disabled, the button draws a grayed copy of its image and gray text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.Drawing.Drawing2D;

namespace EvvaLio
{
  public class ButtonCloneOpenNew:Button
  {
    #region Constants
    /// <summary>
    /// Used as a negative inflate, so the focus rectangle sits 3 pixels inside the clip rectangle
    /// on every side: a 100x40 clip gives a 94x34 rectangle at (3,3).
    /// </summary>
    protected static int kFocusOffset = -3;
    /// <summary>
    /// Angles in radians, 45 and 38 degrees. Their sines and cosines set the channel weights of the
    /// disabled-image color matrix.
    /// </summary>
    private const double wide45Rad = 0.7853981633974483;
    private const double wide38Rad = 0.6632251157578453;

    #region Colors
    protected static Color kColTextEnabled = SystemColors.ControlText;
    protected static Color kColTextDisabled = SystemColors.GrayText;
    protected static Color kColBackNormal = SystemColors.Control;
    /// <summary>
    /// The hot and pressed colors are gradient end points; the other end is derived from them with
    /// ControlPaint.LightLight when painting.
    /// </summary>
    protected static Color kColBackHot = Color.FromArgb(173, 223, 247);
    protected static Color kColBackPressed = Color.FromArgb(173, 223, 247);
    protected static Color kColBorderNormal = SystemColors.ControlDark;
    protected static Color kColBorderPressed = SystemColors.ControlDarkDark;
    #endregion
    #endregion

    /// <summary>
    /// Hover flag. Painting also checks the live cursor position, so a true value alone does not
    /// produce the hot look.
    /// </summary>
    protected bool mHot;

    #region Control Element Painter
    // base class to paint controls borders, backgrounds, text and images
    protected class ControlElementPainter
    {
      /// <summary>
      /// The Graphics of the current paint call. The painter only borrows it and never disposes it.
      /// </summary>
      protected Graphics mGraphics;
      private static int kImageWidth = 24;
      private static int kImageHeight = 25;
      private static int kPaddingX = 2;
      private static int kPaddingY = 4;
      public ControlElementPainter(Graphics g)
      {
         mGraphics = g;
      }


    /// <summary>
    /// Fills the path with the caller's brush. It returns false when there is no Graphics or
    /// FillPath throws, so a drawing error does not escape into OnPaint.
    /// </summary>
    [return:MarshalAs(UnmanagedType.U1)]
    public bool PaintBackground(Control control, GraphicsPath path, Brush brush)
    {
      if (mGraphics != null)
      {
         Boolean ret = true;
         try
         {
            mGraphics.FillPath(brush, path);
         }
         catch
         {
            ret = false;
         }
         return ret;
      }
      return false;
     }

     /// <summary>
     /// Anti-aliasing is switched on for the shared Graphics and stays on for everything drawn
     /// after it in the same paint.
     /// </summary>
     [return:MarshalAs(UnmanagedType.U1)]
     public bool PaintBorder(GraphicsPath path, Pen pen)
     {
        if (mGraphics != null)
        {
            mGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            Boolean ret = true;
            try
            {
               mGraphics.DrawPath(pen, path);
            }
            catch
            {
               ret = false;
            }
            return ret;
        }
        return false;
    }

    /// <summary>
    /// Centers the image horizontally in the clip bounds, 4 pixels from the top. It draws only when
    /// the image plus 4 pixels fits the clip width, and returns false for a null image.
    /// </summary>
    [return:MarshalAs(UnmanagedType.U1)]   
    public bool PaintImage(Image image)
    {
      if (image != null)
      {
         bool ret;
         RectangleF clipBounds = mGraphics.ClipBounds;
         if (image.Width + 4 <= clipBounds.Width)
         {
            // image.Width / 2 is integer division: with an 80-wide clip and a 25-wide image, x =
            // 40 - 12 = 28.
            float center = (float)(clipBounds.Width * 0.5) - image.Width / 2;
            PointF point = new PointF(center, 4);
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

    /// <summary>
    /// Returns false for null or empty text. Otherwise it centers the text in a box that starts 29
    /// pixels below the clip top and is 33 pixels shorter than the clip, which leaves the image
    /// area above it free. For example, a clip at top 0 with height 80 gives a box from y 29 with
    /// height 47.
    /// </summary>
    [return:MarshalAs(UnmanagedType.U1)]   
    public bool PaintText(GraphicsPath path, Font font, Color color, String text)
    {
        if(String.IsNullOrEmpty(text))
            return false;
        
      RectangleF clip = mGraphics.ClipBounds;
      PointF pos = new Point(0, (int)clip.Top + 29);
      SizeF size = new Size((int)clip.Width, (int)clip.Height - 33);
	  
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

    /// <summary>
    /// Draws a dashed dark gray outline 0.75 wide along the path, and disposes its own pen even if
    /// drawing fails.
    /// </summary>
    [return:MarshalAs(UnmanagedType.U1)]   
    public bool PaintFocusRect(GraphicsPath path)
    {
       if (mGraphics != null)
       {
          Pen pen = new Pen(Color.DarkGray, .75F);
          pen.DashStyle = DashStyle.Dash;
          bool ret = true;
          try
          {
             mGraphics.DrawPath(pen, path);
          }
          catch
          {
             ret = false;
          }
          finally
          {
             if (pen != null)
                pen.Dispose();
          }
          return ret;
        }
        return false;
      }
   }     // end of class
    #endregion

    #region Constructor, Destructor, initialization
    /// <summary>
    /// mHot starts false before the styles are set, so the first paint shows the normal look.
    /// </summary>
    public ButtonCloneOpenNew()
    {
       mHot = false;
       // This call is required by the Windows.Forms Designer.
       InitializeComponent();
    }
    #endregion

    #region Overriden methods
    /// <summary>
    /// Message 15 is WM_PAINT. Invalidating before the base handles it widens the update region to
    /// the whole control. This matters because the paint code takes the button's shape from
    /// e.ClipRectangle.
    /// </summary>
    [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    protected override void WndProc(ref Message message)
    {
        
	    if (message.Msg == 15)
	      this.Invalidate();
            base.WndProc(ref message);
    }

    /// <summary>
    /// The pressed look is read from Capture, so releasing capture here ends it on any key press,
    /// and the repaint shows the change.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        this.Capture = false;
        this.Invalidate();
    }

    /// <summary>
    /// Clears both the pressed state (capture) and the hover state, so the button does not stay
    /// highlighted after focus moves away.
    /// </summary>
    protected override void OnLostFocus(EventArgs e)
    {
        base.OnLostFocus(e);
        this.Capture = false;
        mHot = false;
        this.Invalidate();
    }

    /// <summary>
    /// While the left button is held and the control has capture, moving outside the client area is
    /// treated as a mouse leave. Capture itself is kept.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
        {
		    if (!ClientRectangle.Contains(e.Location) && this.Capture)
            {
                mHot = false;
                OnMouseLeave(e);
            }
        }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
	    mHot = true;
	    this.Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
       	base.OnMouseLeave(e);
	    mHot = false;
	    this.Invalidate();
    }

    /// <summary>
    /// Background and border come first so that the image and text are drawn over them.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
	    PaintBackgroundAndBorder(e);
	    PaintTextAndBitmap(e);
    }

    /// <summary>
    /// Paints the parent's background behind the button, which shows through the areas the border
    /// and fill do not cover.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
        this.InvokePaintBackground(Parent, e);
    }
    #endregion

    /// <summary>
    /// Builds the rectangle from the clip rectangle, not ClientRectangle, inflated by the given
    /// size. The caller owns the returned path and must dispose it.
    /// </summary>
    protected GraphicsPath GetRectGraphicsPath(PaintEventArgs e, Size inflate)
    {
        Rectangle rectTemp = e.ClipRectangle;
        rectTemp.Inflate(inflate);	
	    GraphicsPath path = new GraphicsPath();
	    path.AddRectangle(rectTemp);
	    return path;
    }

    protected GraphicsPath GetRectGraphicsPath(PaintEventArgs e)
    {
        return GetRectGraphicsPath(e, new Size(0, 0));
      }

    /// <summary>
    /// Traces a clockwise rounded rectangle: top edge, top-right arc, right edge, bottom-right arc,
    /// bottom edge, bottom-left arc, left edge and top-left arc. For a 100x40 clip at (0,0) and
    /// radius 3, the rectangle becomes 99x39, so right is 99, arcX is 93, bottom is 39, arcY is 33,
    /// and the top line runs from x 3 to 93.
    /// </summary>
    protected GraphicsPath GetRoundRectGraphicsPath(PaintEventArgs e, float radius)
    {
        Rectangle rectTemp = e.ClipRectangle;
	    // Shrinking by one pixel keeps the right and bottom strokes inside the drawable area.
	    rectTemp.Width = rectTemp.Width - 1;
	    rectTemp.Height = rectTemp.Height - 1;
	    float locationX = rectTemp.X;
        float locationY = rectTemp.Y;
        float sizeW = rectTemp.Width;
        float sizeH = rectTemp.Height;
	    GraphicsPath path = new GraphicsPath();
	    float right = sizeW + locationX;
        float arcX = right - radius * 2;
	    
        float lineStartX = locationX + radius;
        path.AddLine(lineStartX, locationY, arcX, locationY);
	    float diameter = radius * 2;
	    path.AddArc(arcX, locationY, diameter, diameter, 270, 90);
    	float bottom = sizeH + locationY;
	    float arcY = bottom - radius * 2;
	    
        float lineStartY = locationY + radius;
        path.AddLine(right, lineStartY, right, arcY);
	    path.AddArc(arcX, arcY, diameter, diameter, 0, 90);
        path.AddLine(arcX, bottom, lineStartX, bottom);
	    path.AddArc(locationX, arcY, diameter, diameter, 90, 90);
	    path.AddLine(locationX, arcY, locationX, lineStartY);
	    path.AddArc(locationX, locationY, diameter, diameter, 180, 90);
	    path.CloseFigure();
	    return path;
    }

    /// <summary>
    /// ResizeRedraw repaints on every resize. The three styles route all drawing through OnPaint in
    /// WM_PAINT, with double buffering.
    /// </summary>
    protected void InitializeComponent()
    {
        this.ResizeRedraw = true;
        
        this.BackColor = System.Drawing.Color.Transparent;
        this.SetStyle(ControlStyles.UserPaint, true);
        this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
    }

    /// <summary>
    /// Luminance weights of 0.3, 0.59 and 0.11, with alpha kept. Red 200, green 100, blue 50 gives
    /// 124.5, which Convert.ToInt32 rounds to the even 124.
    /// </summary>
    protected Color MakeColorGreyScale(Color col)
    {
      Int32 gray = Convert.ToInt32((col.B * 0.11) + ((col.R * 0.3) + col.G * 0.59));
      return Color.FromArgb(col.A, gray, gray, gray);
    }

    /// <summary>
    /// Returns a new bitmap that the caller must dispose. When enabled, this is a plain copy. When
    /// disabled, the image is drawn through a color matrix, and a failed draw leaves the bitmap
    /// blank.
    /// </summary>
    protected Bitmap MakeDisabledImage(Image image)
    {
	    if (!this.Enabled)
	    {
	      Bitmap bitmap = new Bitmap(image.Width, image.Height);
	      Graphics graphics = Graphics.FromImage(bitmap);
	      double cos45 = System.Math.Cos(wide45Rad);
	      double sin45 = System.Math.Sin(wide45Rad);
	      double cos38 = System.Math.Cos(wide38Rad);
	      double sin38 = System.Math.Sin(wide38Rad);
    	  
	      // Each output channel is weight times (R+G+B) plus 0.4, with weights of about 0.22, 0.22
	      // and 0.25. Black becomes about 0.4 on every channel, and mid gray 0.5 becomes about
	      // 0.73, 0.73 and 0.77, a washed-out, slightly bluish gray.
	      float redWeight = (float)((cos38 * cos45) * 0.4000000059604645);
	      float greenWeight = (float)((cos38 * sin45) * 0.4000000059604645);
	      float blueWeight = (float)(sin38 * 0.4000000059604645);
	      float[][] m = new float[][] {
		new float[] { redWeight, greenWeight, blueWeight, 0f, 0f },
		new float[] { redWeight, greenWeight, blueWeight, 0f, 0f },
		new float[] { redWeight, greenWeight, blueWeight, 0f, 0f },
		new float[] { 0f, 0f, 0f, 1f, 0f },
		new float[] { 0.4f, 0.4f, 0.4f, 0f, 1f } };
		
	      ColorMatrix newColorMatrix = new ColorMatrix(m);
	      
	      ImageAttributes imageAttr = new ImageAttributes();
	      imageAttr.SetColorMatrix(newColorMatrix);
    	  try
	      {
		    Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);
		    graphics.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttr);
	      }
	      catch (Exception )
	      {
	      }
	      finally
	      {
		    if (graphics != null)
			  graphics.Dispose();
		    if (imageAttr != null)
			  imageAttr.Dispose();
	      }
	      return bitmap;
	    }
	    // Throws if image is null; the caller passes no null image.
	    return new Bitmap(image);
    }

    /// <summary>
    /// Pressed (capture) is checked before hot, so a held button never shows the hot look. With
    /// visual styles, the parent background is drawn and the rounded path is used. Without them, a
    /// white fill and rectangle paths are used. A disabled button gets only the background step.
    /// </summary>
    protected virtual void PaintBackgroundAndBorder(PaintEventArgs e)
    {
        Pen pCol = null;
        Pen wCol = null;
        LinearGradientBrush lgBrush = null;
        LinearGradientBrush lgBrushPressed = null;
        Brush bkBrush;				
        GraphicsPath path = null;
        GraphicsPath pathPressed = null;
        
        Rectangle clientRect = this.ClientRectangle;
        Point mPos = this.PointToClient(Control.MousePosition);
      
        // Requiring the cursor to be inside as well as mHot covers repaints after the pointer left
        // without a leave event.
        Boolean isHot = clientRect.Contains(mPos) && mHot;
        Boolean hasFocus = false;
        Boolean isPressed = this.Capture;
        path = GetRectGraphicsPath(e);
        GraphicsPath roundRectPath = GetRoundRectGraphicsPath(e, 3.0F);
        ControlElementPainter elemPainter = new ControlElementPainter(e.Graphics);

        if (Application.RenderWithVisualStyles)
        {
            ButtonRenderer.DrawParentBackground(e.Graphics, clientRect, this);
        }
        else
        {
            bkBrush = new SolidBrush(System.Drawing.Color.White);
            try 
            {
                elemPainter.PaintBackground(this, path, bkBrush);
            } 
            catch(Exception)
            {}
            finally
            {
                if (bkBrush != null)
                   bkBrush.Dispose();			     
            }
        }

        if (Enabled)
        {
            try
            {
                if (isPressed)
                {
                  // The pressed gradient runs from the pressed color at the top to a much lighter
                  // tint at the bottom.
                  Color otherColor = ControlPaint.LightLight(kColBackPressed);
                  lgBrushPressed = new LinearGradientBrush(clientRect, kColBackPressed, otherColor, LinearGradientMode.Vertical); 
                
                  wCol = new Pen(kColBorderPressed);
                  try
                  {
                    bool themed = Application.RenderWithVisualStyles;
                    GraphicsPath gPath;
                    if (themed)
                      gPath = roundRectPath;
                    else
                      gPath = path;
                    elemPainter.PaintBackground(this, gPath, lgBrushPressed);
                    if (themed)
                      elemPainter.PaintBorder(roundRectPath, wCol);
                    else
                    {
                      pathPressed = new GraphicsPath();
                      Rectangle rect2 = this.ClientRectangle;
                      // One pixel smaller, because DrawPath on a rectangle covers width+1 by
                      // height+1 pixels and would otherwise clip the right and bottom lines.
                      rect2.Width = rect2.Width - 1;
                      rect2.Height = rect2.Height - 1;
                      pathPressed.AddRectangle(rect2);
                      elemPainter.PaintBorder(pathPressed, wCol);
                      pathPressed.Dispose();
                    }
                   }
                   catch (Exception)
                   {}
                   finally
                   {
                     if (lgBrushPressed != null)
                        lgBrushPressed.Dispose();
                     if (wCol != null)
                        wCol.Dispose();
                   }
                }
                else if (isHot)
                {
                  // The hot gradient runs the opposite way to the pressed one: very light at the
                  // top, darkening to the hot color at the bottom.
                  Color mainColor = ControlPaint.LightLight(ControlPaint.LightLight(kColBackHot));

                  lgBrush = new LinearGradientBrush(clientRect, mainColor, kColBackHot, LinearGradientMode.Vertical);    
                  
                  pCol = new Pen(kColBorderPressed);
                  try
                  {
                    bool themed = Application.RenderWithVisualStyles;
                    GraphicsPath gPath;
                    if (themed)
                      gPath = roundRectPath;
                    else
                      gPath = path;
                    elemPainter.PaintBackground(this, gPath, lgBrush);
                    if (themed)
                      elemPainter.PaintBorder(roundRectPath, pCol);
                    else
                    {
                      GraphicsPath pathTemp = new GraphicsPath();
                      Rectangle rect2 = this.ClientRectangle;
                      rect2.Width = rect2.Width - 1;
                      rect2.Height = rect2.Height - 1;
                      pathTemp.AddRectangle(rect2);
                      elemPainter.PaintBorder(pathTemp, pCol);
                      pathTemp.Dispose();
                    }
                }
                catch (Exception)
                {}
                finally
                {
                    if (lgBrush != null)
                        lgBrush.Dispose();
                    if (pCol != null)
                        pCol.Dispose();
                  }
                }
            }
            catch (Exception)
            {}
            if (hasFocus)
            {
              Size size = new Size(kFocusOffset, kFocusOffset);
              GraphicsPath path2 = GetRectGraphicsPath(e, size);
              try
              {
                elemPainter.PaintFocusRect(path2);
              }
              catch (Exception)
              {}
              finally
              {
                if (path2 != null)
                    path2.Dispose();
              }
            }
        }
        // The shared paths are released here once the pressed and hot branches are done with
        // them, enabled or not.
        if (path != null)
          path.Dispose();
        if (roundRectPath != null)
          roundRectPath.Dispose();
    }

    /// <summary>
    /// Draws the image first and the text under it. A disabled copy of the image is made only when
    /// needed and is disposed in finally, and errors are swallowed so painting continues.
    /// </summary>
    protected virtual void PaintTextAndBitmap(PaintEventArgs e)
    {
        ControlElementPainter painter = new ControlElementPainter(e.Graphics);
        System.Drawing.Drawing2D.GraphicsPath path = GetRectGraphicsPath(e);
    
        
        Bitmap disabledImage = null;
        try
        {
            Image image = Image;
            // A grayed copy is made on every paint while disabled, and released after it.
            if (!Enabled && image != null)
                image = disabledImage = MakeDisabledImage(image);
            painter.PaintImage(image);
            
            Color col = kColTextEnabled;
            
            if (!Enabled)
                col = kColTextDisabled;
                
              painter.PaintText(path, this.Font, col, Text);
        }
        catch (Exception)
        {}
        finally
        {
             if (path != null)
                path.Dispose();
             if (disabledImage != null)
                disabledImage.Dispose();
        }
    }
}     // end of class
}     // end of namespace
