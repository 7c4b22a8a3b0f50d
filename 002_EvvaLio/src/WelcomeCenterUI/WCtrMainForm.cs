namespace WelcomeCenterUI
{
    using System;
    using System.Windows.Forms;
    using EvvaLio;

    public partial class WCtrMainForm : Form
    {
        /// <summary>
        /// Builds the window for the host's callbacks, which are also stored for the panes made
        /// after it, and puts the working controls where the designer templates stand.
        /// </summary>
        internal unsafe WCtrMainForm(WCtrCallback* callback, int getContextMsg, int context)
        {
            mHost = callback;
            mGetContextMsg = getContextMsg;
            mContext = context;
            Interop.SetWelcomeCenterCallbacks(callback);

            InitializeComponent();
            StartPosition = FormStartPosition.Manual;

            kBtnSupportText = btnSupportTmpl.Text;
            kBtnLrngCtrText = btnLrngCtrTmpl.Text;
            kBtnFeatureMngText = btnFeatureMngTmpl.Text;
            kBtnEventCenterText = btnEventCenterTmpl.Text;
            kBtnForumText = btnForumTmpl.Text;
            kBtnNewFeaturesText = btnNewFeaturesTmpl.Text;

            SuspendLayout();
            mTblPanel = new DBTablePanel();
            mTblPanel.Name = "mTblPanel";
            mTblPanel.Bounds = mTblPanelTemplate.Bounds;
            mTblPanel.Anchor = mTblPanelTemplate.Anchor;
            mTblPanel.TabIndex = mTblPanelTemplate.TabIndex;
            mPaneFlowPanel = new DBFlowPanel();
            mPaneFlowPanel.Name = "mPaneFlowPanel";
            mPaneFlowPanel.Dock = DockStyle.Fill;
            mPaneFlowPanel.WrapContents = false;
            mTblPanel.Controls.Add(mPaneFlowPanel);
            Controls.Remove(mTblPanelTemplate);
            mTblPanelTemplate.Dispose();
            Controls.Add(mTblPanel);

            mBtnSupport = SwapButton(btnSupportTmpl, kBtnSupportText, 4, btnSupport_Click);
            mBtnLrngCtr = SwapButton(btnLrngCtrTmpl, kBtnLrngCtrText, 3, btnLrngCtr_Click);
            mBtnFeatureMng = SwapButton(btnFeatureMngTmpl, kBtnFeatureMngText, 1, btnFeatureMng_Click);
            mBtnEventCenter = SwapButton(btnEventCenterTmpl, kBtnEventCenterText, 0, btnEventCenter_Click);
            mBtnForum = SwapButton(btnForumTmpl, kBtnForumText, 2, btnForum_Click);
            mBtnNewFeatures = SwapButton(btnNewFeaturesTmpl, kBtnNewFeaturesText, -1, btnNewFeatures_Click);
            ResumeLayout(false);
        }

        /// <summary>
        /// Replaces a designer button with a quick-access button that takes its layout and
        /// tooltip, the given text and the image at imageIndex (-1 for none).
        /// </summary>
        private ButtonQuickAccess SwapButton(Button template, string text, int imageIndex, EventHandler click)
        {
            ButtonQuickAccess button = new ButtonQuickAccess();
            button.Name = template.Name.Replace("Tmpl", "");
            CopyButtonProperties(template, button);
            button.ImageIndex = imageIndex;
            button.Text = text;
            button.Click += click;
            mQALinksPanel.Controls.Remove(template);
            template.Dispose();
            mQALinksPanel.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Takes the colours and settings from the host, then keeps the children hidden until the
        /// paint delay timer shows them all at once.
        /// </summary>
        private unsafe void Form_Load(object sender, EventArgs e)
        {
            SetupBackgroundColours();
            mChkAlwaysShow.Checked = mHost->GetAlwaysShow();
            mLblVersion.Text = mHost->GetVersionText();

            Cursor = Cursors.WaitCursor;
            foreach (Control ctrl in Controls)
            {
                ctrl.Visible = false;
            }
            mPaintDelayTimer.Enabled = true;
        }

        /// <summary>
        /// A close by the user only hides the window, so that the host can show it again; when
        /// the owner or the application closes, the window closes for good.
        /// </summary>
        private unsafe void Form_Closing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
                mHost->MainFormClosed();
            }
        }

        private unsafe void mChkAlwaysShow_CheckedChanged(object sender, EventArgs e)
        {
            if (mChkAlwaysShow.Checked != mHost->GetAlwaysShow())
            {
                mHost->SetAlwaysShow(mChkAlwaysShow.Checked);
            }
        }

        private unsafe void btnHelp_Click(object sender, EventArgs e)
        {
            mHost->ShowHelp();
        }

        private unsafe void mFtrMngrLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            mHost->ShowFeatureManager();
        }

        private unsafe void btnSupport_Click(object sender, EventArgs e)
        {
            mHost->ShowSupport();
        }

        private unsafe void btnLrngCtr_Click(object sender, EventArgs e)
        {
            mHost->ShowLearningCenter();
        }

        private unsafe void btnFeatureMng_Click(object sender, EventArgs e)
        {
            mHost->ShowFeatureManager();
        }

        private unsafe void btnEventCenter_Click(object sender, EventArgs e)
        {
            mHost->ShowEventCenter();
        }

        private unsafe void btnForum_Click(object sender, EventArgs e)
        {
            mHost->ShowForum();
        }

        private unsafe void btnNewFeatures_Click(object sender, EventArgs e)
        {
            mHost->ShowNewFeatures();
        }
    }
}
