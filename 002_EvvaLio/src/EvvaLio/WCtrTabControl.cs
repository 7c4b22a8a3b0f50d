using System;
using System.Runtime.CompilerServices;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Security.Permissions;

namespace EvvaLio
{
    /// <summary>
    /// Owner-drawn tab control with rounded, gradient-filled tabs.
    /// </summary>
    public class WCtrTabControl : System.Windows.Forms.TabControl
    {
        /// <summary>
        /// Selects which colour GetTabColor returns; system/user pairs drive the tab fill and
        /// border, text pairs drive the label.
        /// </summary>
        public enum TabColorType
        {
            kSystemLight,
            kSystemDark,
            kUserLight,
            kUserDark,
            kTabTextNormal,
            kTabTextSelected
        };

        private static Color kSysTabLight = Color.SteelBlue;
        private static Color kSysTabDark = Color.MidnightBlue;
        private static Color kUserTabLight = Color.FromArgb(51, 140, 87);
        private static Color kUserTabDark = Color.FromArgb(29, 78, 48);
        private static Color kTabTextColNormal = Color.White;
        private static Color kTabTextColSelected = Color.FromArgb(255, 228, 74);

        private Color mSysTabLight = kSysTabLight;
        private Color mSysTabDark = kSysTabDark;
        /// <summary>
        /// User tab colours start as the system colours, not the kUserTab values, so user tabs look
        /// like system tabs until SetUserTabColors is called.
        /// </summary>
        private Color mUserTabLight = kSysTabLight;
        private Color mUserTabDark = kSysTabDark;
        private Color mTabTextColNormal = kTabTextColNormal;
        private Color mTabTextColSelected = kTabTextColSelected;
        private Font mTabTextFont =
                new Font(new FontFamily("Verdana"), 9.0f, FontStyle.Bold);

        /**
         * Constructor.
         */
        public WCtrTabControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }


        #region

        /// <summary>
        /// 0x000F is WM_PAINT. Invalidating on every paint message makes the whole control repaint
        /// each time, so hover highlights follow the mouse without tracking mouse events.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override /*virtual*/ void WndProc(ref Message message)
        {
            if (message.Msg == 0x000F)
            {
                //WM_PAINT
                this.Invalidate();
            }
            // The base handler must still run so the paint message is processed and OnPaint is
            // raised.
            base.WndProc(ref message);
        }

        #endregion


        #region Event Handlers

        /**
         * Override to do our own drawing.
         */
        protected override /*virtual*/ void OnPaint(PaintEventArgs e)
        {
            // The base paint runs first, so the tabs drawn below end up on top of anything it
            // draws.
            base.OnPaint(e);

            // Paint all the tabs.
            PaintAllTheTabs(e);
        }

        #endregion

        #region Event Handlers

        protected override /*virtual*/ void OnPaintBackground(PaintEventArgs e)
        {
            // The parent paints behind the control, so the tab strip shows the parent's background
            // through the transparent BackColor.
            this.InvokePaintBackground(this.Parent, e);
        }


        #endregion

        #region Drawing

        /**
         * Run through the tabs and paint each one.
         */
        protected void PaintAllTheTabs(PaintEventArgs e)
        {
            // With no tabs nothing is drawn and GetTabRect is never called.
            if (this.TabCount > 0)
            {
                for (int i = 0; i < this.TabCount; i++)
                    PaintTab(e, i);
            }
        }

        /**
         * Paints the tab at position INDEX in the list.  All
         * the tab drawing functions are called from here.
         */
        protected void PaintTab(PaintEventArgs e, int index)
        {
            GraphicsPath path = GetPath(index);
            Graphics graph = e.Graphics;
            Rectangle clipBounds = e.ClipRectangle;

            Rectangle tabBounds = GetTabRect(index);

            // Only re-paint those tabs which need repainting.
            if (tabBounds.IntersectsWith(clipBounds))
            {
                // Order matters: fill, then border over the fill's edge, then text on top.
                PaintTabBackground(graph, index, path);
                PaintTabBorder(graph, index, path);
                PaintTabText(graph, index);
            }
            path.Dispose();
        }

        /// <summary>
        /// Implement the tab background fill.
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="index"></param>
        /// <param name="path"></param>
        protected void PaintTabBackground(Graphics graph, int index,
            GraphicsPath path)
        {
            Rectangle tabBounds = GetTabRect(index);

            // The selected tab runs dark at the top to light at the bottom; the others run light
            // to dark, so the selection reads as inverted.
            if (index == this.SelectedIndex)
            {
                // Gradient fill for selected tab.
                LinearGradientBrush fillBrush;
                if (IsSystemTab(index))
                {
                    fillBrush = new LinearGradientBrush(tabBounds,
                        mSysTabDark, mSysTabLight,
                        LinearGradientMode.Vertical);
                }
                else
                {
                    fillBrush = new LinearGradientBrush(tabBounds,
                        mUserTabDark, mUserTabLight,
                        LinearGradientMode.Vertical);
                }
                graph.FillPath(fillBrush, path);
                fillBrush.Dispose();
            }
            else
            {
                // Also Gradient fill, but reverse colors are used.
                LinearGradientBrush fillBrush;
                if (IsSystemTab(index))
                {
                    fillBrush = new LinearGradientBrush(tabBounds,
                        mSysTabLight, mSysTabDark,
                        LinearGradientMode.Vertical);
                }
                else
                {
                    fillBrush = new LinearGradientBrush(tabBounds,
                        mUserTabLight, mUserTabDark,
                        LinearGradientMode.Vertical);
                }
                graph.FillPath(fillBrush, path);
                fillBrush.Dispose();
            }

            // Highlite if the mouse cursor is hovering over the tab.
            Point mousePos = System.Windows.Forms.Cursor.Position;
            Point clientMousePos = this.PointToClient(mousePos);
            // The cursor position is read at paint time, so the highlight is only as current as
            // the last repaint.
            if (tabBounds.Contains(clientMousePos))
            {
                // With a single page there is nothing to choose between, so no hover highlight is
                // drawn.
                if (HotTrack && TabPages.Count > 1)
                {
                    // Alpha 50 of 255 gives roughly a 20% white wash over the gradient.
                    SolidBrush highliteBrush =
                        new SolidBrush(Color.FromArgb(50, Color.White));
                    graph.FillPath(highliteBrush, path);
                    highliteBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// Draw the simple round border around the tab.
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="index"></param>
        /// <param name="path"></param>
        protected void PaintTabBorder(Graphics graph, int index,
            GraphicsPath path)
        {
            // Anti-aliasing smooths the rounded corners of the outline.
            graph.SmoothingMode = SmoothingMode.AntiAlias;
            Pen p;
            Rectangle tabBounds = GetTabRect(index);

            if (index == this.SelectedIndex)
            {
                LinearGradientBrush borderBrush;
                if (IsSystemTab(index))
                {
                    borderBrush = new LinearGradientBrush(tabBounds,
                            mSysTabDark, mSysTabLight,
                            LinearGradientMode.Vertical);
                }
                else
                {
                    borderBrush = new LinearGradientBrush(tabBounds,
                            mUserTabDark, mUserTabLight,
                            LinearGradientMode.Vertical);
                }
                p = new Pen(borderBrush, 1.0f);
                graph.DrawPath(p, path);
                p.Dispose();
                borderBrush.Dispose();
            }
            else
            {
                // Also Gradient fill, but reverse colors are used.
                LinearGradientBrush borderBrush;
                if (IsSystemTab(index))
                {
                    borderBrush = new LinearGradientBrush(tabBounds,
                        mSysTabLight, mSysTabDark,
                        LinearGradientMode.Vertical);
                }
                else
                {
                    borderBrush = new LinearGradientBrush(tabBounds,
                        mUserTabLight, mUserTabDark,
                        LinearGradientMode.Vertical);
                }
                p = new Pen(borderBrush, 1.0f);
                graph.DrawPath(p, path);
                p.Dispose();
                borderBrush.Dispose();
            }

            // Highlite border if the mouse cursor is hovering over the tab.
            Point mousePos = Cursor.Position;
            Point clientMousePos = this.PointToClient(mousePos);
            if (tabBounds.Contains(clientMousePos))
            {
                if (HotTrack && TabPages.Count > 1)
                {
                    SolidBrush highliteBrush =
                        new SolidBrush(Color.FromArgb(50, Color.White));
                    p = new Pen(highliteBrush, 1.0f);
                    graph.DrawPath(p, path);
                    p.Dispose();
                    highliteBrush.Dispose();
                }
            }
            // Restore smoothing since it affects text drawing.
            graph.SmoothingMode = SmoothingMode.None;
        }

        /**
         * Draw the text of the tab, also handles text color.
         */
        protected void PaintTabText(Graphics graph, int index)
        {
            Rectangle bounds = GetTabRect(index);
            // Text is inset 2 px from the left and top and loses 6 px of width, so the ellipsis
            // appears before the label reaches the tab edge.
            Rectangle textBounds = new Rectangle(bounds.Left + 2,
                bounds.Top + 2, bounds.Width - 6, bounds.Height);
            String tabText = TabPages[index].Text;

            // NoWrap with EllipsisCharacter keeps each label on one line and ends long text with
            // "…".
            StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            sf.Trimming = StringTrimming.EllipsisCharacter;

            SolidBrush textBrush;
            // With only one page the selected colour is not used, so a lone tab keeps the normal
            // text colour.
            if (index == this.SelectedIndex &&
                TabPages.Count > 1)
            {
                textBrush = new SolidBrush(mTabTextColSelected);
            }
            else
            {
                textBrush = new SolidBrush(mTabTextColNormal);
            }

            graph.DrawString(tabText, mTabTextFont, textBrush, textBounds, sf);
            textBrush.Dispose();
            sf.Dispose();
        }


        /**
         * Returns a Path that outlines the tab in question.
         */
        protected GraphicsPath GetPath(int index)
        {
            // Begin new path.
            GraphicsPath path = new GraphicsPath();
            path.Reset();

            Rectangle tabBounds = GetTabRect(index);
            // The path is one pixel narrower on each side, leaving a gap between neighbouring
            // tabs.
            tabBounds.Inflate(-1, 0);

            float left = tabBounds.Left;
            float top = tabBounds.Top;
            // Height grows by one pixel so the open bottom reaches the page edge.
            float height = tabBounds.Height+1.0f;
            float width = tabBounds.Width-1.0f;

            float rightMostPos = width + left;
            float bottomMostPos = height + top;

            // Curvy corner size around 6 pixels wide.
            float cornerSize = 6.0f;
            // The straight sides stop half a corner size below the top, where the arcs begin.
            float sideTop = top + 0.5f * cornerSize;

            // The path runs up the left side, across the top and down the right; it is never
            // closed, so no border is drawn along the bottom.
            path.AddLine(left, bottomMostPos, left, sideTop);
            path.AddArc(left, top, cornerSize, cornerSize, 180, 90);

            // Example: left 10, width 140 gives a right edge of 150 and a right arc starting at
            // 144.
            float rightArc = rightMostPos - cornerSize;
            path.AddLine(left+0.5f*cornerSize, top, rightArc, top);
            path.AddArc(rightArc, top, cornerSize, cornerSize, 270, 90);

            path.AddLine(rightMostPos, sideTop, rightMostPos, bottomMostPos);

            return path;
        }


        #endregion

        #region Public API

        /// <summary>
        /// Adds a user or system tab.
        /// </summary>
        /// <param name="tabSettings">Key, text, tooltip and whether the tab has the system-look</param>
        public void AddTab(TabSettings tabSettings)
        {
            // Layout is suspended while the page is configured so it is laid out once, when it is
            // added.
            TabPage newTabPage = new TabPage();
            this.SuspendLayout();

            newTabPage.Name = tabSettings.mKey;
            newTabPage.Text = tabSettings.mText;
            // The Tag holds the system flag as a boxed bool; IsSystemTab reads it back, and a page
            // added without a bool Tag counts as a system tab.
            newTabPage.Tag = tabSettings.mIsSystemTab;
            newTabPage.ToolTipText = tabSettings.mToolTip;

            this.Controls.Add(newTabPage);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Set the tab control's general appearance, using four colors:
        /// two for system tabs and two for user tabs.
        /// </summary>
        /// <param name="light">Lighter color</param>
        /// <param name="dark">Darker color</param>
        public void SetSystemTabColors(Color light, Color dark)
        {
            mSysTabLight = light;
            mSysTabDark = dark;
        }

        /// <summary>
        /// Set the tab control's general appearance, using four colors:
        /// two for system tabs and two for user tabs.
        /// </summary>
        /// <param name="light">Lighter color</param>
        /// <param name="dark">Darker color</param>
        public void SetUserTabColors(Color light, Color dark)
        {
            mUserTabLight = light;
            mUserTabDark = dark;
        }

        public void SetTabTextColors(Color normal, Color selected)
        {
            mTabTextColNormal = normal;
            mTabTextColSelected = selected;
        }

        public void SetTabTextFont(Font newFont)
        {
            mTabTextFont = newFont;
        }

        public Color GetTabColor(TabColorType elementCol)
        {
            switch (elementCol)
            {
                case TabColorType.kSystemLight:
                    return mSysTabLight;
                case TabColorType.kSystemDark:
                    return mSysTabDark;
                case TabColorType.kUserLight:
                    return mUserTabLight;
                case TabColorType.kUserDark:
                    return mUserTabDark;
                case TabColorType.kTabTextNormal:
                    return mTabTextColNormal;
                case TabColorType.kTabTextSelected:
                    return mTabTextColSelected;
            }
            // Fallback for a value outside the defined members.
            return mSysTabLight;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {	
            this.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.HotTrack = true;

            this.BackColor = System.Drawing.Color.Transparent;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            this.ResizeRedraw = true;
            this.ItemSize = new System.Drawing.Size(154, 30);
        }

        #endregion

        /// <summary>
        /// Returns the flag of the first page whose Name matches; an unknown key counts as a system
        /// tab.
        /// </summary>
        public bool IsSystemTab(String key)
        {
            for (int i = 0; i < TabCount; i++)
            {
                TabPage page = (TabPage)GetControl(i);
                if (page == null) continue;

                if (page.Name == key)
                {
                    // A Tag that is not a bool, for example on pages not added through AddTab,
                    // counts as a system tab.
                    return (page.Tag as bool?) ?? true;
                }
            }
            return true;
        }

        /// <summary>
        /// A missing page at this index, or one without a bool Tag, counts as a system tab.
        /// </summary>
        public bool IsSystemTab(int index)
        {
            TabPage tabPage = (TabPage)GetControl(index);
            if (tabPage == null)
            {
                return true;
            }
            return (tabPage.Tag as bool?) ?? true;
        }

        /// <summary>
        /// pt is in client coordinates. Returns -1 when no tab contains the point or there are no
        /// tabs.
        /// </summary>
        public int GetTabAtPoint(Point pt)
        {
            if (this.TabCount > 0)
            {
                for (int i = 0; i < this.TabCount; i++)
                {
                    Rectangle tabBounds = GetTabRect(i);
                    if (tabBounds.Contains(pt))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Both paths forward the same disposing flag to the base class.
        /// </summary>
        protected override /*virtual*/ void Dispose(bool disposing)
        {
            if (disposing)
            {
                try {
                    mTabTextFont.Dispose();
                }
                finally {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

    }

}
