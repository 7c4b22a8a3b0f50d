using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MostRecentlyUsed;
using WelcomeCenterUI.Utilities;
using EvvaLio;
using DemoAppCommon;

namespace WelcomeCenterUI
{
    public unsafe partial class MRUPane : UserControl, WelcomeCenter.IADIWCtrManagedPanelBase
    {
        protected static string kFileNotExistsMsg = "The file does not exist at the previously used location.\n"
            + "It is likely that the file has been renamed, moved or deleted.";
        protected static string kRemoveRefMsg = "Do you want to remove that item from the recent items list ?";
        protected static string kFolderNotExistMsg = "The folder does not exist at the previously used location.\n"
            + "It is likely that the folder has been renamed, moved or deleted.\n\nDo you want to remove that item from the recent items list ?";

#if IMPACT_EDITION
        protected static string kRecentFilesTabTitle = "Recent Configs";
#else
        protected static string kRecentFilesTabTitle = "Recent Captures";
#endif
        protected static string kBtnNewText = "New";
        protected static string kBtnCloneText = "Clone";
        protected static string kBtnOpenText = "Open";
        protected static string kRemoveAllLinksMsg = "Removing all link affects go pack and load recent features";
        protected static string kRemoveBrokenLinksMsg = "Removing broken links affects go pack and load recent features";
        protected static string kClearUnavailableMenuText = "Remove Broken Links";
        protected static string kClearUnavailableAppendText = "Remove Broken Links";
        protected static string kRemoveAllItemsMenuText = "Remove All Links";

        private string[] mFileExtensionList;
        private IWCtrPaneCallbackBase* mBaseCallback = null;
        private MostRecentlyUsed.IMRUCallbacks* mMRUCallback = null;
        private WCtrCallback* mWCtrCallbacks = null;

        public MRUPane()
            : base()
        {
            InitializeComponent();
            Interop.GetWelcomeCenterCallbacks(out mWCtrCallbacks);
            mBaseCallback = mWCtrCallbacks->mBaseCallbacks;
            mMRUCallback = mWCtrCallbacks->mMRUCallbacks;
            SetupControls();
        }

        public virtual void RefreshAll()
        {
            string filter = "";
            if (mEdtSearch != null)
            {
                filter = mEdtSearch.Text;
            }
            FilterList(filter);
        }

        private void SetupControls()
        {
            {
                mTabControl = new WCtrTabControl();
                mTabControl.SuspendLayout();
                SuspendLayout();
                mTabControl.Location = mMRUTabTemplate.Location;
                mTabControl.Size = mMRUTabTemplate.Size;
                mTabControl.ItemSize = mMRUTabTemplate.ItemSize;
                mTabControl.TabIndex = 0;
                mTabControl.Name = nameof(mTabControl);
                mTabControl.ContextMenuStrip = mMRUTabTemplate.ContextMenuStrip;
                mTabControl.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
                mTabControl.MouseDown += new System.Windows.Forms.MouseEventHandler(mMRUTabControl_MouseDown);
                if (Controls.Contains(mMRUTabTemplate))
                {
                    Controls.Remove(mMRUTabTemplate);
                }
                Controls.Add(mTabControl);
                {
                    string name = "MRUTab1";
                    TabSettings settings = new TabSettings(name, kRecentFilesTabTitle, true, "");
                    mTabControl.AddTab(settings);
                    mTabControl.SelectTab(name);
                }
                {
                    mBtnNew = new EvvaLio.ButtonCloneOpenNew();
                    mBtnNew.Name = nameof(mBtnNew);
                    CopyButtonProperies(mBtnNewTmpl, mBtnNew);
                    mBtnNew.Text = kBtnNewText;
                    mBtnNew.Click += new System.EventHandler(mBtnNew_Click);

                    if (mLayoutPnl.Contains(mBtnNewTmpl))
                    {
                        mLayoutPnl.Controls.Remove(mBtnNewTmpl);
                    }
                    mLayoutPnl.Controls.Add(mBtnNew);
                    mBtnNewTmpl?.Dispose();
                }

                {
                    mBtnClone = new EvvaLio.ButtonCloneOpenNew();
                    mBtnClone.Name = nameof(mBtnClone);
                    CopyButtonProperies(mBtnCloneTmpl, mBtnClone);
                    mBtnClone.Text = kBtnCloneText;
                    mBtnClone.Click += new System.EventHandler(mBtnClone_Click);
                    if (mLayoutPnl.Controls.Contains(mBtnCloneTmpl))
                    {
                        mLayoutPnl.Controls.Remove(mBtnCloneTmpl);
                    }
                    mLayoutPnl.Controls.Add(mBtnClone);
                    mBtnCloneTmpl?.Dispose();
                }

                {
                    mBtnOpen = new EvvaLio.ButtonCloneOpenNew();
                    mBtnOpen.Name = nameof(mBtnOpen);
                    CopyButtonProperies(mBtnOpenTmpl, mBtnOpen);
                    mBtnOpen.Text = kBtnOpenText;
                    mBtnOpen.Click += new System.EventHandler(mBtnOpen_Click);

                    if (mLayoutPnl.Controls.Contains(mBtnOpenTmpl))
                    {
                        mLayoutPnl.Controls.Remove(mBtnOpenTmpl);
                    }
                    mLayoutPnl.Controls.Add(mBtnOpen);
                    mBtnOpenTmpl?.Dispose();
                }
                mTabControl.ResumeLayout(false);
                ResumeLayout(false);
            }
        }

        private void CopyButtonProperies(Button fromButton, ButtonCloneOpenNew toButton)
        {
            toButton.ImageList = mBtnImageList;
            toButton.Image = fromButton.Image;
            toButton.Font = fromButton.Font;
            toButton.Enabled = fromButton.Enabled;
            toButton.TabIndex = fromButton.TabIndex;
            toButton.TabStop = fromButton.TabStop;
            toButton.Anchor = fromButton.Anchor;
            toButton.Location = fromButton.Location;
            toButton.Margin = fromButton.Margin;
            toButton.Size = fromButton.Size;
            toButton.UseVisualStyleBackColor = fromButton.UseVisualStyleBackColor;

            string tooltipStr = mBtnToolTips.GetToolTip(fromButton);
            mBtnToolTips.SetToolTip(toButton, tooltipStr);
        }

        private void mBtnClone_Click(object sender, EventArgs e)
        {
            mLayoutPnl.Focus();
            if (mMRUList.SelectedItems.Count > 0 && mMRUList.SelectedItems[0] != null)
            {
                int index = int.Parse(mMRUList.SelectedItems[0].Tag.ToString());
                OpenFile(index, true);
                mMRUList.SelectedItems.Clear();
            }
        }

        private void mCloneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem item)
            {
                int index = int.Parse(item.Tag.ToString());
                if (index >= 0)
                {
                    OpenFile(index, true);
                }
            }
        }

        private void mOpenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem item)
            {
                int index = int.Parse(item.Tag.ToString());
                if (index >= 0)
                {
                    OpenFile(index, false);
                }
            }
        }

        private void mOpenAsPlaybackFileSourceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem item)
            {
                int index = int.Parse(item.Tag.ToString());
                if (index >= 0)
                {
                    OpenPlaybackFile(index);
                }
            }
        }

        private void mMRUList_Leave(object sender, EventArgs e)
        {
            mMRUList.Invalidate();
        }

        private void mMRUList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ListViewItem item = mMRUList.GetItemAt(e.X, e.Y);
                if (item != null)
                {
                    int index = int.Parse(item.Tag.ToString());
                    if (index >= 0)
                    {
                        mMRUList.SelectedItems.Clear();
                        OpenFile(index, false);
                    }
                }
            }
        }

        private void MRUPane_Leave(object sender, EventArgs e)
        {
            mMRUList.SelectedItems.Clear();
        }

        private void MRUPane_Load(object sender, EventArgs e)
        {
            mCloneEnablerTimer.Enabled = true;
            mEdtSearch.Focus();
        }

        private void mEdtSearch_TextChanged(object sender, EventArgs e)
        {
            string filterString = mEdtSearch.Text;
            FilterList(filterString);
        }
    }
}
