using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Resources;
using System.Reflection;
using System.Security.Permissions;

using WelcomeCenter;

using EvvaLio;
using WCtrDotNetControls;



//===========================================================================

namespace WelcomeCenterUI
{
    /// <summary>
    /// Gallery panel showing the folder trees and content items of each gallery tab.
    /// </summary>
    public partial class GalleryPane : System.Windows.Forms.UserControl, IADIWCtrManagedPanelBase
    {
        #region Private constants
        /// <summary>
        /// Base name of the embedded resource set that SetupKnownFileIconOverrides and
        /// GetDefaultNodeBannerBkgnd read images from; renaming the resource file means changing
        /// this too.
        /// </summary>
        private static string kStringResource = "WelcomeCenterUI.GalleryResources";
        private static string kMnuShowInExplorer;
        private static string kMnuShowUserGalleryInExplorer;
        private static string kMnuShowSysGalleryInExplorer;
        private static string kMnuShowContainingFolderInExplorer;
        private static string kMnuShowFolderInExplorer;
        private static string kMnuOpenFile;
        private static string kMnuOpenFolder;
        #endregion

        #region Private variables
        private int[] mCurrentFolderIds = null;
        private unsafe IWCtrPaneCallbackBase* mBaseCallback;
        private unsafe Gallery.IGalleryCallbacks* mGalleryCallback;
        private unsafe WCtrCallback* mWCtrCallbacks;

        private System.Drawing.Image mFolderMetaBkgndNarrow;
        private System.Drawing.Image mFolderMetaBkgndWide;
        private static string mCachedImagePath = "-";
        private System.Collections.Hashtable mFileIconOverrides = null;

        // icon "cache"
        private Dictionary<IconPath, Icon> mLoadedIcons = null;
        #endregion

        #region UI control vars
        private WCtrDotNetControls.ListBoxEx mItemList;
        private EvvaLio.WCtrTabControl mTabControl;
        private System.Windows.Forms.Panel mBorderPanel;
        private System.Windows.Forms.TabControl mGallTabTemplate;
        private System.Windows.Forms.TabPage mGallTabPage1;
        private System.Windows.Forms.TreeView mFolderTree;
        private System.Windows.Forms.Panel mHorizDividerPnl;
        private System.Windows.Forms.ListView mItemListTemplate;
        private System.Windows.Forms.Panel mLayoutPnl;

        private System.Windows.Forms.Panel mVertDividerPnl;
        private System.Windows.Forms.ImageList mFolderImageList;
        private System.Windows.Forms.ContextMenuStrip mCtxtMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem mExploreToolStripMenuItem;
        private System.Windows.Forms.ColumnHeader mItemColumn;
        private System.Windows.Forms.Timer mRefreshTimer;
        private System.Windows.Forms.LinkLabel mManageLink;

        // *** DO NOT use this tooltip control for the item list control ***
        // when a new item is added to the item list control, it is given the
        // same tooltip parent as the tooltip provides.
        // doing so defeats the purpose of having a "special" tooltip used for binary tooltips..
        // *** DO NOT use this tooltip control for the item list control ***
        private NoParentToolTip mToolTip;

        private System.Windows.Forms.Panel mFolderMetaPnl;
        private System.Windows.Forms.Label mFolderMetaDataTitle;
        private System.Windows.Forms.Label mFolderMetaDataText;

        private System.Windows.Forms.PictureBox mUACShield;
        private System.Windows.Forms.ToolStripMenuItem mExploreRootFolderToolStripMenuItem;

        private ContextMenuStrip mItemsCtxtMenu;
        private ToolStripMenuItem mOpenFileToolStripMenuItem;
        private ToolStripMenuItem mCloneDocumentSettingsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem mShowContainingFolderInExplorerToolStripMenuItem;
        private ToolStripMenuItem mUseAsSourceForPlaybackFileToolStripMenuItem;

        private System.ComponentModel.IContainer components;
        #endregion

        #region Private functions

        /// <summary>
        /// Builds the pane for the callbacks the main form stored, and swaps the designer
        /// templates for the working tab control and item list.
        /// </summary>
        public unsafe GalleryPane()
        {
            InitializeComponent();
            Interop.GetWelcomeCenterCallbacks(out mWCtrCallbacks);
            mBaseCallback = mWCtrCallbacks->mBaseCallbacks;
            mGalleryCallback = mWCtrCallbacks->mGalleryCallbacks;

            ComponentResourceManager resources = new ComponentResourceManager(typeof(GalleryPane));
            kMnuShowInExplorer = resources.GetString("kMnuShowInExplorer");
            kMnuShowUserGalleryInExplorer = resources.GetString("kMnuShowUserGalleryInExplorer");
            kMnuShowSysGalleryInExplorer = resources.GetString("kMnuShowSysGalleryInExplorer");
            kMnuShowContainingFolderInExplorer = resources.GetString("kMnuShowContainingFolderInExplorer");
            kMnuShowFolderInExplorer = resources.GetString("kMnuShowFolderInExplorer");
            kMnuOpenFile = resources.GetString("kMnuOpenFile");
            kMnuOpenFolder = resources.GetString("kMnuOpenFolder");

            SetupTabControl();
            SetupItemListControl();
            this.mItemList.MeasureItem += new MeasureItemEventHandler(this.mItemList_MeasureItem);
            SetupKnownFileIconOverrides();
        }

        /// <summary>
        /// Loads the host's tabs; mCurrentFolderIds gets a slot per tab id, -1 for none chosen.
        /// </summary>
        private unsafe void LoadTabs()
        {
            mTabControl.SuspendLayout();
            mTabControl.TabPages.Clear();
            int count = mGalleryCallback->GetTabCount();
            for (int i = 0; i < count; ++i)
            {
                int tabId = mGalleryCallback->GetTabId(i);
                int size = (mCurrentFolderIds == null) ? 0 : mCurrentFolderIds.Length;
                if (tabId >= size)
                {
                    Array.Resize(ref mCurrentFolderIds, tabId + 1);
                    for (int j = size; j <= tabId; ++j)
                        mCurrentFolderIds[j] = -1;
                }
                // Adding the first tab selects it, which loads its tree.
                mTabControl.AddTab(new TabSettings(tabId, mGalleryCallback->GetTabName(i), mGalleryCallback->IsSystemTab(i), mGalleryCallback->GetTabToolTip(i)));
            }
            mTabControl.ResumeLayout(true);
        }

        private int CurrentTabId()
        {
            return Convert.ToInt32(mTabControl.SelectedTab.Name);
        }

        /// <summary>
        /// Builds the folder tree of the tab at tabIndex from the host's XML and selects the
        /// folder last shown on that tab (or marked initial); a tab with one folder hides the tree.
        /// </summary>
        private unsafe void LoadFolderTree(int tabIndex)
        {
            if (tabIndex >= mTabControl.TabCount)
                return;
            int tabId = Convert.ToInt32(mTabControl.TabPages[tabIndex].Name);

            mFolderTree.BeginUpdate();
            mFolderTree.Tag = tabId;
            // Clearing the tree selects the nodes left as the selected one goes, which would
            // overwrite the folder remembered for this tab.
            int folderId = mCurrentFolderIds[tabId];
            mFolderTree.Nodes.Clear();
            mCurrentFolderIds[tabId] = folderId;
            mItemList.ClearAllItems();
            PopulateFolderImageList();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(mGalleryCallback->GetFolderTreeXml(tabId));
            SetupFolderTreeNodes(xmlDoc, tabId, false);
            mFolderTree.EndUpdate();

            HideFolderTree(mFolderTree.GetNodeCount(true) <= 1);
            TreeNode[] current = mFolderTree.Nodes.Find(mCurrentFolderIds[tabId].ToString(), true);
            if (current.Length > 0)
                mFolderTree.SelectedNode = current[0];
            else if (mFolderTree.Nodes.Count > 0)
                mFolderTree.SelectedNode = mFolderTree.Nodes[0];
        }

        private unsafe void ShowMetaDataString(int folderId, string title)
        {
            string text = mGalleryCallback->GetFolderDescription(folderId);
            mFolderMetaDataTitle.Text = title;
            mFolderMetaDataText.Text = text;
            mToolTip.SetToolTip(mFolderMetaDataText, text);
        }

        /// <summary>
        /// Fills the item list with the folder's items, by title. Each item's Tag is a
        /// ListBoxItemInfo (its index, and for a folder item the folder's id); its tooltip is its
        /// path.
        /// </summary>
        private unsafe void SetupItemsList(int folderId)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(mGalleryCallback->GetFolderItemsXml(folderId));
            ArrayList items = new ArrayList();
            int index = 0;
            foreach (XmlNode xNode in xmlDoc.DocumentElement.ChildNodes)
            {
                String path = xNode.Attributes["path"].Value;
                XmlAttribute attribFolder = xNode.Attributes["folderId"];
                XmlAttribute attribDescription = xNode.Attributes["description"];
                bool isFolder = attribFolder != null;

                Image glyph = null;
                if (isFolder)
                {
                    Icon folderIcon = mWCtrCallbacks->ResolveShellFolderIcon(WCtrFolderIconType.ICON_FOLDER_CLOSED, WCtrIconSize.LARGE_ICON);
                    if (folderIcon != null)
                        glyph = folderIcon.ToBitmap();
                }
                else if (mFileIconOverrides.ContainsKey(Path.GetExtension(path).ToLower() + "-large"))
                {
                    glyph = (Image)mFileIconOverrides[Path.GetExtension(path).ToLower() + "-large"];
                }

                ListBoxItemInfo info = new ListBoxItemInfo(index++, isFolder ? Convert.ToInt32(attribFolder.Value) : -1, isFolder, isFolder);
                ListBoxItemEx item = new ListBoxItemEx(glyph, xNode.Attributes["name"].Value, (attribDescription != null) ? attribDescription.Value : String.Empty, info);
                item.ToolTipText = path;
                items.Add(item);
            }
            items.Sort(new ListBoxItemTitleComparer());

            mItemList.BeginUpdate();
            mItemList.ClearAllItems();
            mItemList.AddRange(items);
            mItemList.EndUpdate();
            // The list finds the row under a point by its ItemHeight, so it takes the rows' height.
            if (items.Count > 0)
                mItemList.ItemHeight = ((Size)mItemList.GetItemAt(0).Bounds).Height;
        }

        private void mItemList_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            ListBoxItemEx item = mItemList.GetItemAt(e.Index);
            if (item != null)
                e.ItemHeight = ((Size)item.Bounds).Height;
        }

        /// <summary>
        /// Shows the folder's banner behind its title, or the default banner; the image is only
        /// loaded again when the banner path changes.
        /// </summary>
        private unsafe void SetNodeBannerBackground(int folderId)
        {
            string bannerPath = mGalleryCallback->GetFolderBanner(folderId);
            if (bannerPath == mCachedImagePath)
                return;
            mCachedImagePath = bannerPath;

            if (!String.IsNullOrEmpty(bannerPath) && File.Exists(bannerPath))
                mFolderMetaPnl.BackgroundImage = Image.FromFile(bannerPath);
            else
                mFolderMetaPnl.BackgroundImage = GetDefaultNodeBannerBkgnd();
            SetupBackgroundImages();
            if (!mFolderTree.Visible && mFolderMetaBkgndWide != null)
                mFolderMetaPnl.BackgroundImage = mFolderMetaBkgndWide;
        }

        private ListBoxItemEx SelectedListItem()
        {
            int index = mItemList.SelectedIndex;
            return (index < 0) ? null : mItemList.GetItemAt(index);
        }

        /// <summary>
        /// Opens (or clones) the selected file; a folder item selects its folder in the tree.
        /// </summary>
        private unsafe void OpenCurrentlySelectedListItem(bool clone)
        {
            ListBoxItemEx item = SelectedListItem();
            if (item == null)
                return;
            ListBoxItemInfo info = (ListBoxItemInfo)item.Tag;
            if (info.mIsFolder)
            {
                TreeNode[] nodes = mFolderTree.Nodes.Find(info.mFolderId.ToString(), true);
                if (nodes.Length > 0)
                    mFolderTree.SelectedNode = nodes[0];
                else
                {
                    // A folder that appeared since the tree was built: the tree is built again
                    // and selects it as the folder shown on this tab.
                    mCurrentFolderIds[CurrentTabId()] = info.mFolderId;
                    LoadFolderTree(mTabControl.SelectedIndex);
                }
            }
            else
            {
                mGalleryCallback->OpenItem(item.ToolTipText, clone);
            }
        }

        private unsafe void OpenPlaybackFileListItem()
        {
            ListBoxItemEx item = SelectedListItem();
            if (item != null && !((ListBoxItemInfo)item.Tag).mIsFolder)
                mGalleryCallback->OpenPlaybackItem(item.ToolTipText);
        }

        /// <summary>
        /// Shows the current tab's gallery folder, or with root its top folder, in the file
        /// browser.
        /// </summary>
        private unsafe void HandleManageTabCommand(object sender, bool root)
        {
            if (mTabControl.SelectedTab == null)
                return;
            string path;
            if (root)
                path = mGalleryCallback->GetTabRootPath(CurrentTabId());
            else if (mFolderTree.SelectedNode != null)
                path = mGalleryCallback->GetFolderPath(Convert.ToInt32(mFolderTree.SelectedNode.Name));
            else
                return;
            mBaseCallback->ShowFolder(path);
        }

        private void GalleryPane_Load(object sender, EventArgs e)
        {
            SetupBackgroundImages();
            SetupUACShieldControl();
            RefreshAll();
            mRefreshTimer.Enabled = true;
        }

        /// <summary>
        /// Lists the shown folder's items again, so that items the host added or removed show;
        /// the selected item (by its path) stays selected wherever its row moves.
        /// </summary>
        private void OnRefreshTimer_Tick(object sender, EventArgs e)
        {
            TreeNode node = mFolderTree.SelectedNode;
            if (node == null || Int32.Parse(node.Name) < 0)
                return;
            ListBoxItemEx selected = SelectedListItem();
            SetupItemsList(Int32.Parse(node.Name));
            for (int i = 0; selected != null && i < mItemList.GetNumberOfItems(); ++i)
            {
                if (mItemList.GetItemAt(i).ToolTipText == selected.ToolTipText)
                    mItemList.SelectedIndex = i;
            }
        }

        /// <summary>
        /// A right click selects the tab under the mouse and names the menu entries for its kind.
        /// </summary>
        private void mTabControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            int index = mTabControl.GetTabAtPoint(e.Location);
            if (index >= 0)
                mTabControl.SelectedIndex = index;
            mExploreToolStripMenuItem.Text = kMnuShowInExplorer;
            mExploreToolStripMenuItem.Enabled = mFolderTree.SelectedNode != null;
            mExploreRootFolderToolStripMenuItem.Text = mTabControl.IsSystemTab(mTabControl.SelectedIndex) ? kMnuShowSysGalleryInExplorer : kMnuShowUserGalleryInExplorer;
        }

        private void mTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mTabControl.SelectedIndex >= 0)
                LoadFolderTree(mTabControl.SelectedIndex);
        }

        /// <summary>
        /// Names the item menu's entries for the item under the mouse: a folder opens in the
        /// gallery, and only a file can be cloned or played back.
        /// </summary>
        private void mItemList_MouseDown(object sender, MouseEventArgs e)
        {
            int index = mItemList.GetItemIndexAt(e.Location);
            ListBoxItemEx item = (index < 0) ? null : mItemList.GetItemAt(index);
            bool isFolder = item != null && ((ListBoxItemInfo)item.Tag).mIsFolder;
            foreach (ToolStripItem entry in mItemsCtxtMenu.Items)
                entry.Enabled = item != null;
            mOpenFileToolStripMenuItem.Text = isFolder ? kMnuOpenFolder : kMnuOpenFile;
            mShowContainingFolderInExplorerToolStripMenuItem.Text = isFolder ? kMnuShowFolderInExplorer : kMnuShowContainingFolderInExplorer;
            mCloneDocumentSettingsToolStripMenuItem.Enabled = item != null && !isFolder;
            mUseAsSourceForPlaybackFileToolStripMenuItem.Enabled = item != null && !isFolder;
        }

        /// <summary>
        /// An expanded folder shows its open icon, a collapsed one its closed icon; the node's Tag
        /// keeps whether it is expanded.
        /// </summary>
        private void mFolderTree_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.Tag = true;
            if (!String.IsNullOrEmpty(e.Node.SelectedImageKey))
                e.Node.ImageKey = e.Node.SelectedImageKey;
        }

        private void mFolderTree_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            e.Node.Tag = false;
            string key = e.Node.SelectedImageKey;
            if (!String.IsNullOrEmpty(key) && key.EndsWith("open"))
                e.Node.ImageKey = key.Substring(0, key.Length - 4) + "closed";
        }

        private unsafe void mManageLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (mTabControl.SelectedTab != null)
                mGalleryCallback->ManageGallery(CurrentTabId());
        }

        /// <summary>
        /// Shows the folder that holds the selected file, or the selected folder itself.
        /// </summary>
        private unsafe void mShowContainingFolderInExplorerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ListBoxItemEx item = SelectedListItem();
            if (item == null)
                return;
            ListBoxItemInfo info = (ListBoxItemInfo)item.Tag;
            if (info.mIsFolder)
                mBaseCallback->ShowFolder(mGalleryCallback->GetFolderPath(info.mFolderId));
            else
                mBaseCallback->ShowFolder(Path.GetDirectoryName(item.ToolTipText));
        }

        /// <summary>
        /// Method to forcefully refresh the contents of gallery panel.
        /// Calls LoadTabs() and LoadFolderTree() methods.
        /// </summary>
        public virtual void RefreshAll()
        {
            // Tabs are loaded first so that SelectedIndex reflects the new tab set before the tree
            // is built from it.
            LoadTabs();

            int currTabIndex = 0;
            // SelectedIndex is -1 when no tab is selected, so the tree falls back to the first
            // tab.
            if (mTabControl.SelectedIndex < 0)
                currTabIndex = 0;
            else
                currTabIndex = mTabControl.SelectedIndex;

            LoadFolderTree(currTabIndex);
        }

        /// <summary>
        /// create the itemlist control that is managed by the RALDAREN desktop shell to handle these
        /// content items. This method is to ensure that the itemlist control is created with
        /// the right parent tooltip.
        /// </summary>
        private void SetupItemListControl()
        {
            this.mItemList = new ListBoxEx(this.mToolTip);

            if (mItemList != null)
            {
                this.SuspendLayout();

                mItemList.SuspendLayout();

                // The runtime list copies its geometry from the designer template, and the
                // template is then removed. Only one list ever remains in the layout panel.
                mItemList.Location = this.mItemListTemplate.Location;
                mItemList.Size = this.mItemListTemplate.Size;
                this.mItemList.Font = this.mItemListTemplate.Font;
                this.mItemList.Anchor = this.mItemListTemplate.Anchor;
                this.mItemList.FormattingEnabled = true;
                this.mItemList.Name = "mItemList";
                this.mItemList.TabIndex = this.mItemListTemplate.TabIndex;
                // The replacement list has to be wired to the item context menu and events here,
                // because the designer only wired the template.
                this.mItemList.ContextMenuStrip = this.mItemsCtxtMenu;

                this.mItemList.MouseDoubleClick += new MouseEventHandler(this.mItemList_MouseDoubleClick);
                this.mItemList.KeyUp += new KeyEventHandler(this.mItemList_KeyUp);
                this.mItemList.MouseDown += new MouseEventHandler(this.mItemList_MouseDown);

                if (mLayoutPnl.Controls.Contains(mItemListTemplate))
                    mLayoutPnl.Controls.Remove(mItemListTemplate);

                mLayoutPnl.Controls.Add(mItemList);

                mItemList.ResumeLayout(false);
                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// create the tab control .
        /// </summary>
        private void SetupTabControl()
        {
            mTabControl = new WCtrTabControl();

            this.mTabControl.SuspendLayout();
            this.SuspendLayout();

            // Same template swap as the item list: the custom tab control takes the designer tab
            // control's geometry and then replaces it.
            this.mTabControl.Location = this.mGallTabTemplate.Location;
            this.mTabControl.Size = this.mGallTabTemplate.Size;
            this.mTabControl.ItemSize = this.mGallTabTemplate.ItemSize;
            this.mTabControl.TabIndex = 0;
            this.mTabControl.Name = "mTabControl";
            this.mTabControl.Anchor = this.mGallTabTemplate.Anchor;
            this.mTabControl.ShowToolTips = this.mGallTabTemplate.ShowToolTips;
            this.mTabControl.ContextMenuStrip = this.mCtxtMenuStrip;

            this.mTabControl.SelectedIndexChanged += new System.EventHandler(this.mTabControl_SelectedIndexChanged);
            this.mTabControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mTabControl_MouseDown);
            this.mTabControl.KeyUp += new KeyEventHandler(this.mTabControl_KeyUp);

            if (this.Controls.Contains(mGallTabTemplate))
                this.Controls.Remove(mGallTabTemplate);

            this.Controls.Add(this.mTabControl);

            mTabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Add a treenode to the folder tree (this is a recursive call used to navigate
        /// the xml doc.
        /// </summary>
        /// <param name="inXmlNode">current xml node to look at</param>
        /// <param name="inTreeNode">current tree node being added to tree</param>
        /// <param name="expandNodes">any nodes marked for initial expand</param>
        private void AddNode(XmlNode inXmlNode, TreeNode inTreeNode, ArrayList expandNodes)
        {
            // The tree's Tag holds the id of the tab whose folders it currently shows.
            int tabId = Convert.ToInt32(this.mFolderTree.Tag);

            if (inXmlNode.HasChildNodes)
            {
                XmlNodeList nodeList = inXmlNode.ChildNodes;

                for (int i = 0; i < nodeList.Count; ++i)
                {
                    XmlNode xNode = inXmlNode.ChildNodes[i];
                    TreeNode treeNode = new TreeNode(xNode.Name);
                    ConfigureTreeNode(xNode, treeNode, tabId, expandNodes);

                    inTreeNode.Nodes.Add(treeNode);
                    TreeNode newTreeNode = inTreeNode.Nodes[i];
                    AddNode(xNode, newTreeNode, expandNodes);
                }
            }
            else
            {
                this.ConfigureTreeNode(inXmlNode, inTreeNode, tabId, expandNodes);
            }
        }

        /// <summary>
        /// data store filled from the xml-supplied data attributes (name, fullpath, etc)
        /// and read as we're building the tree nodes.
        /// </summary>
        private class XmlNodeAttributeData
        {
            public String mName;
            public String mFullPath;
            public int mId;
            public bool mShowInitially;
            public bool mShowBold;
            public bool mShowExpanded;

            /// <summary>
            /// An id of -1 marks a node with no id. AfterSelect treats such nodes as category
            /// headers and does not load items for them.
            /// </summary>
            public XmlNodeAttributeData()
            {
                mName = null;
                mFullPath = null;
                mId = -1;
                mShowInitially = false;
                mShowBold = false;
                mShowExpanded = false;
            }
        }

        private void GetNodeAttributeData(XmlNodeAttributeData data, XmlNode xNode)
        {
            // most of these tags are required, but test anyway

            XmlAttribute attribName = xNode.Attributes["name"];
            if (attribName != null)
            {
                data.mName = attribName.Value.Trim();
            }

            XmlAttribute attribBold = xNode.Attributes["bold"];
            if (attribBold != null)
            {
                // The attribute is true only for "yes" in any casing; any other value means false.
                // If the attribute is missing, the default false from XmlNodeAttributeData stays.
                if (0 == String.Compare("yes", attribBold.Value, true))
                    data.mShowBold = true;
                else
                    data.mShowBold = false;
            }

            XmlAttribute attribShowInitially = xNode.Attributes["initial"];
            if (attribShowInitially != null)
            {
                if (0 == String.Compare("yes", attribShowInitially.Value, true))
                    data.mShowInitially = true;
                else
                    data.mShowInitially = false;
            }

            XmlAttribute attribId = xNode.Attributes["id"];
            if (attribId != null)
            {
                // Convert.ToInt32 throws a FormatException when the id attribute is not numeric.
                data.mId = Convert.ToInt32(attribId.Value);
            }
            else
                data.mId = -1;

            XmlAttribute attribShowExpanded = xNode.Attributes["showExpanded"];
            if (attribShowExpanded != null)
            {
                if (0 == String.Compare("yes", attribShowExpanded.Value, true))
                    data.mShowExpanded = true;
                else
                    data.mShowExpanded = false;
            }

            XmlAttribute attribFullPath = xNode.Attributes["fullPath"];
            if (attribFullPath != null)
            {
                data.mFullPath = attribFullPath.Value.Trim();
            }
        }

        private unsafe void PopulateFolderImageList()
        {
            // clear out the image list of any old images
            mFolderImageList.Images.Clear();

            // get the currently  closed and open/expanded icons for
            // the current platform and theme; and insert these standard
            // icons into the image list
            Icon folderIconClosed = mWCtrCallbacks->ResolveShellFolderIcon(WCtrFolderIconType.ICON_FOLDER_CLOSED, WCtrIconSize.SMALL_ICON);
            if (folderIconClosed != null)
            {
                this.mFolderImageList.Images.Add(folderIconClosed);
            }

            Icon folderIconOpen = mWCtrCallbacks->ResolveShellFolderIcon(WCtrFolderIconType.ICON_FOLDER_EXPANDED, WCtrIconSize.SMALL_ICON);
            if (folderIconOpen != null)
            {
                this.mFolderImageList.Images.Add(folderIconOpen);
            }
        }

        /// <summary>
        /// show/hide the folder tree panel and navigate the item list controls
        /// into place
        /// </summary>
        /// <param name="hide">true for hide, false to show</param>
        private void HideFolderTree(bool hide)
        {
            if (hide)
            {
                mItemList.BeginUpdate();

                // background for meta pnl... folder tree supposedly not visible
                if (mFolderMetaBkgndWide != null)
                    mFolderMetaPnl.BackgroundImage = mFolderMetaBkgndWide;

                // Leaves a 1 px gutter on each side of the layout panel, which is 2 px in total.
                mItemList.Width = mLayoutPnl.Width - 2;

                // set the vert panel stuff just to make future logic simple
                Point newLocVertPnl = mFolderTree.Location;
                newLocVertPnl.X = 1;

                // When the meta panel is showing, the list starts below the divider rather than at
                // the tree's top.
                if (mFolderMetaPnl.Visible)
                {
                    // move the item list stuff down a little...
                    newLocVertPnl.Y = mHorizDividerPnl.Location.Y + mHorizDividerPnl.Size.Height + 1;
                }

                mItemList.Location = newLocVertPnl;


                // The horizontal divider sits at a fixed Y of 66, directly below the 66 px meta
                // panel.
                Point newLocHorizPanel = new Point(0, 66);
                mHorizDividerPnl.Location = newLocHorizPanel;
                mHorizDividerPnl.Width = mLayoutPnl.Width;

                Point newLocMetaPanel = new Point(0, 0);
                mFolderMetaPnl.Location = newLocMetaPanel;
                mFolderMetaPnl.Width = mLayoutPnl.Width;

                // folder nodes, vertical divider pnl
                mFolderTree.Visible = false;
                mVertDividerPnl.Visible = false;

                mItemList.EndUpdate();
            }
            else
            {
                mItemList.BeginUpdate();

                // background for meta pnl... folder tree visible
                if (mFolderMetaBkgndNarrow != null)
                    mFolderMetaPnl.BackgroundImage = mFolderMetaBkgndNarrow;


                // we want to calc from right-to-left: so we know the vert
                // nav pnl occupies 7 pixels; and that the gutter is 1 pixel wide;
                // so take the mLayout width and subtract the along with the
                // width and current location X of the vert pnl (to get the horiz
                // pnl width) along with the width of the gutter (1) to determine
                // where to place the item list horizontally
                Point newLocVertPnl = mVertDividerPnl.Location;
                // Places the list 1 px to the right of the vertical divider. For example, a
                // divider at X = 150 that is 7 px wide puts the list at X = 158.
                newLocVertPnl.X += mVertDividerPnl.Width + 1;              // account for the leading margin

                if (mFolderMetaPnl.Visible)
                {
                    // 67 is the divider's fixed Y of 66 plus a 1 px gap, so the list starts just
                    // below the divider.
                    newLocVertPnl.Y = mHorizDividerPnl.Height + 67;
                }

                mItemList.Location = newLocVertPnl;
                // The width fills the layout to its right edge, less a 1 px margin. For example, a
                // layout 600 px wide with the list at X = 158 gives a width of 441.
                mItemList.Width = mLayoutPnl.Width - mItemList.Location.X - 1;      // account for the bottom margin

                Point newLocHorizPanel = new Point(mVertDividerPnl.Location.X, 66);
                mHorizDividerPnl.Location = newLocHorizPanel;
                mHorizDividerPnl.Width = mLayoutPnl.Width - mVertDividerPnl.Location.X;

                // The meta panel starts just right of the vertical divider and extends to the
                // right edge of the layout.
                Point newLocMetaPanel = new Point(mVertDividerPnl.Location.X + mVertDividerPnl.Width, 0);
                mFolderMetaPnl.Location = newLocMetaPanel;
                mFolderMetaPnl.Width = mLayoutPnl.Width - mFolderMetaPnl.Location.X;

                // folder nodes, vertical divider pnl
                mFolderTree.Visible = true;
                mVertDividerPnl.Visible = true;
                mItemList.EndUpdate();
            }
        }

        /// <summary>
        /// show/hide the meta data panel and navigate the item list controls
        /// into place
        /// </summary>
        /// <param name="hide">true for hide, false to show</param>
        private void HideMetaViewer(bool hide)
        {
            if (hide)
            {
                // Acts only on a change of state, so repeated calls do not shift the list again.
                if (mFolderMetaPnl.Visible)
                {
                    mItemList.BeginUpdate();

                    // ITEM LIST PANE -- move it up a little bit (from 66 to 1)
                    mItemList.Location = new Point(mItemList.Location.X, 1);
                    // The list spans the full layout height, less a 1 px margin at the top and at
                    // the bottom.
                    mItemList.Size = new Size(mItemList.Width, mLayoutPnl.Height - 2);

                    // HORIZ / META PNLS
                    mFolderMetaPnl.Visible = false;
                    mHorizDividerPnl.Visible = false;

                    mItemList.EndUpdate();
                }
            }
            else
            {
                if (!mFolderMetaPnl.Visible)
                {
                    mItemList.BeginUpdate();

                    // ITEM LIST PANE -- move it down a little bit (from 1 to 66)
                    mItemList.Location = new Point(mItemList.Location.X, mHorizDividerPnl.Height + 67);
                    // The height runs from the new top down to the layout bottom, less a 1 px
                    // margin.
                    mItemList.Size = new Size(mItemList.Width, mLayoutPnl.Height - mItemList.Location.Y - 1);

                    // HORIZ / META PNLS
                    mFolderMetaPnl.Visible = true;
                    mHorizDividerPnl.Visible = true;

                    mItemList.EndUpdate();
                }
            }
        }

        //---------------------------------------------------------------------------
        /// <summary>
        /// Setup the nodes and folders for this tab
        /// </summary>
        /// <param name="xmlDoc">doc describing this folderTree</param>
        /// <param name="tabId">gallerytab ID</param>
        /// <param name="showRootNode">display the root node or not</param>
        private void SetupFolderTreeNodes(XmlDocument xmlDoc, int tabId, bool showRootNode)
        {
            // make an array of tree nodes for later
            ArrayList expandNodes = new ArrayList();

            // With the root shown, every folder hangs under one top node. Without it, each child
            // of the document element becomes its own top-level node.
            if (showRootNode)
            {
                XmlNode xmlRootNode = xmlDoc.DocumentElement;
                String rootNodePath = xmlRootNode.Name;
                TreeNode treeRootNode = new TreeNode(rootNodePath);

                this.ConfigureTreeNode(xmlRootNode, treeRootNode, tabId, expandNodes);
                this.mFolderTree.Nodes.Add(treeRootNode);

                TreeNode newTreeNode = this.mFolderTree.Nodes[0];
                AddNode(xmlRootNode, newTreeNode, expandNodes);
            }
            else
            {
                XmlNodeList xmlNodeList = xmlDoc.DocumentElement.ChildNodes;

                for (int i = 0; i < xmlNodeList.Count; ++i)
                {
                    XmlNode xmlFolderNode = xmlNodeList[i];

                    if (xmlFolderNode != null)
                    {
                        TreeNode treeHeadNode = new TreeNode(xmlFolderNode.Name);
                        this.ConfigureTreeNode(xmlFolderNode, treeHeadNode, tabId, expandNodes);
                        this.mFolderTree.Nodes.Add(treeHeadNode);

                        AddNode(xmlFolderNode, treeHeadNode, expandNodes);
                    }
                }
            }

            // expand nodes that need to be expanded
            for (int i = 0; i < expandNodes.Count; ++i)
            {
                // Find matches on the Name key, which is the id string, and searches all
                // descendants. This only works because ConfigureTreeNode stores the id as the
                // node's Name.
                TreeNode[] matches = this.mFolderTree.Nodes.Find(expandNodes[i].ToString(), true);
                for (int j = 0; j < matches.Length; ++j)
                {
                    TreeNode treeNode = matches[j];
                    if (treeNode != null) treeNode.Expand();
                }
            }
        }

        private void ConfigureTreeNode(XmlNode xNode, TreeNode treeHeadNode, int tabId, ArrayList expandNodes)
        {
            XmlNodeAttributeData attributes = new XmlNodeAttributeData();
            GetNodeAttributeData(attributes, xNode);

            int newNodeId = attributes.mId;

            // the node id is used as the string key name
            treeHeadNode.Name = newNodeId.ToString();
            treeHeadNode.Text = attributes.mName.Trim();

            bool showExpanded = attributes.mShowExpanded;
            // The Tag holds the node's showExpanded flag as a bool.
            treeHeadNode.Tag = showExpanded;

            //
            // FOLDER HANDLING
            //

            // get and process the folder info: including icons
            String folder = attributes.mFullPath;
            Icon closedIcon = GetSpecificFolderIcon(folder, WCtrFolderIconType.ICON_FOLDER_CLOSED, WCtrIconSize.SMALL_ICON);
            if (closedIcon != null)
            {
                // The "closed" and "open" suffixes give each folder two separate ImageList keys,
                // so both states of the same path can be stored.
                string iconKey = folder + "closed";
                this.mFolderImageList.Images.Add(iconKey, closedIcon);
                treeHeadNode.ImageKey = iconKey;
            }

            Icon openIcon = GetSpecificFolderIcon(folder, WCtrFolderIconType.ICON_FOLDER_EXPANDED, WCtrIconSize.SMALL_ICON);
            if (openIcon != null)
            {
                string iconKey = folder + "open";
                this.mFolderImageList.Images.Add(iconKey, openIcon);
                treeHeadNode.SelectedImageKey = iconKey;
            }

            // The folder marked initial is shown until a folder is selected on that tab.
            if (attributes.mShowInitially == true && mCurrentFolderIds[tabId] < 0)
            {
                // mCurrentFolderIds is indexed by tab id, so it must already be sized to hold
                // every tab id before any tree for that tab is built.
                mCurrentFolderIds[tabId] = newNodeId;
            }

            // set the font
            if (attributes.mShowBold == true)
            {
                // Bold is added to the tree's existing font style instead of replacing it, so
                // italic or underline settings carry over.
                FontStyle fs = this.mFolderTree.Font.Style | FontStyle.Bold;
                treeHeadNode.NodeFont = new System.Drawing.Font(this.mFolderTree.Font.Name, this.mFolderTree.Font.Size, fs, this.mFolderTree.Font.Unit);
            }

            // add it to the "expand-later-list"
            if (showExpanded)
            {
                // Expansion is deferred until the whole tree is built, because expanding a node
                // whose children are not yet added would show nothing.
                expandNodes.Add(treeHeadNode.Name);
            }
        }

        //---------------------------------------------------------------------------
        private void SetupBackgroundImages()
        {
            // note: due to the dynamic design of the UI, the images stored in RALDAREN.Layout files
            // need to be all aligned on the right (so the gallery folder name, subtext and mgr
            // link are aligned likewise). in order to achieve this and allow maximal UI width
            // (from the layout side), we'll need to paint the remainder of the image and align it
            // to the layout and copy that to the background
            //
            // also handles if these images haven't been set / error-handling

            Graphics gs;
            Bitmap bkImage;
            Image orgImage = this.mFolderMetaPnl.BackgroundImage;

            // The designer-set background becomes the narrow variant, used while the folder tree
            // is visible. The widened copy is used when the tree is hidden.
            mFolderMetaBkgndNarrow = orgImage;

            // continue
            if (orgImage != null)
            {
                try
                {
                    // this is the larger graphics area where the new background image will be rendered
                    // into (we also use this as the background resource to return...)... set the
                    // rendering area of this graphics context around the current meta-pnl-tree size
                    bkImage = new Bitmap(mLayoutPnl.Width, mFolderMetaBkgndNarrow.Height, PixelFormat.Format32bppArgb);
                    gs = Graphics.FromImage(bkImage);

                    // determine background color: use the pixel at (0,0) on the current background
                    // (and assuming no other background on the fly.. just fill the entire background color..
                    Color inputColor;
                    using (Bitmap narrowCopy = new Bitmap(mFolderMetaBkgndNarrow))
                        inputColor = narrowCopy.GetPixel(0, 0);
                    using (SolidBrush backgroundBrush = new SolidBrush(inputColor))
                    {
                        // fill background color
                        Rectangle fillRect = new Rectangle(new Point(0, 0), bkImage.Size);
                        gs.FillRectangle(backgroundBrush, fillRect);

                        // draw the existing image on top
                        Rectangle imageRect = new Rectangle(this.mLayoutPnl.Width - mFolderMetaBkgndNarrow.Width, 0, mFolderMetaBkgndNarrow.Width, mFolderMetaBkgndNarrow.Height);
                        gs.DrawImage(mFolderMetaBkgndNarrow, imageRect);

                        mFolderMetaBkgndWide = bkImage;
                        gs.Dispose();
                    }   // smart scope
                }
                catch (Exception)
                {
                    // If widening fails, the wide background falls back to the narrow image, so
                    // HideFolderTree always has some image to show.
                    if (mFolderMetaBkgndNarrow != null)
                        mFolderMetaBkgndWide = mFolderMetaBkgndNarrow;
                }
            }
        }

        private void SetupKnownFileIconOverrides()
        {
            if (mFileIconOverrides == null)
                mFileIconOverrides = new System.Collections.Hashtable();
            else
                mFileIconOverrides.Clear();

            ResourceManager oResMgr = new ResourceManager(kStringResource, Assembly.GetExecutingAssembly());

            // large icon first
            Bitmap bmpNew = new Bitmap((Bitmap)oResMgr.GetObject("IMG_GallItemIcon-Help-Lrg"));
            // The table is cleared or newly created just above, so these keys are normally absent.
            // The check only guards against a duplicate-key exception.
            if (!mFileIconOverrides.ContainsKey(".chm-large"))
                mFileIconOverrides.Add(".chm-large", bmpNew);


            // now small
            bmpNew = new Bitmap((Bitmap)oResMgr.GetObject("IMG_GallItemIcon-Help-Sm"));
            if (!mFileIconOverrides.ContainsKey(".chm-small"))
                mFileIconOverrides.Add(".chm-small", bmpNew);
        }

        private void InvalidateSelectedTreeNodeIcon()
        {
            TreeNode selNode = this.mFolderTree.SelectedNode;

            if (selNode != null)
            {
                Rectangle selectBounds = selNode.Bounds;

                // the folder icon is located at Bounds.x-20 and requires
                // 20 pixels to be fully redrawn on the screen; invalidate that rect
                selectBounds.X -= 20;
                selectBounds.Width = 20;
                mFolderTree.Invalidate(selectBounds);
            }
        }

        private Image GetDefaultNodeBannerBkgnd()
        {
            ResourceManager oResMgr = new ResourceManager(kStringResource, Assembly.GetExecutingAssembly());
            return (Image)oResMgr.GetObject("IMG_NodeBannerBackground");
        }


        private void SetupUACShieldControl()
        {
            // we also want to take the currently selected manager link anchor
            // and float the UAC shield on the left side of the link with a 1px padding
            Point newShieldLocation = new Point(mManageLink.Location.X - 1 - mUACShield.Width, mManageLink.Location.Y - 1);
            mUACShield.Location = newShieldLocation;
            
            // and then set the image to that of the UAC shield (in the new location)
            Icon uacShieldIcon = GetUACShieldIcon();
            if (null != uacShieldIcon)
            {
                mUACShield.BackgroundImage = uacShieldIcon.ToBitmap();
            }
        }

        private Icon GetUACShieldIcon()
        {
            Icon ret = null;

            // 16x16 copy of the system shield icon
            try
            {
                // A 16x16 copy of the system shield. On failure the method returns null, and the
                // caller then leaves the shield without an image.
                ret = new Icon(SystemIcons.Shield, 16, 16);
            }
            catch (Exception)
            {
                ret = null;
            }

            return ret;
        }

        private unsafe Icon GetSpecificFolderIcon(String fullFolderPath, WCtrFolderIconType icnType, WCtrIconSize icnSize)
        {
            // this may have already been initialized, but we have to initialize this top-down from the user function,
            // so we haven't had the chance yet...
            if (mLoadedIcons == null)
                mLoadedIcons = new Dictionary<IconPath, Icon>();


            // resolve the icon id first
            IconPath specificFolderIconPath = mWCtrCallbacks->ResolveSpecificFolderViewIcon(fullFolderPath, icnType, icnSize);

            // if already have this icon, just return that
            // (the dictionary lookup does not match equal icon paths, so compare their fields)
            foreach (KeyValuePair<IconPath, Icon> cachedIcon in mLoadedIcons)
            {
                // Sizes and indexes must match exactly, but paths are compared without regard to
                // case, so the same folder spelled with different casing still hits the cache.
                if ((cachedIcon.Key.mSize == specificFolderIconPath.mSize) &&
                    (cachedIcon.Key.mIdx == specificFolderIconPath.mIdx) &&
                    (0 == String.Compare(cachedIcon.Key.mPath, specificFolderIconPath.mPath, true)))
                {
                    return cachedIcon.Value;
                }
            }

            // otherwise resolve the icon
            Icon specificFolderIcon = mWCtrCallbacks->ExtractSpecificFolderViewIcon(fullFolderPath, icnType, icnSize);

            // and add to the cache before return
            mLoadedIcons.Add(specificFolderIconPath, specificFolderIcon);
            return specificFolderIcon;
        }

        #endregion


        #region Events
        //---------------------------------------------------------------------------
        // a node was selected
        private void mFolderTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // The whole tree is repainted so the folder icons of the previously selected node and
            // the new one both redraw.
            mFolderTree.Invalidate();

            // we're only going to update nodes that have valid ids (otherwise, they're
            // probably just categories for their children folder nodes){
            TreeNode node = e.Node;
            // Only nodes with an id of 0 or above load meta data, items and a banner. Selecting a
            // -1 category node leaves the current view unchanged.
            int id = Int32.Parse(node.Name);

            if (id >= 0)
            {
                int tabId = Convert.ToInt32(mFolderTree.Tag);
                // Remembers the selected folder per tab so that switching tabs can restore it.
                mCurrentFolderIds[tabId] = id;

                ShowMetaDataString(id, node.Text);
                SetupItemsList(id);
                SetNodeBannerBackground(id);
            }
        }

        private void mItemList_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                OpenCurrentlySelectedListItem(false);
            }
        }

        private void mCloneDocumentSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenCurrentlySelectedListItem(true);
        }

        private void mExploreToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.HandleManageTabCommand(sender, false);
        }

        private void mOpenFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenCurrentlySelectedListItem(false);
        }

        private void mUseAsSourceForPlaybackFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenPlaybackFileListItem();
        }

        private void mExploreRootFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.HandleManageTabCommand(sender, true);
        }

        private void mFolderTree_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                e.Handled = true;

                // Preselecting the first item ensures that focus lands on an actual item. An empty
                // list just receives focus.
                if (mItemList.Items.Count > 0)
                {
                    if (mItemList.SelectedIndex < 0)
                        mItemList.SelectedIndex = 0;
                }

                mItemList.Focus();
            }

            // The plain Tab branch above also runs on Shift+Tab, because it checks only KeyCode.
            // This branch runs after it, so its focus target wins. Keep this check last in each
            // KeyUp handler.
            if ((e.KeyCode == Keys.Tab) && (e.Modifiers == Keys.Shift))
            {
                e.Handled = true;

                mTabControl.Focus();
            }
        }

        private void mItemList_KeyUp(object sender, KeyEventArgs e)
        {
            // we need to keep this circular ... if you're in the items list and hit tab, we want to 
            // go to the tab control
            if (e.KeyCode == Keys.Tab)
            {
                e.Handled = true;
                mTabControl.Focus();
            }

            // if you're in the items list and go shift+tab, we want to go to the tree control
            if ((e.KeyCode == Keys.Tab) && (e.Modifiers == Keys.Shift))
            {
                e.Handled = true;
                mFolderTree.Focus();
            }

            // Enter opens the selected item, just as a left double-click does.
            if (e.KeyCode == Keys.Return)
            {
                OpenCurrentlySelectedListItem(false);
                e.Handled = true;
            }
        }

        private void mTabControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                e.Handled = true;
                mFolderTree.Focus();
            }

            if ((e.KeyCode == Keys.Tab) && (e.Modifiers == Keys.Shift))
            {
                e.Handled = true;
                mItemList.Focus();
            }
        }

        private void mFolderTree_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode selNode = mFolderTree.GetNodeAt(e.Location);

            if (null != selNode)
            {
                // Selecting on mouse down means a right-click context menu acts on the node under
                // the cursor, not the previously selected one.
                mFolderTree.SelectedNode = selNode;
            }
        }

        private void mFolderTree_Leave(object sender, EventArgs e)
        {
            InvalidateSelectedTreeNodeIcon();
        }

        private void mFolderTree_Enter(object sender, EventArgs e)
        {
            InvalidateSelectedTreeNodeIcon();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                        components.Dispose();
                }
                finally
                {
                    // The base class is disposed even if disposing the components throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GalleryPane));
            this.mBorderPanel = new System.Windows.Forms.Panel();
            this.mLayoutPnl = new System.Windows.Forms.Panel();
            this.mFolderMetaPnl = new System.Windows.Forms.Panel();
            this.mFolderMetaDataTitle = new System.Windows.Forms.Label();
            this.mFolderMetaDataText = new System.Windows.Forms.Label();
            this.mVertDividerPnl = new System.Windows.Forms.Panel();
            this.mFolderTree = new System.Windows.Forms.TreeView();
            this.mFolderImageList = new System.Windows.Forms.ImageList(this.components);
            this.mHorizDividerPnl = new System.Windows.Forms.Panel();
            this.mItemListTemplate = new System.Windows.Forms.ListView();
            this.mItemColumn = new System.Windows.Forms.ColumnHeader();
            this.mGallTabTemplate = new System.Windows.Forms.TabControl();
            this.mGallTabPage1 = new System.Windows.Forms.TabPage();
            this.mCtxtMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mExploreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mExploreRootFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mRefreshTimer = new System.Windows.Forms.Timer(this.components);
            this.mManageLink = new System.Windows.Forms.LinkLabel();
            this.mUACShield = new System.Windows.Forms.PictureBox();
            this.mItemsCtxtMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mOpenFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mUseAsSourceForPlaybackFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mCloneDocumentSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mShowContainingFolderInExplorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mToolTip = new WCtrDotNetControls.NoParentToolTip(this.components);
            this.mBorderPanel.SuspendLayout();
            this.mLayoutPnl.SuspendLayout();
            this.mFolderMetaPnl.SuspendLayout();
            this.mGallTabTemplate.SuspendLayout();
            this.mCtxtMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mUACShield)).BeginInit();
            this.mItemsCtxtMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // mBorderPanel
            // 
            resources.ApplyResources(this.mBorderPanel, "mBorderPanel");
            this.mBorderPanel.BackColor = System.Drawing.Color.SteelBlue;
            this.mBorderPanel.Controls.Add(this.mLayoutPnl);
            this.mBorderPanel.Name = "mBorderPanel";
            // 
            // mLayoutPnl
            // 
            resources.ApplyResources(this.mLayoutPnl, "mLayoutPnl");
            this.mLayoutPnl.BackColor = System.Drawing.Color.White;
            this.mLayoutPnl.Controls.Add(this.mFolderMetaPnl);
            this.mLayoutPnl.Controls.Add(this.mVertDividerPnl);
            this.mLayoutPnl.Controls.Add(this.mFolderTree);
            this.mLayoutPnl.Controls.Add(this.mHorizDividerPnl);
            this.mLayoutPnl.Controls.Add(this.mItemListTemplate);
            this.mLayoutPnl.Name = "mLayoutPnl";
            // 
            // mFolderMetaPnl
            // 
            resources.ApplyResources(this.mFolderMetaPnl, "mFolderMetaPnl");
            this.mFolderMetaPnl.BackColor = System.Drawing.Color.Transparent;
            this.mFolderMetaPnl.Controls.Add(this.mFolderMetaDataTitle);
            this.mFolderMetaPnl.Controls.Add(this.mFolderMetaDataText);
            this.mFolderMetaPnl.Name = "mFolderMetaPnl";
            // 
            // mFolderMetaDataTitle
            // 
            this.mFolderMetaDataTitle.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mFolderMetaDataTitle, "mFolderMetaDataTitle");
            this.mFolderMetaDataTitle.ForeColor = System.Drawing.Color.Black;
            this.mFolderMetaDataTitle.Name = "mFolderMetaDataTitle";
            // 
            // mFolderMetaDataText
            // 
            this.mFolderMetaDataText.AutoEllipsis = true;
            this.mFolderMetaDataText.BackColor = System.Drawing.Color.Transparent;
            this.mFolderMetaDataText.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.mFolderMetaDataText, "mFolderMetaDataText");
            this.mFolderMetaDataText.Name = "mFolderMetaDataText";
            // 
            // mVertDividerPnl
            // 
            resources.ApplyResources(this.mVertDividerPnl, "mVertDividerPnl");
            this.mVertDividerPnl.BackColor = System.Drawing.Color.SteelBlue;
            this.mVertDividerPnl.Cursor = System.Windows.Forms.Cursors.Default;
            this.mVertDividerPnl.Name = "mVertDividerPnl";
            // 
            // mFolderTree
            // 
            resources.ApplyResources(this.mFolderTree, "mFolderTree");
            this.mFolderTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mFolderTree.HideSelection = false;
            this.mFolderTree.ImageList = this.mFolderImageList;
            this.mFolderTree.Name = "mFolderTree";
            this.mFolderTree.ShowLines = false;
            this.mFolderTree.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.mFolderTree_AfterCollapse);
            this.mFolderTree.Enter += new System.EventHandler(this.mFolderTree_Enter);
            this.mFolderTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.mFolderTree_AfterSelect);
            this.mFolderTree.Leave += new System.EventHandler(this.mFolderTree_Leave);
            this.mFolderTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mFolderTree_MouseDown);
            this.mFolderTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this.mFolderTree_KeyUp);
            this.mFolderTree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.mFolderTree_AfterExpand);
            // 
            // mFolderImageList
            // 
            this.mFolderImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.mFolderImageList, "mFolderImageList");
            this.mFolderImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // mHorizDividerPnl
            // 
            resources.ApplyResources(this.mHorizDividerPnl, "mHorizDividerPnl");
            this.mHorizDividerPnl.BackColor = System.Drawing.Color.SteelBlue;
            this.mHorizDividerPnl.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.mHorizDividerPnl.Name = "mHorizDividerPnl";
            // 
            // mItemListTemplate
            // 
            resources.ApplyResources(this.mItemListTemplate, "mItemListTemplate");
            this.mItemListTemplate.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mItemListTemplate.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mItemColumn});
            this.mItemListTemplate.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.mItemListTemplate.MultiSelect = false;
            this.mItemListTemplate.Name = "mItemListTemplate";
            this.mItemListTemplate.ShowGroups = false;
            this.mItemListTemplate.ShowItemToolTips = true;
            this.mItemListTemplate.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.mItemListTemplate.UseCompatibleStateImageBehavior = false;
            this.mItemListTemplate.View = System.Windows.Forms.View.SmallIcon;
            this.mItemListTemplate.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.mItemList_MouseDoubleClick);
            this.mItemListTemplate.KeyUp += new System.Windows.Forms.KeyEventHandler(this.mItemList_KeyUp);
            // 
            // mItemColumn
            // 
            resources.ApplyResources(this.mItemColumn, "mItemColumn");
            // 
            // mGallTabTemplate
            // 
            this.mGallTabTemplate.Controls.Add(this.mGallTabPage1);
            resources.ApplyResources(this.mGallTabTemplate, "mGallTabTemplate");
            this.mGallTabTemplate.Name = "mGallTabTemplate";
            this.mGallTabTemplate.SelectedIndex = 0;
            this.mGallTabTemplate.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            // 
            // mGallTabPage1
            // 
            resources.ApplyResources(this.mGallTabPage1, "mGallTabPage1");
            this.mGallTabPage1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mGallTabPage1.Name = "mGallTabPage1";
            this.mGallTabPage1.UseVisualStyleBackColor = true;
            // 
            // mCtxtMenuStrip
            // 
            this.mCtxtMenuStrip.BackColor = System.Drawing.Color.White;
            this.mCtxtMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mExploreToolStripMenuItem,
            this.mExploreRootFolderToolStripMenuItem});
            this.mCtxtMenuStrip.Name = "mCtxtMenuStrip";
            this.mCtxtMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mCtxtMenuStrip.ShowImageMargin = false;
            resources.ApplyResources(this.mCtxtMenuStrip, "mCtxtMenuStrip");
            // 
            // mExploreToolStripMenuItem
            // 
            resources.ApplyResources(this.mExploreToolStripMenuItem, "mExploreToolStripMenuItem");
            this.mExploreToolStripMenuItem.Name = "mExploreToolStripMenuItem";
            this.mExploreToolStripMenuItem.Tag = "-1";
            this.mExploreToolStripMenuItem.Click += new System.EventHandler(this.mExploreToolStripMenuItem_Click);
            // 
            // mExploreRootFolderToolStripMenuItem
            // 
            this.mExploreRootFolderToolStripMenuItem.Name = "mExploreRootFolderToolStripMenuItem";
            resources.ApplyResources(this.mExploreRootFolderToolStripMenuItem, "mExploreRootFolderToolStripMenuItem");
            this.mExploreRootFolderToolStripMenuItem.Click += new System.EventHandler(this.mExploreRootFolderToolStripMenuItem_Click);
            // 
            // mRefreshTimer
            // 
            this.mRefreshTimer.Interval = 1000;
            this.mRefreshTimer.Tick += new System.EventHandler(this.OnRefreshTimer_Tick);
            // 
            // mManageLink
            // 
            this.mManageLink.ActiveLinkColor = System.Drawing.Color.FromArgb(46, 86, 119);
            resources.ApplyResources(this.mManageLink, "mManageLink");
            this.mManageLink.BackColor = System.Drawing.Color.Transparent;
            this.mManageLink.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.mManageLink.LinkColor = System.Drawing.Color.SteelBlue;
            this.mManageLink.Name = "mManageLink";
            this.mManageLink.TabStop = true;
            this.mManageLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mManageLink_LinkClicked);
            // 
            // mUACShield
            // 
            resources.ApplyResources(this.mUACShield, "mUACShield");
            this.mUACShield.Name = "mUACShield";
            this.mUACShield.TabStop = false;
            // 
            // mItemsCtxtMenu
            // 
            this.mItemsCtxtMenu.BackColor = System.Drawing.Color.White;
            this.mItemsCtxtMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mOpenFileToolStripMenuItem,
            this.mUseAsSourceForPlaybackFileToolStripMenuItem,
            this.mCloneDocumentSettingsToolStripMenuItem,
            this.toolStripSeparator1,
            this.mShowContainingFolderInExplorerToolStripMenuItem});
            this.mItemsCtxtMenu.Name = "mItemsCtxtMenu";
            this.mItemsCtxtMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mItemsCtxtMenu.ShowImageMargin = false;
            resources.ApplyResources(this.mItemsCtxtMenu, "mItemsCtxtMenu");
            // 
            // mOpenFileToolStripMenuItem
            // 
            this.mOpenFileToolStripMenuItem.Name = "mOpenFileToolStripMenuItem";
            resources.ApplyResources(this.mOpenFileToolStripMenuItem, "mOpenFileToolStripMenuItem");
            this.mOpenFileToolStripMenuItem.Click += new System.EventHandler(this.mOpenFileToolStripMenuItem_Click);
            // 
            // mUseAsSourceForPlaybackFileToolStripMenuItem
            // 
            this.mUseAsSourceForPlaybackFileToolStripMenuItem.Name = "mUseAsSourceForPlaybackFileToolStripMenuItem";
            resources.ApplyResources(this.mUseAsSourceForPlaybackFileToolStripMenuItem, "mUseAsSourceForPlaybackFileToolStripMenuItem");
            this.mUseAsSourceForPlaybackFileToolStripMenuItem.Click += new System.EventHandler(this.mUseAsSourceForPlaybackFileToolStripMenuItem_Click);
            // 
            // mCloneDocumentSettingsToolStripMenuItem
            // 
            this.mCloneDocumentSettingsToolStripMenuItem.Name = "mCloneDocumentSettingsToolStripMenuItem";
            resources.ApplyResources(this.mCloneDocumentSettingsToolStripMenuItem, "mCloneDocumentSettingsToolStripMenuItem");
            this.mCloneDocumentSettingsToolStripMenuItem.Click += new System.EventHandler(this.mCloneDocumentSettingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // mShowContainingFolderInExplorerToolStripMenuItem
            // 
            this.mShowContainingFolderInExplorerToolStripMenuItem.Name = "mShowContainingFolderInExplorerToolStripMenuItem";
            resources.ApplyResources(this.mShowContainingFolderInExplorerToolStripMenuItem, "mShowContainingFolderInExplorerToolStripMenuItem");
            this.mShowContainingFolderInExplorerToolStripMenuItem.Click += new System.EventHandler(this.mShowContainingFolderInExplorerToolStripMenuItem_Click);
            // 
            // mToolTip
            // 
            this.mToolTip.AutomaticDelay = 1000;
            this.mToolTip.AutoPopDelay = 5000;
            this.mToolTip.InitialDelay = 1000;
            this.mToolTip.ReshowDelay = 500;
            // 
            // GalleryPane
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mUACShield);
            this.Controls.Add(this.mManageLink);
            this.Controls.Add(this.mBorderPanel);
            this.Controls.Add(this.mGallTabTemplate);
            this.Name = "GalleryPane";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.GalleryPane_Load);
            this.mBorderPanel.ResumeLayout(false);
            this.mLayoutPnl.ResumeLayout(false);
            this.mFolderMetaPnl.ResumeLayout(false);
            this.mGallTabTemplate.ResumeLayout(false);
            this.mCtxtMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mUACShield)).EndInit();
            this.mItemsCtxtMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// sorts list box items by their title, ignoring case
        /// </summary>
        private class ListBoxItemTitleComparer : System.Collections.IComparer
        {
            public ListBoxItemTitleComparer()
            {
            }

            public virtual int Compare(object x, object y)
            {
                ListBoxItemEx itemX = x as ListBoxItemEx;
                ListBoxItemEx itemY = y as ListBoxItemEx;

                if (itemX != null && itemY != null)
                {
                    // Titles are compared without regard to case, so "abc" and "ABC" sort
                    // together.
                    return new System.Collections.CaseInsensitiveComparer().Compare(itemX.Title, itemY.Title);
                }

                // Anything that is not a ListBoxItemEx compares as equal and keeps no defined
                // order.
                return 0;
            }
        }
    }
}
