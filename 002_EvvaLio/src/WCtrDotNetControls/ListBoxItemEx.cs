/*
 * Describes one owner-drawn list box row and paints it from the DrawItemEventArgs that the owning
 * control supplies. Every constructor ends in the eight-argument Init, which fills in default
 * colours and a square border and makes the item large, 55 pixels high. DrawItem is the single
 * drawing entry point. It builds a rounded outline from the event bounds, then calls the
 * background, border, image and text painters in that order, so each later layer draws over the
 * earlier ones. Selection, focus, item type and whether visual styles are on decide the colours,
 * fonts and layout those painters use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace WCtrDotNetControls
{
    class ListBoxItemEx: IDisposable
    {
        protected static int kGlyphDims = 32;
        /// <summary>
        /// Row heights in pixels. The ItemType setter and Init store them as the height of the Size
        /// held in mBounds, with the width left at zero.
        /// </summary>
        protected static int kItemHeightSmall = 22;
        protected static int kItemHeightLarge = 55;

        /// <summary>
        /// Colours shared by all items. Each selected and unfocused pair gives the top and bottom
        /// stops of the vertical gradients in DrawItemBackground, and kSelectedBorderColor is also
        /// the default border colour that Init hands out.
        /// </summary>
        protected static Color kNormalBackColor = SystemColors.Window;
        protected static Color kUnfocusedBorderColor = Color.FromArgb(217, 217, 217);
        protected static Color kUnfocusedBackColor1 = Color.FromArgb(248, 248, 248);
        protected static Color kUnfocusedBackColor2 = Color.FromArgb(229, 229, 229);
        protected static Color kSelectedBorderColor = Color.FromArgb(152, 222, 253);
        protected static Color kSelectedBackColor1 = Color.FromArgb(241, 248, 253);
        protected static Color kSelectedBackColor2 = Color.FromArgb(213, 239, 252);
        /// <summary>
        /// Both text colours are the control text colour. kTitleTextColor is the default mTextColor
        /// from Init, and kDescTextColor replaces it for the metadata line under visual styles.
        /// </summary>
        protected static Color kTitleTextColor = SystemColors.ControlText;
        protected static Color kDescTextColor = SystemColors.ControlText;

        #region - embedded types -
        /// <summary>
        /// Decides whether a selected item gets a visible outline under visual styles; kNoBorder
        /// leaves the outline in the window colour.
        /// </summary>
        public enum BorderTypes
        {
            kSquareBorder = 1,
            kNoBorder = 0
        }
        #endregion - embedded types -


        #region - public methods -
        /// <summary>
        /// Stores every argument through Init and starts the item large, unselected and unfocused.
        /// </summary>
        public ListBoxItemEx(
            Image glyph,
            String title,
            String metadata,
            Object tag,
            BorderTypes borderStyle,
            Color borderColor,
            Color backgroundColor,
            Color textColor)
        {
            Init(glyph, title, metadata, tag, borderStyle, borderColor, backgroundColor, textColor);
        }

        /// <summary>
        /// Uses defaults for the rest: a square border, the selected border colour, the window
        /// background and the control text colour.
        /// </summary>
        public ListBoxItemEx(
            Image glyph,
            String title,
            String metadata,
            Object tag)
        {
            Init(glyph, title, metadata, tag);
        }

        /// <summary>
        /// Creates an empty item with no glyph or tag and an empty title and metadata, plus the
        /// same defaults as the four-argument form.
        /// </summary>
        public ListBoxItemEx()
        {
            Init();
        }

        /// <summary>
        /// Calls the virtual Dispose(bool) with true and suppresses finalisation. Dispose(bool) is
        /// empty in this class, so nothing the item references, such as its glyph or font, is
        /// released by this call.
        /// </summary>
        public
        void
        Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion - public methods -


        #region - public props -
        /// <summary>
        /// The glyph is drawn unscaled at its own width and height, 4 pixels in from the left of
        /// the row.
        /// </summary>
        public Image Glyph
        {
            get
            {
                return this.mIcon;
            }
            set
            {
                this.mIcon = value;
            }
        }

        /// <summary>
        /// An empty title is skipped when drawing. A large item without metadata centres the title
        /// vertically.
        /// </summary>
        public String Title
        {
            get
            {
                return this.mTitle;
            }
            set
            {
                this.mTitle = value;
            }
        }

        /// <summary>
        /// Second text line, drawn only for large items. Empty metadata also moves the title and
        /// glyph to the vertical centre of the row.
        /// </summary>
        public String MetaData
        {
            get
            {
                return this.mMetaData;
            }
            set
            {
                this.mMetaData = value;
            }
        }

        public String ToolTipText
        {
            get
            {
                return this.mTooltipText;
            }
            set
            {
                this.mTooltipText = value;
            }
        }

        /// <summary>
        /// Caller-defined payload. DrawItemText draws the metadata line only when the tag is a
        /// ListBoxItemInfo, and that object's mIsBold flag switches the line to a bold font.
        /// </summary>
        public
        Object
        Tag
        {
            get
            {
                return this.mTag;
            }
            set
            {
                this.mTag = value;
            }
        }
        /// <summary>
        /// Base font for both text lines. DrawItemText reads its Name, Size and Unit directly, and
        /// Init does not set it, so it must be assigned before the item is painted.
        /// </summary>
        public
        Font
        TextFont
        {
            get
            {
                return this.mTextFont;
            }
            set
            {
                this.mTextFont = value;
            }
        }

        /// <summary>
        /// Held as a boxed ValueType. Drawing unboxes it with a cast to Color, so only a Color may
        /// be stored here.
        /// </summary>
        public
        ValueType
        TextColor
        {
            get
            {
                return this.mTextColor;
            }
            set
            {
                this.mTextColor = value;
            }
        }

        public BorderTypes BorderType
        {
            get
            {
                return this.mBorderType;
            }
            set
            {
                this.mBorderType = value;
            }
        }
        /// <summary>
        /// Unboxed to Color only when a selected, focused item with a square border is drawn with
        /// visual styles.
        /// </summary>
        public
        ValueType
        BorderColor
        {
            get
            {
                return this.mBorderColor;
            }
            set
            {
                this.mBorderColor = value;
            }
        }

        /// <summary>
        /// Unboxed to Color on every draw and used to fill an unselected row.
        /// </summary>
        public
        ValueType
        BackgroundColor
        {
            get
            {
                return this.mBackgroundColor;
            }
            set
            {
                this.mBackgroundColor = value;
            }
        }

        /// <summary>
        /// The U1 marshalling attributes describe the bool as a single byte for interop; they do
        /// not change managed behaviour.
        /// </summary>
        public bool Selected
        {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return this.mSelected;
            }
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                this.mSelected = value;
            }
        }

        /// <summary>
        /// Affects drawing only under visual styles, where it picks the blue selection colours over
        /// the grey ones.
        /// </summary>
        public bool Focussed
        {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return this.mFocussed;
            }
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                this.mFocussed = value;
            }
        }

        /// <summary>
        /// Gets or sets the item bounds
        /// </summary>
        public
        ValueType Bounds
        {
            // Holds a boxed Size, not a Rectangle: width 0 and a height of 22 or 55, set by
            // ItemType or Init. The row's position comes from DrawItemEventArgs.Bounds instead.
            get
            {
                return this.mBounds;
            }
            set
            {
                this.mBounds = value;
            }
        }
        /// <summary>
        /// Gets or sets the item type
        /// </summary>
        public tagItemTypes ItemType
        {
            get
            {
                return this.mItemType;
            }
            set
            {
                this.mItemType = value;

                // Setting the type also resets mBounds to the matching height and discards any
                // Bounds set earlier. For example, kItemTypeSmall gives Size(0, 22).
                if (value == tagItemTypes.kItemTypeSmall)
                    this.mBounds = new Size(0, kItemHeightSmall);
                else
                    this.mBounds = new Size(0, kItemHeightLarge);
            }
        }
        #endregion - public props -


        #region - protected APIs -
        /// <summary>
        /// Shrinks the event bounds by 1 pixel on each side, rounds the corners with a 2-pixel
        /// radius, then paints. For bounds (0,0,200,55), the path from GetGraphicsPath spans 199 by
        /// 55, and after Inflate(-1,-1) the outline runs from (1,1) to (198,54).
        /// </summary>
        public virtual void DrawItem(DrawItemEventArgs e)
        {
            bool themedRender;

            GraphicsPath boundsPath = this.GetGraphicsPath(e);
            RectangleF itemRect = boundsPath.GetBounds();
            // Only the bounds of this path are needed, so it is released right away.
            boundsPath.Dispose();
            itemRect.Inflate(-1f, -1f);
            GraphicsPath gp = this.CreateRoundRect(itemRect, 2f);
            if ((gp != null) && (e != null))
            {
                // Read once per draw and passed to each painter, so all of them agree on themed or
                // classic colours.
                themedRender = Application.RenderWithVisualStyles;
                this.DrawItemBackground(e, gp, themedRender);
                this.DrawItemBorder(e, gp, themedRender);
                this.DrawItemImage(e);
                this.DrawItemText(e, themedRender);
            }
            if (gp != null)
                gp.Dispose();
        }

        /// <summary>
        /// Base shape for an item: the event rectangle made one pixel narrower. It is virtual, so a
        /// subclass can return another shape, but DrawItem uses only the shape's bounds.
        /// </summary>
        protected virtual
        GraphicsPath
        GetGraphicsPath(DrawItemEventArgs e)
        {
            GraphicsPath gp;
            Rectangle itemRect = e.Bounds;

            gp = new GraphicsPath();
            itemRect.Width--;
            gp.AddRectangle(itemRect);
            return gp;
        }

        protected virtual
        void
        DrawItemBorder(
            DrawItemEventArgs e,
            GraphicsPath gp,
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]bool themed)
        {
            Pen p = null;

            // Without visual styles, the outline is always stroked in the window colour.
            if (themed == false)
            {
                p = new Pen(kNormalBackColor, 1f);
            }
            else
            {
                // In the themed look, a visible outline appears only for a selected item with a
                // square border. It is the item's border colour (blue by default) when focused and
                // grey when not. Every other case strokes in the window colour.
                if ((this.mBorderType == BorderTypes.kSquareBorder) && (this.mSelected != false))
                {
                    if (this.mFocussed != false)
                    {
                        p = new Pen((Color)this.mBorderColor, 1f);
                    }
                    else
                    {
                        p = new Pen(kUnfocusedBorderColor, 1f);
                    }
                }
                else
                {
                    p = new Pen(kNormalBackColor);
                }

            }
            if ((p != null) && (gp != null))
            {
                e.Graphics.DrawPath(p, gp);
            }
            if (p != null)
                p.Dispose();
        }

        /// <summary>
        /// An unselected item is filled once with its background colour. A selected item is first
        /// filled with a flat colour over the rounded path. Then a rectangle 1 pixel smaller on
        /// each side is filled with the state's fill: the system highlight colour in classic mode,
        /// a light-blue gradient when focused, or a grey gradient when not.
        /// </summary>
        protected virtual
        void
        DrawItemBackground(
            DrawItemEventArgs e,
            GraphicsPath gp,
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]bool themed)
        {

            LinearGradientBrush lgb;
            if (gp != null)
            {
                RectangleF rect;

                rect = gp.GetBounds();
                // Created for every item, but a selected item disposes it before use and replaces
                // it below.
                lgb = new LinearGradientBrush(rect, (Color)this.mBackgroundColor, (Color)this.mBackgroundColor, LinearGradientMode.Vertical);

                if (this.mSelected != false)
                {
                    rect = gp.GetBounds();
                    lgb.Dispose();

                    if (themed == false)
                        lgb = new LinearGradientBrush(rect, kNormalBackColor, kNormalBackColor, LinearGradientMode.Vertical);
                    else if( this.mFocussed != false)
                    {
                        lgb = new LinearGradientBrush(rect, kSelectedBackColor1, kSelectedBackColor1, LinearGradientMode.Vertical);
                    }
                    else
                    {
                        lgb = new LinearGradientBrush(rect, kUnfocusedBackColor1, kUnfocusedBackColor1, LinearGradientMode.Vertical);
                    }

                    if (lgb != null)
                    {
                        e.Graphics.FillPath(lgb, gp);
                    }
                }

                if (this.mSelected != false)
                {
                    rect = gp.GetBounds();
                    // The 1-pixel inset lets the flat fill from the first pass show as a thin rim
                    // between the gradient and the border.
                    rect.Inflate(-1f, -1f);
                    lgb.Dispose();
                    if (themed == false)
                    {
                        lgb = new LinearGradientBrush(rect, SystemColors.Highlight, SystemColors.Highlight, LinearGradientMode.Vertical);
                    }
                    else if (this.mFocussed != false)
                    {
                        lgb = new LinearGradientBrush(rect, kSelectedBackColor1, kSelectedBackColor2, LinearGradientMode.Vertical);
                    }
                    else
                    {
                        lgb = new LinearGradientBrush(rect, kUnfocusedBackColor1, kUnfocusedBackColor2, LinearGradientMode.Vertical);
                    }
                }

                // For an unselected row, rect and lgb still hold the full path bounds and the
                // item's background colour (the window colour by default). The fill then clears the
                // row to the plain background.
                if (lgb != null)
                {
                    e.Graphics.FillRectangle(lgb, rect);
                    lgb.Dispose();
                }
            }
        }
        /// <summary>
        /// Lays out the title and, for large items, the metadata line, using fixed pixel offsets
        /// from the event bounds. Small items get a single regular-weight title, centred vertically
        /// and starting 22 pixels in. Large items get a bold title 1.75 points larger than
        /// TextFont, starting 40 pixels in, with the metadata underneath.
        /// </summary>
        protected virtual
        void
        DrawItemText(
            DrawItemEventArgs e,
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]bool themed)
        {
            SolidBrush sb;

            Color titleTextColor = (Color)this.mTextColor;

            // In classic mode a selected row sits on the system highlight colour. The title turns
            // white when that colour's brightness is 0.5 or less; a lighter highlight keeps the
            // item's text colour.
            if ((themed == false) && (this.mSelected != false))
            {                
                if (SystemColors.Highlight.GetBrightness() <= 0.5f)
                {
                    titleTextColor = Color.White;
                }
            }

            sb = new SolidBrush(titleTextColor);

            if (sb != null)
            {

                bool isSmall = this.mItemType == tagItemTypes.kItemTypeSmall;

                // EllipsisWord trims overflowing text at a word boundary and adds an ellipsis.
                // This format is used for the small title and the metadata line, but the large
                // title is drawn without it.
                StringFormat stringFormat = new StringFormat();
                if (stringFormat != null)
                {
                    stringFormat.Trimming = StringTrimming.EllipsisWord;

                    if (isSmall)
                    {
                        stringFormat.LineAlignment = StringAlignment.Center;
                    }

                    Rectangle textBounds = new Rectangle();

                    if (this.mTitle != String.Empty)
                    {

                        Rectangle titleBounds = new Rectangle();

                        // Small items use the full row height. Large items use an 18-pixel band,
                        // either near the top at y+2 or centred when there is no metadata. For a
                        // 55-pixel row, the centred band starts at y + 27 - 10 = y + 17.
                        if (isSmall)
                        {
                            titleBounds = new Rectangle(e.Bounds.X + 22, e.Bounds.Y, e.Bounds.Width - 45, e.Bounds.Height);
                        }
                        else
                        {
                            if (this.mMetaData == String.Empty)
                            {
                                titleBounds = new Rectangle(e.Bounds.X + 40, e.Bounds.Y + ((e.Bounds.Height / 2) - 10), e.Bounds.Width - 45, 18);
                            }
                            else
                            {
                                titleBounds = new Rectangle(e.Bounds.X + 40, e.Bounds.Y + 2, e.Bounds.Width - 45, 18);
                            }
                        }

                        FontStyle fs;

                        if (isSmall)
                        {
                            fs = FontStyle.Regular;
                        }
                        else
                        {
                            fs = FontStyle.Bold;
                        }

                        float fSize;

                        if (isSmall)
                        {
                            fSize = this.mTextFont.Size;
                        }
                        else
                        {
                            fSize = (float)(this.mTextFont.Size + 1.75);
                        }

                        // A new font is built on each draw from TextFont's name and unit, then
                        // disposed after drawing.
                        Font titleFont = new Font(this.mTextFont.Name, fSize, fs, this.mTextFont.Unit);

                        if (titleFont != null)
                        {
                            if (isSmall != false)
                            {
                                e.Graphics.DrawString(this.mTitle, titleFont, sb, titleBounds, stringFormat);
                            }
                            else
                            {
                                e.Graphics.DrawString(this.mTitle, titleFont, sb, titleBounds);
                            }
                            titleFont.Dispose();
                        }
                    }


                    if ((isSmall == false) && (this.mMetaData != String.Empty))
                    {

                        // Metadata fills the rest of the row below the title, starting 22 pixels
                        // down and 29 pixels shorter than the row. For a 55-pixel row that is 26
                        // pixels high.
                        textBounds = new Rectangle(e.Bounds.X + 40, e.Bounds.Y + 22, e.Bounds.Width - 45, e.Bounds.Height - 29);
                        Font descFont = this.mTextFont;
                        // The metadata line is drawn only when Tag is a ListBoxItemInfo; any other
                        // tag, including null, leaves it blank.
                        ListBoxItemInfo info = this.mTag as ListBoxItemInfo;
                        if ((descFont != null) && (info != null))
                        {
                            if (info.mIsBold != false)
                            {
                                descFont = new Font(descFont.FontFamily, descFont.Size, FontStyle.Bold);
                            }

                            // Under visual styles the brush is replaced with kDescTextColor. In
                            // classic mode the metadata keeps the title's colour, including the
                            // white used on a dark highlight.
                            if (themed != false)
                            {
                                sb.Dispose();
                                sb = new SolidBrush(kDescTextColor);
                            }

                            if (sb != null)
                            {
                                e.Graphics.DrawString(this.mMetaData, descFont, sb, textBounds, stringFormat);
                            }
                            // Only a bold copy created above is disposed; TextFont itself stays
                            // with the item.
                            if (descFont != this.mTextFont)
                                descFont.Dispose();
                        }
                    }
                    stringFormat.Dispose();
                }
                sb.Dispose();
            }
        }

        protected
        virtual
        void
        DrawItemImage(DrawItemEventArgs e)
        {
            // The glyph sits 4 pixels from the left and top of the row, but is centred vertically
            // when the item is small or has no metadata. For a 55-pixel row and a 32-pixel image,
            // y = top + 27 - 16 = top + 11.
            if (this.mIcon != null)
            {
                int y = e.Bounds.Y + 4;

                if ((this.mItemType == tagItemTypes.kItemTypeSmall) || (this.mMetaData == String.Empty))
                {
                    int height = (this.mIcon == null) ? 32 : this.mIcon.Height;
                    y = e.Bounds.Y + ((e.Bounds.Height / 2) - (height / 2));
                }

                int imgHeight = (this.mIcon == null) ? 32 : this.mIcon.Height;
                int imgWidth = (this.mIcon == null) ? 32 : this.mIcon.Width;

                Rectangle img = new Rectangle(e.Bounds.X + 4, y, imgWidth, imgHeight);

                e.Graphics.DrawImage(this.mIcon, img);
            }
        }

        /// <summary>
        /// Shared initialiser for all constructors. It always resets the item to large with a
        /// 55-pixel height and clears selection and focus. TextFont and ToolTipText are left unset.
        /// </summary>
        protected
        virtual
        void
        Init(
            Image icon,
            String title,
            String metadata,
            Object tag,
            BorderTypes borderStyle,
            Color borderColor,
            Color backgroundColor,
            Color textColor)
        {
            this.mIcon = icon;
            this.mTitle = title;
            this.mMetaData = metadata;
            this.mTag = tag;
            this.mBorderType = borderStyle;
            this.mBorderColor = borderColor;
            this.mBackgroundColor = backgroundColor;
            this.mTextColor = textColor;
            this.mItemType = tagItemTypes.kItemTypeLarge;
            this.mBounds = new Size(0, kItemHeightLarge);
            this.mFocussed = false;
            this.mSelected = false;
            this.mBounds = new Size(0, kItemHeightLarge);
        }

        protected
        virtual
        void
        Init(
            Image icon,
            String title,
            String metadata,
            Object tag)
        {
            Init(icon, title, metadata, tag, BorderTypes.kSquareBorder, kSelectedBorderColor, kNormalBackColor, kTitleTextColor);
        }

        protected
        virtual
        void
        Init()
        {
            Init(null, String.Empty, String.Empty, null, BorderTypes.kSquareBorder, kSelectedBorderColor, kNormalBackColor, kTitleTextColor);
        }
        #endregion - protected APIs -


        #region - private APIs -
        private
        void
        ClearIcon()
        {
        }

        /// <summary>
        /// Builds a closed rounded rectangle from four straight edges joined by quarter-circle arcs
        /// of the given radius, going clockwise from the top edge. GDI+ angles start at 3 o'clock
        /// and grow clockwise, so 270, 0, 90 and 180 start the top-right, bottom-right, bottom-left
        /// and top-left corners. With rect (1,1,197,53) and radius 2, the top edge runs from x=3 to
        /// x=194, and the top-right arc fills a 4-by-4 box at (194,1).
        /// </summary>
        private GraphicsPath CreateRoundRect(RectangleF rect, float radius)
        {
            GraphicsPath roundRect = new GraphicsPath();

            float x = rect.X;
            float y = rect.Y;
            float width = rect.Width;
            float height = rect.Height;
            float right = x + width;
            float diameter = radius * 2f;
            float arcX = right - diameter;
            float lineStartX = x + radius;

            roundRect.AddLine(lineStartX, y, arcX, y);
            roundRect.AddArc(arcX, y, diameter, diameter, 270f, 90f);
            float bottom = y + height;
            float arcY = bottom - diameter;
            float lineStartY = y + radius;
            roundRect.AddLine(right, lineStartY, right, arcY);
            roundRect.AddArc(arcX, arcY, diameter, diameter, 0f, 90f);
            roundRect.AddLine(arcX, bottom, lineStartX, bottom);
            roundRect.AddArc(x, arcY, diameter, diameter, 90f, 90f);
            roundRect.AddLine(x, arcY, x, lineStartY);
            roundRect.AddArc(x, y, diameter, diameter, 180f, 90f);
            roundRect.CloseFigure();
            return roundRect;
        }

        #endregion - private APIs -

        protected virtual
        void
        Dispose([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing)
        {
        }


        #region - private members -
        private Image mIcon;
        private String mTitle;
        private String mMetaData;
        private String mTooltipText;
        private Object mTag;
        private Font mTextFont;
        /// <summary>
        /// mTextColor, mBorderColor and mBackgroundColor hold boxed Color values, and mBounds holds
        /// a boxed Size. The properties return them unchanged, and the draw code casts them back.
        /// </summary>
        private ValueType mTextColor;
        private BorderTypes mBorderType;
        private ValueType mBorderColor;
        private ValueType mBackgroundColor;
        private bool mSelected;
        private bool mFocussed;
        private ValueType mBounds;
        private tagItemTypes mItemType;
        #endregion - private members -

    }
}
