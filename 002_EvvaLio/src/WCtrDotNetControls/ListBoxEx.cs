using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace WCtrDotNetControls
{
    class ListBoxEx : ListBox
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tooltip">tooltip control we use ourself</param>
        public ListBoxEx(ToolTip tooltip)
        {
            // -1 means no current, previous or hovered item.
            mPreviousIndex = -1;
            mCurrentIndex = -1;
            mCurrentHoverItem = -1;
            mItemCache = new ArrayList();

            // The tooltip is shared with the caller and is hidden here on selection, click and
            // when the mouse leaves an item.
            mToolTip = tooltip;
            try
            {
                InitializeComponent();
            }
        	catch(Exception)
        	{
        		// manuall disposing, cause the destructor never called
        		// if an exception comes here.
        		Dispose(true);
        	}
        }

        public void InitializeComponent()
        {
           this.SuspendLayout();

		   this.DrawMode = DrawMode.OwnerDrawVariable;
		   this.BorderStyle = BorderStyle.None;
		   this.BackColor = SystemColors.Window;
		   this.DoubleBuffered = true;
		   ItemType = tagItemTypes.itInstall;

           this.ResumeLayout(false);
		}


		#region items
        /// <summary>
        /// add an item
        /// </summary>
        /// <param name="lbi"></param>
        public void AddItem(ListBoxItemEx lbi)
        {
            // initialise the listboxitem
            lbi.TextFont = this.Font;
            // Each item takes the list's font and ItemType at the time it is added; changing them
            // later does not update items already added.
            lbi.ItemType = ItemType;
            // add instance to cache
            BeginUpdate();
            try
            {
                // The cache and Items must stay at the same indices, because every lookup goes by
                // index into mItemCache while the list draws from Items.
                mItemCache.Add(lbi);
                // add title to item list
                Items.Add(lbi.Title);
            }
            finally
            {
                EndUpdate();
            }
        }

		/// <summary>
		/// add all items of the ArrayList
		/// </summary>
		/// <param name="lbItems"></param>
        public void AddRange(ArrayList lbItems)
        {
            try
            {
                BeginUpdate();
                for (int i = 0; i < lbItems.Count; i++)
                {
                    if (lbItems[i] != null)
                    {
                        ListBoxItemEx lbi = lbItems[i] as ListBoxItemEx;
                        if (lbi != null)
                        {
                            AddItem(lbi);
                        }
                    }
                }
            }
            finally
            {
                // If an item fails to add, the rest of the range is not added and the error goes
                // to the caller; the list is redrawn either way.
                EndUpdate();
            }
        }

        /// <summary>
        /// Remove an item
        /// </summary>
        /// <param name="index"></param>
        public void RemoveItem(int index)
        {
            /// to avoid flicker
            if ((index >= 0) && (index < mItemCache.Count))
            {
                BeginUpdate();
                // The cache entry and the list entry are removed together so the indices stay
                // aligned.
                mItemCache.RemoveAt(index);
                this.Items.RemoveAt(index);
                EndUpdate();
                // The stored index is reset, but SelectedIndex from the base list is not changed
                // here.
                mCurrentIndex = -1;
            }
        }

        public void RemoveItem()
        {
            // Removes the item last reported through OnSelectedIndexChanged; nothing happens when
            // no item is selected.
            if ((mCurrentIndex >= 0) && (mCurrentIndex < mItemCache.Count))
            {
                BeginUpdate();
                mItemCache.RemoveAt(mCurrentIndex);
                this.Items.RemoveAt(mCurrentIndex);
                EndUpdate();
                mCurrentIndex = -1;
            }
        }

        /// <summary>
        /// Remove all items from ListBox
        /// </summary>
        public void ClearAllItems()
        {
            BeginUpdate();
            mItemCache.Clear();
            this.Items.Clear();
            EndUpdate();
            mCurrentIndex = -1;
        }

        /// <summary>
        /// forces a invalidate to the item represented by the
        /// parameter
        /// </summary>
        /// <param name="index">the index to invalidate</param>
        public void InvalidateItem(int index)
        {
            if ((index >= 0) && (index < mItemCache.Count))
            {
                Rectangle rect = GetItemRectangle(index);
                // The rectangle is grown by one pixel each side so that painting drawn on the
                // edges is also repainted.
                rect.Inflate(1, 1);
                this.Invalidate(rect);
            }
        }

        /// <summary>
        /// returns the ListBoxItemEx stored at the cursor position.
        /// </summary>
        /// <param name="pt">the position in client coordinate where the ListBoxItemEx should be searched.</param>
        /// <returns>the searched ListBoxItemEx</returns>
        public ListBoxItemEx GetItemAt(Point pt)
        {
            try
            {
                Rectangle rect = ClientRectangle;
                if (!rect.Contains(pt))
                {
                    return null;
                }

                // you need to substract the unseen top items
                // since they are not known, due to the absolute
                // positioning
                int id = pt.Y / ItemHeight;
                id = TopIndex + id;

                // Points below the last item fall past the cache and give null rather than an
                // item.
                if ((id >= 0) && (id < mItemCache.Count))
                {
                    return mItemCache[id] as ListBoxItemEx;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }


        /// <summary>
        /// manually allows to get an item by its position;
        /// no coordinates required in here
        /// </summary>
        /// <param name="id">id of the item</param>
        /// <returns></returns>
        public ListBoxItemEx GetItemAt(int id)
        {
            try
            {
                if ((id >= 0) && (id < mItemCache.Count))
                {
                    return mItemCache[id] as ListBoxItemEx;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// returns the Index of an item in the item list
        /// </summary>
        /// <param name="pt">the position in client coordinates where the item should be searched</param>
        /// <returns>the index of the searched item</returns>
        public int GetItemIndexAt(Point pt)
        {
            try
            {
                Rectangle rect = ClientRectangle;
                if (!rect.Contains(pt))
                {
                    return -1;
                }

                // you need to substract the unseen top items
                // since they are not known, due to the absolute
                // positioning
                int id = pt.Y / ItemHeight;
                // Example: with ItemHeight 20 and TopIndex 5, a point at Y = 47 is row 2, so index
                // 7.
                id = TopIndex + id;

                if ((id >= 0) && (id < mItemCache.Count))
                {
                    return id;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        ///  returns the number of items in the cache
        /// </summary>
        /// <returns>number of items</returns>
        public int GetNumberOfItems()
        {
            return mItemCache.Count;
        }
		#endregion

		#region events
        /// <summary>
		/// This function is called when the selection changes inside the
		/// ListBox.
		/// </summary>
		/// <param name="e"></param>
    	protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// this object stores the currently selected index
			mPreviousIndex = mCurrentIndex;

			// call base
			base.OnSelectedIndexChanged(e);

			// get the selected index
            mCurrentIndex = SelectedIndex;

			// hide tooltip
			mToolTip.Hide(this);
		}

        #region dialogbase events
        /// <summary>
        /// This function is called when the ListBox is resized.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // in case of flicker change to Suspendlayout/Resumelayout
            this.SuspendLayout();

            // call base
            base.OnResize(e);

            // invalidate all items
            for (int i = 0; i < mItemCache.Count; i++)
            {
                // Every item is repainted on resize, since item drawing may depend on the width.
                InvalidateItem(i);
            }
            this.ResumeLayout();
        }

        #region mouse stuff

        /// <summary>
        /// Is called by MouseMove-Events.
        /// </summary>
        /// <param name="e">event parameter</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // call base
            base.OnMouseMove(e);

            try
            {
                // is there an item at cursor position?
                // reconstruct the necessary objects
                Point loc = new Point(e.X, e.Y);
                // get the item
                ListBoxItemEx pItem = GetItemAt(loc);

                // get the item index
                int cIndex = GetItemIndexAt(loc);


                if ((pItem != null) && (cIndex != -1))
                {
                    // is the current hover item equal to the one
                    // under the mouse?
                    if (cIndex == mCurrentHoverItem)
                    {
                        // yes, do nothing
                        return;
                    }
                    else
                    {
                        // no, update tooltip
                        mToolTip.Hide(this);
                        // An item with empty tooltip text clears the text the previous item set.
                        if (pItem.ToolTipText != "")
                        {
                            mToolTip.SetToolTip(this, pItem.ToolTipText);
                        }
                        else
                        {
                            mToolTip.SetToolTip(this, "");
                        }
                        // update hover item
                        mCurrentHoverItem = cIndex;
                        return;
                    }
                }
                else
                {
                    // there is no selected item at the moment
                    // hide the tooltip
                    mToolTip.Hide(this);
                    mCurrentHoverItem = -1;
                }
            }
            catch (Exception exp)
            {
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Right)
            {
                // check if we have the focus
                if (!this.Focused)
                {
                    // The focus is taken first so that the item drawn next shows focused.
                    this.Focus();
                }
                // right click select items
                Point pt = new Point(e.X, e.Y);
                // A click below the last item sets SelectedIndex to -1, which clears the
                // selection.
                this.SelectedIndex = GetItemIndexAt(pt);
            }

            mToolTip.Hide(this);
        }
        #endregion
        #endregion
		#endregion

        #region draw stuff

        /// <summary>
        /// handles redraw of single listboxitem
		/// </summary>
		/// <param name="e"></param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
			// call base-class
			base.OnDrawItem(e);

            try
            {
                // check boundaries
                if ((e.Index >= 0) && (e.Index < mItemCache.Count))
                {
                    ListBoxItemEx pItem = mItemCache[e.Index] as ListBoxItemEx;
                    if (pItem != null)
                    {
                        // check if selected
                        if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                        {
                            pItem.Selected = true;
                        }
                        else
                        {
                            pItem.Selected = false;
                        }

                        // check if focussed
                        if (this.Focused)
                        {
                            pItem.Focussed = true;
                        }
                        else
                        {
                            pItem.Focussed = false;
                        }

                        // set smoothing mode to antialias
                        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

                        // draw item
                        pItem.DrawItem(e);
                    }
                }
            }
            catch (Exception exp)
            {
                System.Diagnostics.Debug.Print(exp.ToString());
            }
        }
        #endregion

		#region member variables

        /// <summary>
        /// eventhandler for clicks on a single listboxitem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ListItemClickEventHandler(Object sender, ListBoxItemEventArgs e);
        public event ListItemClickEventHandler ListItemClick;
        protected void OnListItemClick(Object sender, ListBoxItemEventArgs e)
        {
            if (ListItemClick != null)
            {
                ListItemClick(sender, e);
            }
        }

        /// <summary>
        /// Indicates the type of this ListBoxEx object.
        /// Depending on this param the buttons/text and
        /// maybe other UI elements are drawn in a different
        /// way.
        /// </summary>
		private tagItemTypes mType;
		private int mPreviousIndex;
		private int mCurrentIndex;
		private int mCurrentHoverItem;
		private ArrayList mItemCache;
		private ToolTip mToolTip;
		#endregion

		#region properties

        /// <summary>
        /// turns mouse wheel messages into single line
        /// scroll messages for the list.
        /// </summary>
        /// <param name="message"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, UnmanagedCode = true)]
        protected override void WndProc(ref Message message)
        {
            IntPtr SB_LINEUP = new IntPtr(0);
            IntPtr SB_LINEDOWN = new IntPtr(1);

            const Int32 WM_VSCROLL = 0x0115;
            const Int32 WM_MOUSEWHEEL = 0x020A;

            // Each wheel message moves the list by exactly one line, whatever the wheel delta or
            // the system scroll setting, and the base handler never sees it.
            if (message.Msg == WM_MOUSEWHEEL)
            {
                int X, Y;
                // the wheel delta is stored in the high word
                GetXYFromMessage(message.WParam, out X, out Y);

                IntPtr scroll = SB_LINEDOWN;
                // wheel turned away from the user scrolls up
                if (Y > 0)
                {
                   scroll = SB_LINEUP;
                }

                // scroll by a single line
                Module1.SendMessage(this.Handle, WM_VSCROLL, scroll, IntPtr.Zero);
                return;
            }

            base.WndProc(ref message);
        }

        private void GetXYFromMessage(IntPtr Param, out Int32 X, out Int32 Y)
        {
            // Only the low 32 bits of WParam are used; X takes bytes 0-1 and Y takes bytes 2-3 as
            // signed 16-bit values, so a high word of 0xFF88 gives Y = -120.
            byte[] bundled = System.BitConverter.GetBytes((Int32)Param.ToInt64());
            X = System.BitConverter.ToInt16(bundled, 0);
            Y = System.BitConverter.ToInt16(bundled, 2);
        }

		/// <summary>
        /// Get/Set type of this ListBoxEx
        /// </summary>
		public tagItemTypes ItemType
		{
			get { return mType; }
			set { mType = value; }
		}
        #endregion

		#region dispose

        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if(disposing)
			{
				try
				{
				}
        		finally
        		{
        		  base.Dispose(disposing);
        		}
			}
			else
			{
				base.Dispose(disposing);
			}
		}
		#endregion


    }
}
