namespace WelcomeCenterUI
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Security.Principal;
    using System.Text;
    using System.Windows.Forms;
    using EvvaLio;
    using WCtrDotNetControls;
    using WelcomeCenter;

    public partial class WCtrMainForm : Form
    {
        #region static text

        protected static string kBtnSupportText;
        protected static string kBtnLrngCtrText;
        protected static string kBtnFeatureMngText;
        protected static string kBtnEventCenterText;
        protected static string kBtnForumText;
        protected static string kBtnNewFeaturesText;

        #endregion

        #region instance fields

        private EvvaLio.DBFlowPanel mPaneFlowPanel;
        private EvvaLio.DBTablePanel mTblPanel;
        private System.Windows.Forms.CheckBox mChkAlwaysShow;
        private System.Windows.Forms.Panel mStatusPanel;
        private System.Windows.Forms.TableLayoutPanel mTblPanelTemplate;
        private System.Windows.Forms.Timer mPaintDelayTimer;
        private EvvaLio.SmoothLabel mHeaderLabel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.ImageList mImageList;
        private System.Windows.Forms.LinkLabel mFtrMngrLink;
        private Panel mQALinksPanel;
        private ButtonQuickAccess mBtnSupport;
        private Button btnSupportTmpl;
        private ButtonQuickAccess mBtnLrngCtr;
        private Button btnLrngCtrTmpl;
        private ButtonQuickAccess mBtnFeatureMng;
        private Button btnFeatureMngTmpl;
        private ButtonQuickAccess mBtnEventCenter;
        private Button btnEventCenterTmpl;
        private ButtonQuickAccess mBtnForum;
        private Button btnForumTmpl;
        private ButtonQuickAccess mBtnNewFeatures;
        private Button btnNewFeaturesTmpl;
        private NoParentToolTip mBtnToolTips;
        private ImageList mBtnImageList;
        private Label mLblVersion;
        private SmoothLabel mHeaderLabelWCtr;

        #endregion

        private System.ComponentModel.IContainer components;

        private unsafe WCtrCallback* mHost;
        protected int mGetContextMsg;
        protected int mContext;
        protected int mSnapZoneSize;
        protected bool mInSnapMode;
        protected Point mSnapCursorPos;

        #region component Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region create params

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get 
            {
                System.Windows.Forms.CreateParams cp = base.CreateParams;

                cp.Style |= unchecked((int)(
                    WindowStyles.WS_POPUP | 
                    WindowStyles.WS_CAPTION | 
                    WindowStyles.WS_SYSMENU));
                cp.ExStyle |= (int)(
                    WindowStyles.WS_EX_DLGMODALFRAME);

                return cp;
            }
        }
        #endregion

        #region component design code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WCtrMainForm));
            this.mChkAlwaysShow = new System.Windows.Forms.CheckBox();
            this.mStatusPanel = new System.Windows.Forms.Panel();
            this.mLblVersion = new System.Windows.Forms.Label();
            this.mFtrMngrLink = new System.Windows.Forms.LinkLabel();
            this.btnHelp = new System.Windows.Forms.Button();
            this.mImageList = new System.Windows.Forms.ImageList(this.components);
            this.mTblPanelTemplate = new System.Windows.Forms.TableLayoutPanel();
            this.mPaintDelayTimer = new System.Windows.Forms.Timer(this.components);
            this.btnSupportTmpl = new System.Windows.Forms.Button();
            this.mQALinksPanel = new System.Windows.Forms.Panel();
            this.btnFeatureMngTmpl = new System.Windows.Forms.Button();
            this.btnEventCenterTmpl = new System.Windows.Forms.Button();
            this.btnForumTmpl = new System.Windows.Forms.Button();
            this.btnNewFeaturesTmpl = new System.Windows.Forms.Button();
            this.btnLrngCtrTmpl = new System.Windows.Forms.Button();
            this.mBtnImageList = new System.Windows.Forms.ImageList(this.components);
            this.mHeaderLabelWCtr = new EvvaLio.SmoothLabel();
            this.mHeaderLabel = new EvvaLio.SmoothLabel();
            this.mBtnToolTips = new WCtrDotNetControls.NoParentToolTip(this.components);
            this.mStatusPanel.SuspendLayout();
            this.mQALinksPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mChkAlwaysShow
            // 
            resources.ApplyResources(this.mChkAlwaysShow, "mChkAlwaysShow");
            this.mChkAlwaysShow.BackColor = System.Drawing.Color.Transparent;
            this.mChkAlwaysShow.Checked = true;
            this.mChkAlwaysShow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mChkAlwaysShow.ForeColor = System.Drawing.Color.Black;
            this.mChkAlwaysShow.Name = "mChkAlwaysShow";
            this.mChkAlwaysShow.UseVisualStyleBackColor = false;
            this.mChkAlwaysShow.CheckedChanged += new System.EventHandler(this.mChkAlwaysShow_CheckedChanged);
            // 
            // mStatusPanel
            // 
            this.mStatusPanel.BackColor = System.Drawing.Color.White;
            this.mStatusPanel.Controls.Add(this.mLblVersion);
            this.mStatusPanel.Controls.Add(this.mFtrMngrLink);
            this.mStatusPanel.Controls.Add(this.btnHelp);
            this.mStatusPanel.Controls.Add(this.mChkAlwaysShow);
            resources.ApplyResources(this.mStatusPanel, "mStatusPanel");
            this.mStatusPanel.Name = "mStatusPanel";
            // 
            // mLblVersion
            // 
            resources.ApplyResources(this.mLblVersion, "mLblVersion");
            this.mLblVersion.Name = "mLblVersion";
            // 
            // mFtrMngrLink
            // 
            this.mFtrMngrLink.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(86)))), ((int)(((byte)(119)))));
            resources.ApplyResources(this.mFtrMngrLink, "mFtrMngrLink");
            this.mFtrMngrLink.BackColor = System.Drawing.Color.Transparent;
            this.mFtrMngrLink.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.mFtrMngrLink.LinkColor = System.Drawing.Color.SteelBlue;
            this.mFtrMngrLink.Name = "mFtrMngrLink";
            this.mFtrMngrLink.TabStop = true;
            this.mFtrMngrLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mFtrMngrLink_LinkClicked);
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.ImageList = this.mImageList;
            this.btnHelp.Name = "btnHelp";
            this.mBtnToolTips.SetToolTip(this.btnHelp, resources.GetString("btnHelp.ToolTip"));
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // mImageList
            // 
            this.mImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mImageList.ImageStream")));
            this.mImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.mImageList.Images.SetKeyName(0, "Icon_Help.png");
            // 
            // mTblPanelTemplate
            // 
            resources.ApplyResources(this.mTblPanelTemplate, "mTblPanelTemplate");
            this.mTblPanelTemplate.BackColor = System.Drawing.Color.Transparent;
            this.mTblPanelTemplate.Name = "mTblPanelTemplate";
            this.mTblPanelTemplate.TabStop = true;
            // 
            // mPaintDelayTimer
            // 
            this.mPaintDelayTimer.Tick += new System.EventHandler(this.mPaintDelayTimer_Tick);
            // 
            // btnSupportTmpl
            // 
            resources.ApplyResources(this.btnSupportTmpl, "btnSupportTmpl");
            this.btnSupportTmpl.Name = "btnSupportTmpl";
            this.mBtnToolTips.SetToolTip(this.btnSupportTmpl, resources.GetString("btnSupportTmpl.ToolTip"));
            this.btnSupportTmpl.UseVisualStyleBackColor = true;
            // 
            // mQALinksPanel
            // 
            this.mQALinksPanel.BackColor = System.Drawing.Color.White;
            this.mQALinksPanel.Controls.Add(this.btnFeatureMngTmpl);
            this.mQALinksPanel.Controls.Add(this.btnEventCenterTmpl);
            this.mQALinksPanel.Controls.Add(this.btnForumTmpl);
            this.mQALinksPanel.Controls.Add(this.btnNewFeaturesTmpl);
            this.mQALinksPanel.Controls.Add(this.btnLrngCtrTmpl);
            this.mQALinksPanel.Controls.Add(this.btnSupportTmpl);
            resources.ApplyResources(this.mQALinksPanel, "mQALinksPanel");
            this.mQALinksPanel.Name = "mQALinksPanel";
            // 
            // btnFeatureMngTmpl
            // 
            resources.ApplyResources(this.btnFeatureMngTmpl, "btnFeatureMngTmpl");
            this.btnFeatureMngTmpl.Name = "btnFeatureMngTmpl";
            this.mBtnToolTips.SetToolTip(this.btnFeatureMngTmpl, resources.GetString("btnFeatureMngTmpl.ToolTip"));
            this.btnFeatureMngTmpl.UseVisualStyleBackColor = true;
            // 
            // btnEventCenterTmpl
            // 
            resources.ApplyResources(this.btnEventCenterTmpl, "btnEventCenterTmpl");
            this.btnEventCenterTmpl.Name = "btnEventCenterTmpl";
            this.mBtnToolTips.SetToolTip(this.btnEventCenterTmpl, resources.GetString("btnEventCenterTmpl.ToolTip"));
            this.btnEventCenterTmpl.UseVisualStyleBackColor = true;
            // 
            // btnForumTmpl
            // 
            resources.ApplyResources(this.btnForumTmpl, "btnForumTmpl");
            this.btnForumTmpl.Name = "btnForumTmpl";
            this.mBtnToolTips.SetToolTip(this.btnForumTmpl, resources.GetString("btnForumTmpl.ToolTip"));
            this.btnForumTmpl.UseVisualStyleBackColor = true;
            // 
            // btnNewFeaturesTmpl
            // 
            resources.ApplyResources(this.btnNewFeaturesTmpl, "btnNewFeaturesTmpl");
            this.btnNewFeaturesTmpl.Name = "btnNewFeaturesTmpl";
            this.mBtnToolTips.SetToolTip(this.btnNewFeaturesTmpl, resources.GetString("btnNewFeaturesTmpl.ToolTip"));
            this.btnNewFeaturesTmpl.UseVisualStyleBackColor = true;
            // 
            // btnLrngCtrTmpl
            // 
            resources.ApplyResources(this.btnLrngCtrTmpl, "btnLrngCtrTmpl");
            this.btnLrngCtrTmpl.Name = "btnLrngCtrTmpl";
            this.mBtnToolTips.SetToolTip(this.btnLrngCtrTmpl, resources.GetString("btnLrngCtrTmpl.ToolTip"));
            this.btnLrngCtrTmpl.UseVisualStyleBackColor = true;
            // 
            // mBtnImageList
            // 
            this.mBtnImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mBtnImageList.ImageStream")));
            this.mBtnImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.mBtnImageList.Images.SetKeyName(0, "BtnImg_EventCtr.png");
            this.mBtnImageList.Images.SetKeyName(1, "BtnImg_FeatureMan.png");
            this.mBtnImageList.Images.SetKeyName(2, "BtnImg_Forum.png");
            this.mBtnImageList.Images.SetKeyName(3, "BtnImg_LearningCtr.png");
            this.mBtnImageList.Images.SetKeyName(4, "BtnImg_Support.png");
            // 
            // mHeaderLabelWCtr
            // 
            this.mHeaderLabelWCtr.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mHeaderLabelWCtr, "mHeaderLabelWCtr");
            this.mHeaderLabelWCtr.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(88)))), ((int)(((byte)(160)))));
            this.mHeaderLabelWCtr.Name = "mHeaderLabelWCtr";
            this.mHeaderLabelWCtr.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            // 
            // mHeaderLabel
            // 
            this.mHeaderLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mHeaderLabel, "mHeaderLabel");
            this.mHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(88)))), ((int)(((byte)(160)))));
            this.mHeaderLabel.Name = "mHeaderLabel";
            this.mHeaderLabel.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            // 
            // mBtnToolTips
            // 
            this.mBtnToolTips.AutoPopDelay = 10000;
            this.mBtnToolTips.InitialDelay = 500;
            this.mBtnToolTips.ReshowDelay = 100;
            // 
            // WCtrMainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mHeaderLabelWCtr);
            this.Controls.Add(this.mQALinksPanel);
            this.Controls.Add(this.mHeaderLabel);
            this.Controls.Add(this.mStatusPanel);
            this.Controls.Add(this.mTblPanelTemplate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WCtrMainForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.Form_Load);
            this.ResizeBegin += new System.EventHandler(this.Form_ResizeBegin);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Form_KeyUp);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
            this.ResizeEnd += new System.EventHandler(this.Form_ResizeEnd);
            this.mStatusPanel.ResumeLayout(false);
            this.mStatusPanel.PerformLayout();
            this.mQALinksPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion


        #region event handlers

        private void Form_KeyUp(object sender, KeyEventArgs e)
        {
            // Close if the user presses ESC
            if (e.KeyCode == Keys.Escape)
            {
                Close();
                e.Handled = true;
            }
        }

        private void Form_ResizeBegin(object sender, EventArgs e)
        {
        }

        private void Form_ResizeEnd(object sender, EventArgs e)
        {
        }

        private void mPaintDelayTimer_Tick(object sender, EventArgs e)
        {
            // Reset the cursor and show all the child controls
            Cursor = Cursors.Default;
            foreach (Control ctrl in Controls)
            {
                ctrl.Visible = true;
            }
            mPaintDelayTimer.Enabled = false;
        }
        #endregion

        #region methods

        public void SetInSnapMode(int zoneSize)
        {
            mSnapZoneSize = zoneSize;
            mInSnapMode = true;
            mSnapCursorPos = Cursor.Position;
        }

        public void AddMRUPane(MRUPane pane)
        {
            mPaneFlowPanel.SuspendLayout();
            mPaneFlowPanel.Controls.Add(pane);
            mPaneFlowPanel.PerformLayout();
            mPaneFlowPanel.ResumeLayout(false);
        }

        public void AddGalleryPane(GalleryPane pane)
        {
            pane.CreateControl();
            mPaneFlowPanel.SuspendLayout();
            mPaneFlowPanel.Controls.Add(pane);
            mPaneFlowPanel.PerformLayout();
            mPaneFlowPanel.ResumeLayout(true);
        }

        private void SetupBackgroundColours()
        {
            Bitmap bitmap = this.BackgroundImage != null ? new Bitmap(this.BackgroundImage) : null;
            if(bitmap != null)
            {
                Color colour = bitmap.GetPixel(0, 0);
                BackColor = colour;
                mStatusPanel.BackColor = colour;
                mQALinksPanel.BackColor = colour;
            }
            else
            {
                BackColor = Color.FromArgb(240, 240, 240); // column lt gray
            }
            if(bitmap != null)
            {
                bitmap.Dispose();
            }
        }

        private void CopyButtonProperties(Button fromButton, ButtonQuickAccess toButton)
        {
            toButton.ImageList = mBtnImageList;
            toButton.Image = fromButton.Image;
            toButton.Font = fromButton.Font;
            toButton.Enabled = fromButton.Enabled;
            toButton.TabIndex = fromButton.TabIndex;
            toButton.TabStop = fromButton.TabStop;
            toButton.Anchor = fromButton.Anchor;
            string str = mBtnToolTips.GetToolTip(fromButton);
            toButton.Location = fromButton.Location;
            toButton.Margin = fromButton.Margin;
            toButton.Padding = fromButton.Padding;
            toButton.Size = fromButton.Size;
            toButton.UseVisualStyleBackColor = fromButton.UseVisualStyleBackColor;
            mBtnToolTips.SetToolTip(toButton, str);
        }

        #endregion
    }
}
