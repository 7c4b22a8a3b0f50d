using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MostRecentlyUsed;
using EvvaLio;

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
                    CopyButtonProperties(mBtnNewTmpl, mBtnNew);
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
                    CopyButtonProperties(mBtnCloneTmpl, mBtnClone);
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
                    CopyButtonProperties(mBtnOpenTmpl, mBtnOpen);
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

        private void CopyButtonProperties(Button fromButton, ButtonCloneOpenNew toButton)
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

        /// <summary>
        /// Lists the recent files whose name holds the filter, ignoring case; each row's Tag is
        /// the file's index in the host's list.
        /// </summary>
        private void FilterList(string filter)
        {
            mFileExtensionList = mMRUCallback->GetPlaybackExtensions();
            mMRUList.BeginUpdate();
            mMRUList.Items.Clear();
            int count = mMRUCallback->GetCount();
            for (int index = 0; index < count; ++index)
            {
                string path = mMRUCallback->GetPath(index);
                string name = Path.GetFileName(path);
                if (name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    ListViewItem item = new ListViewItem(name, 0);
                    item.Tag = index;
                    item.ToolTipText = path;
                    mMRUList.Items.Add(item);
                }
            }
            mColHdrFile.Width = mMRUList.ClientSize.Width;
            mMRUList.EndUpdate();
        }

        /// <summary>
        /// A file that no longer exists is reported, and taken off the list if the user agrees.
        /// </summary>
        private bool CheckFileExists(int index)
        {
            if (File.Exists(mMRUCallback->GetPath(index)))
            {
                return true;
            }
            if (MessageBox.Show(this, kFileNotExistsMsg + "\n\n" + kRemoveRefMsg, kRecentFilesTabTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                mMRUCallback->RemoveItem(index);
                RefreshAll();
            }
            return false;
        }

        private void OpenFile(int index, bool clone)
        {
            if (CheckFileExists(index))
            {
                mMRUCallback->OpenFile(index, clone);
            }
        }

        private void OpenPlaybackFile(int index)
        {
            if (CheckFileExists(index))
            {
                mMRUCallback->OpenPlaybackFile(index);
            }
        }

        private void mBtnNew_Click(object sender, EventArgs e)
        {
            mMRUCallback->NewDocument();
        }

        private void mBtnOpen_Click(object sender, EventArgs e)
        {
            mLayoutPnl.Focus();
            if (mMRUList.SelectedItems.Count > 0 && mMRUList.SelectedItems[0] != null)
            {
                int index = int.Parse(mMRUList.SelectedItems[0].Tag.ToString());
                OpenFile(index, false);
                mMRUList.SelectedItems.Clear();
            }
        }

        /// <summary>
        /// The list menu's entries only apply when there is something on the list.
        /// </summary>
        private void mMRUTabControl_MouseDown(object sender, MouseEventArgs e)
        {
            bool any = mMRUCallback->GetCount() > 0;
            mCleanupToolStripMenuItem.Enabled = any;
            mClearAllToolStripMenuItem.Enabled = any;
        }

        /// <summary>
        /// A right click selects the row under the mouse and shows the item menu for it, each
        /// entry carrying the row's index; playback is offered for the playback file types only.
        /// </summary>
        private void mMRUList_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            ListViewItem item = mMRUList.GetItemAt(e.X, e.Y);
            if (item == null)
                return;
            item.Selected = true;
            foreach (ToolStripItem entry in mItemCtxtMenu.Items)
            {
                entry.Tag = item.Tag.ToString();
            }
            string extension = Path.GetExtension(item.ToolTipText);
            mOpenAsPlaybackFileSourceToolStripMenuItem.Enabled = mFileExtensionList != null
                && Array.Exists(mFileExtensionList, ext => string.Equals(ext, extension, StringComparison.OrdinalIgnoreCase));
            mItemCtxtMenu.Show(mMRUList, e.Location);
        }

        private void mMRUList_MouseEnter(object sender, EventArgs e)
        {
            mMRUList.Invalidate();
        }

        private void mRemoveItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int index = int.Parse(((ToolStripItem)sender).Tag.ToString());
            if (index >= 0)
            {
                mMRUCallback->RemoveItem(index);
                RefreshAll();
            }
        }

        /// <summary>
        /// Opens the folder that holds the file; a folder that is gone is reported, and its entry
        /// taken off the list if the user agrees.
        /// </summary>
        private void mOpenFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int index = int.Parse(((ToolStripItem)sender).Tag.ToString());
            if (index < 0)
                return;
            string folder = Path.GetDirectoryName(mMRUCallback->GetPath(index));
            if (Directory.Exists(folder))
            {
                mBaseCallback->ShowFolder(folder);
            }
            else if (MessageBox.Show(this, kFolderNotExistMsg, kRecentFilesTabTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                mMRUCallback->RemoveItem(index);
                RefreshAll();
            }
        }

        private void mCleanupListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, kRemoveBrokenLinksMsg, kClearUnavailableMenuText, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
            for (int index = mMRUCallback->GetCount() - 1; index >= 0; --index)
            {
                if (!File.Exists(mMRUCallback->GetPath(index)))
                {
                    mMRUCallback->RemoveItem(index);
                }
            }
            RefreshAll();
        }

        private void mClearAllListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, kRemoveAllLinksMsg, kRemoveAllItemsMenuText, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
            mMRUCallback->RemoveAll();
            RefreshAll();
        }

        /// <summary>
        /// Clone and Open follow the selection.
        /// </summary>
        private void mCloneEnablerTimer_Tick(object sender, EventArgs e)
        {
            bool selected = mMRUList.SelectedItems.Count > 0;
            mBtnClone.Enabled = selected;
            mBtnOpen.Enabled = selected;
        }
    }
}
