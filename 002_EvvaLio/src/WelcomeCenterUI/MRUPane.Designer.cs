namespace WelcomeCenterUI
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    public partial class MRUPane : UserControl
    {
        /// <summary>
        /// Stops the clone-enabler timer before the components container is disposed, so no further
        /// tick can run against controls that are being torn down. The base Dispose runs in the
        /// finally block, so it is reached even if disposing the components throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    mCloneEnablerTimer.Enabled = false;
                    components?.Dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // Finalizer path: managed members such as the timer and the components container
                // are left alone here, and only the base control releases its own resources.
                base.Dispose(false);
            }
        }

        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MRUPane));
            this.mMRUTabTemplate = new System.Windows.Forms.TabControl();
            this.mMRUCtxtMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mCleanupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mClearAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mTabPageMRU = new System.Windows.Forms.TabPage();
            this.mBtnNewTmpl = new System.Windows.Forms.Button();
            this.mBtnImageList = new System.Windows.Forms.ImageList(this.components);
            this.mBtnOpenTmpl = new System.Windows.Forms.Button();
            this.mMRUList = new System.Windows.Forms.ListView();
            this.mColHdrFile = new System.Windows.Forms.ColumnHeader();
            this.mFileImageList = new System.Windows.Forms.ImageList(this.components);
            this.mBorderPanel = new System.Windows.Forms.Panel();
            this.mLayoutPnl = new System.Windows.Forms.Panel();
            this.mEdtSearch = new System.Windows.Forms.TextBox();
            this.mLblSearch = new System.Windows.Forms.Label();
            this.mBtnCloneTmpl = new System.Windows.Forms.Button();
            this.mItemCtxtMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mOpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mOpenAsPlaybackFileSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mCloneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mRemoveItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mOpenFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mRemoveBrokenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mRemoveAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mCloneEnablerTimer = new System.Windows.Forms.Timer(this.components);
            this.mBtnToolTips = new WCtrDotNetControls.NoParentToolTip(this.components);
            this.mMRUTabTemplate.SuspendLayout();
            this.mMRUCtxtMenu.SuspendLayout();
            this.mBorderPanel.SuspendLayout();
            this.mLayoutPnl.SuspendLayout();
            this.mItemCtxtMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // mMRUTabTemplate
            // 
            this.mMRUTabTemplate.ContextMenuStrip = this.mMRUCtxtMenu;
            this.mMRUTabTemplate.Controls.Add(this.mTabPageMRU);
            resources.ApplyResources(this.mMRUTabTemplate, "mMRUTabTemplate");
            this.mMRUTabTemplate.Name = "mMRUTabTemplate";
            this.mMRUTabTemplate.SelectedIndex = 0;
            this.mMRUTabTemplate.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.mMRUTabTemplate.TabStop = false;
            // 
            // mMRUCtxtMenu
            // 
            this.mMRUCtxtMenu.BackColor = System.Drawing.Color.White;
            this.mMRUCtxtMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mCleanupToolStripMenuItem,
            this.mClearAllToolStripMenuItem});
            this.mMRUCtxtMenu.Name = "mCtxtMenuStrip";
            this.mMRUCtxtMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mMRUCtxtMenu.ShowImageMargin = false;
            resources.ApplyResources(this.mMRUCtxtMenu, "mMRUCtxtMenu");
            // 
            // mCleanupToolStripMenuItem
            // 
            this.mCleanupToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.mCleanupToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mCleanupToolStripMenuItem.Name = "mCleanupToolStripMenuItem";
            resources.ApplyResources(this.mCleanupToolStripMenuItem, "mCleanupToolStripMenuItem");
            this.mCleanupToolStripMenuItem.Tag = "-1";
            this.mCleanupToolStripMenuItem.Click += new System.EventHandler(this.mCleanupListToolStripMenuItem_Click);
            // 
            // mClearAllToolStripMenuItem
            // 
            this.mClearAllToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.mClearAllToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mClearAllToolStripMenuItem.Name = "mClearAllToolStripMenuItem";
            resources.ApplyResources(this.mClearAllToolStripMenuItem, "mClearAllToolStripMenuItem");
            this.mClearAllToolStripMenuItem.Tag = "-1";
            this.mClearAllToolStripMenuItem.Click += new System.EventHandler(this.mClearAllListToolStripMenuItem_Click);
            // 
            // mTabPageMRU
            // 
            resources.ApplyResources(this.mTabPageMRU, "mTabPageMRU");
            this.mTabPageMRU.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mTabPageMRU.Name = "mTabPageMRU";
            this.mTabPageMRU.UseVisualStyleBackColor = true;
            // 
            // mBtnNewTmpl
            // 
            resources.ApplyResources(this.mBtnNewTmpl, "mBtnNewTmpl");
            this.mBtnNewTmpl.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.mBtnNewTmpl.FlatAppearance.BorderSize = 0;
            this.mBtnNewTmpl.ImageList = this.mBtnImageList;
            this.mBtnNewTmpl.Name = "mBtnNewTmpl";
            this.mBtnToolTips.SetToolTip(this.mBtnNewTmpl, resources.GetString("mBtnNewTmpl.ToolTip"));
            this.mBtnNewTmpl.UseVisualStyleBackColor = true;
            // 
            // mBtnImageList
            // 
            this.mBtnImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mBtnImageList.ImageStream")));
            this.mBtnImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.mBtnImageList.Images.SetKeyName(0, "BtnImg_New.png");
            this.mBtnImageList.Images.SetKeyName(1, "BtnImg_Clone.png");
            this.mBtnImageList.Images.SetKeyName(2, "BtnImg_Open.png");
            // 
            // mBtnOpenTmpl
            // 
            resources.ApplyResources(this.mBtnOpenTmpl, "mBtnOpenTmpl");
            this.mBtnOpenTmpl.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.mBtnOpenTmpl.FlatAppearance.BorderSize = 0;
            this.mBtnOpenTmpl.ImageList = this.mBtnImageList;
            this.mBtnOpenTmpl.Name = "mBtnOpenTmpl";
            this.mBtnToolTips.SetToolTip(this.mBtnOpenTmpl, resources.GetString("mBtnOpenTmpl.ToolTip"));
            this.mBtnOpenTmpl.UseVisualStyleBackColor = true;
            // 
            // mMRUList
            // 
            resources.ApplyResources(this.mMRUList, "mMRUList");
            this.mMRUList.BackColor = System.Drawing.SystemColors.Window;
            this.mMRUList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mColHdrFile});
            this.mMRUList.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mMRUList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.mMRUList.LargeImageList = this.mFileImageList;
            this.mMRUList.MultiSelect = false;
            this.mMRUList.Name = "mMRUList";
            this.mMRUList.ShowItemToolTips = true;
            this.mMRUList.SmallImageList = this.mFileImageList;
            this.mMRUList.UseCompatibleStateImageBehavior = false;
            this.mMRUList.View = System.Windows.Forms.View.Details;
            this.mMRUList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.mMRUList_MouseDoubleClick);
            this.mMRUList.Leave += new System.EventHandler(this.mMRUList_Leave);
            this.mMRUList.MouseEnter += new System.EventHandler(this.mMRUList_MouseEnter);
            this.mMRUList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mMRUList_MouseDown);
            // 
            // mColHdrFile
            // 
            resources.ApplyResources(this.mColHdrFile, "mColHdrFile");
            // 
            // mFileImageList
            // 
            this.mFileImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mFileImageList.ImageStream")));
            this.mFileImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.mFileImageList.Images.SetKeyName(0, "BtnImg_adicht.png");
            // 
            // mBorderPanel
            // 
            resources.ApplyResources(this.mBorderPanel, "mBorderPanel");
            this.mBorderPanel.BackColor = System.Drawing.Color.SteelBlue;
            this.mBorderPanel.Controls.Add(this.mLayoutPnl);
            this.mBorderPanel.Name = "mBorderPanel";
            this.mBorderPanel.TabStop = true;
            // 
            // mLayoutPnl
            // 
            resources.ApplyResources(this.mLayoutPnl, "mLayoutPnl");
            this.mLayoutPnl.BackColor = System.Drawing.SystemColors.Window;
            this.mLayoutPnl.Controls.Add(this.mEdtSearch);
            this.mLayoutPnl.Controls.Add(this.mLblSearch);
            this.mLayoutPnl.Controls.Add(this.mBtnCloneTmpl);
            this.mLayoutPnl.Controls.Add(this.mBtnNewTmpl);
            this.mLayoutPnl.Controls.Add(this.mMRUList);
            this.mLayoutPnl.Controls.Add(this.mBtnOpenTmpl);
            this.mLayoutPnl.Name = "mLayoutPnl";
            this.mLayoutPnl.TabStop = true;
            // 
            // mEdtSearch
            // 
            resources.ApplyResources(this.mEdtSearch, "mEdtSearch");
            this.mEdtSearch.Name = "mEdtSearch";
            this.mEdtSearch.TextChanged += new System.EventHandler(this.mEdtSearch_TextChanged);
            // 
            // mLblSearch
            // 
            resources.ApplyResources(this.mLblSearch, "mLblSearch");
            this.mLblSearch.Name = "mLblSearch";
            // 
            // mBtnCloneTmpl
            // 
            resources.ApplyResources(this.mBtnCloneTmpl, "mBtnCloneTmpl");
            this.mBtnCloneTmpl.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.mBtnCloneTmpl.FlatAppearance.BorderSize = 0;
            this.mBtnCloneTmpl.ImageList = this.mBtnImageList;
            this.mBtnCloneTmpl.Name = "mBtnCloneTmpl";
            this.mBtnToolTips.SetToolTip(this.mBtnCloneTmpl, resources.GetString("mBtnCloneTmpl.ToolTip"));
            this.mBtnCloneTmpl.UseVisualStyleBackColor = true;
            // 
            // mItemCtxtMenu
            // 
            this.mItemCtxtMenu.BackColor = System.Drawing.Color.White;
            this.mItemCtxtMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mOpenToolStripMenuItem,
            this.mOpenAsPlaybackFileSourceToolStripMenuItem,
            this.mCloneToolStripMenuItem,
            this.mRemoveItemToolStripMenuItem,
            this.toolStripSeparator1,
            this.mOpenFolderToolStripMenuItem,
            this.toolStripSeparator2,
            this.mRemoveBrokenToolStripMenuItem,
            this.mRemoveAllToolStripMenuItem});
            this.mItemCtxtMenu.Name = "mCtxtMenuStrip";
            this.mItemCtxtMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mItemCtxtMenu.ShowImageMargin = false;
            resources.ApplyResources(this.mItemCtxtMenu, "mItemCtxtMenu");
            // 
            // mOpenToolStripMenuItem
            // 
            this.mOpenToolStripMenuItem.Name = "mOpenToolStripMenuItem";
            resources.ApplyResources(this.mOpenToolStripMenuItem, "mOpenToolStripMenuItem");
            this.mOpenToolStripMenuItem.Tag = "-1";
            this.mOpenToolStripMenuItem.Click += new System.EventHandler(this.mOpenToolStripMenuItem_Click);
            // 
            // mOpenAsPlaybackFileSourceToolStripMenuItem
            // 
            this.mOpenAsPlaybackFileSourceToolStripMenuItem.Name = "mOpenAsPlaybackFileSourceToolStripMenuItem";
            resources.ApplyResources(this.mOpenAsPlaybackFileSourceToolStripMenuItem, "mOpenAsPlaybackFileSourceToolStripMenuItem");
            this.mOpenAsPlaybackFileSourceToolStripMenuItem.Tag = "-1";
            this.mOpenAsPlaybackFileSourceToolStripMenuItem.Click += new System.EventHandler(this.mOpenAsPlaybackFileSourceToolStripMenuItem_Click);
            // 
            // mCloneToolStripMenuItem
            // 
            this.mCloneToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.mCloneToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mCloneToolStripMenuItem.Name = "mCloneToolStripMenuItem";
            resources.ApplyResources(this.mCloneToolStripMenuItem, "mCloneToolStripMenuItem");
            this.mCloneToolStripMenuItem.Tag = "-1";
            this.mCloneToolStripMenuItem.Click += new System.EventHandler(this.mCloneToolStripMenuItem_Click);
            // 
            // mRemoveItemToolStripMenuItem
            // 
            this.mRemoveItemToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mRemoveItemToolStripMenuItem.Name = "mRemoveItemToolStripMenuItem";
            resources.ApplyResources(this.mRemoveItemToolStripMenuItem, "mRemoveItemToolStripMenuItem");
            this.mRemoveItemToolStripMenuItem.Tag = "-1";
            this.mRemoveItemToolStripMenuItem.Click += new System.EventHandler(this.mRemoveItemToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // mOpenFolderToolStripMenuItem
            // 
            this.mOpenFolderToolStripMenuItem.Name = "mOpenFolderToolStripMenuItem";
            resources.ApplyResources(this.mOpenFolderToolStripMenuItem, "mOpenFolderToolStripMenuItem");
            this.mOpenFolderToolStripMenuItem.Tag = "-1";
            this.mOpenFolderToolStripMenuItem.Click += new System.EventHandler(this.mOpenFolderToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // mRemoveBrokenToolStripMenuItem
            // 
            this.mRemoveBrokenToolStripMenuItem.Name = "mRemoveBrokenToolStripMenuItem";
            resources.ApplyResources(this.mRemoveBrokenToolStripMenuItem, "mRemoveBrokenToolStripMenuItem");
            this.mRemoveBrokenToolStripMenuItem.Tag = "-1";
            this.mRemoveBrokenToolStripMenuItem.Click += new System.EventHandler(this.mCleanupListToolStripMenuItem_Click);
            // 
            // mRemoveAllToolStripMenuItem
            // 
            this.mRemoveAllToolStripMenuItem.Name = "mRemoveAllToolStripMenuItem";
            resources.ApplyResources(this.mRemoveAllToolStripMenuItem, "mRemoveAllToolStripMenuItem");
            this.mRemoveAllToolStripMenuItem.Tag = "-1";
            this.mRemoveAllToolStripMenuItem.Click += new System.EventHandler(this.mClearAllListToolStripMenuItem_Click);
            // 
            // mCloneEnablerTimer
            // 
            this.mCloneEnablerTimer.Tick += new System.EventHandler(this.mCloneEnablerTimer_Tick);
            // 
            // MRUPane
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mMRUTabTemplate);
            this.Controls.Add(this.mBorderPanel);
            this.DoubleBuffered = true;
            this.Name = "MRUPane";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.MRUPane_Load);
            this.Leave += new System.EventHandler(this.MRUPane_Leave);
            this.mMRUTabTemplate.ResumeLayout(false);
            this.mMRUCtxtMenu.ResumeLayout(false);
            this.mBorderPanel.ResumeLayout(false);
            this.mLayoutPnl.ResumeLayout(false);
            this.mLayoutPnl.PerformLayout();
            this.mItemCtxtMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The template fields below are placed at design time; SetupControls copies their layout
        /// and tooltips onto these replacements, then removes or disposes them. Once that has run,
        /// use the non-template fields.
        /// </summary>
        private EvvaLio.WCtrTabControl mTabControl;
        private System.Windows.Forms.TabControl mMRUTabTemplate;
        private EvvaLio.ButtonCloneOpenNew mBtnOpen;
        private System.Windows.Forms.Button mBtnOpenTmpl;
        private System.Windows.Forms.ListView mMRUList;
        private System.Windows.Forms.ImageList mBtnImageList;
        private EvvaLio.ButtonCloneOpenNew mBtnNew;
        private System.Windows.Forms.Button mBtnNewTmpl;
        private System.Windows.Forms.ColumnHeader mColHdrFile;
        private System.Windows.Forms.Panel mBorderPanel;
        private System.Windows.Forms.Panel mLayoutPnl;
        private System.Windows.Forms.TabPage mTabPageMRU;
        private System.Windows.Forms.ImageList mFileImageList;
        private System.Windows.Forms.ContextMenuStrip mItemCtxtMenu;
        private System.Windows.Forms.ToolStripMenuItem mCloneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mOpenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mOpenAsPlaybackFileSourceToolStripMenuItem;
        private EvvaLio.ButtonCloneOpenNew mBtnClone;
        private System.Windows.Forms.Button mBtnCloneTmpl;
        /// <summary>
        /// Every button tooltip is read from and written to this one instance, so the replacement
        /// buttons keep the text set on their templates.
        /// </summary>
        private WCtrDotNetControls.NoParentToolTip mBtnToolTips;
        private System.Windows.Forms.Timer mCloneEnablerTimer;
        private System.Windows.Forms.ToolStripMenuItem mRemoveItemToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mOpenFolderToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip mMRUCtxtMenu;
        private System.Windows.Forms.ToolStripMenuItem mCleanupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mClearAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mRemoveBrokenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mRemoveAllToolStripMenuItem;
        private System.Windows.Forms.TextBox mEdtSearch;
        private System.Windows.Forms.Label mLblSearch;
        private System.ComponentModel.IContainer components;
    }
}
