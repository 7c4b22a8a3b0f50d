/*
 * Runs the modal setup dialog that edits the host's list of named output configurations. The
 * constructor replaces two designer placeholder panels with a ConfigListHeader, which takes over
 * the eight bit labels, and a ConfigListPanel that holds one DOutConfigRow per configuration,
 * added through AddRow. On load and in RefreshOutputState, the labels and row checks follow the
 * host's output bits. Closing with OK checks every row for name errors. If there are none, it
 * hands the sorted rows back to the host as three parallel arrays, and FormPaint draws a frame
 * joining the header and the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ManagedUtilities; // CultureSetter

namespace DigiOut
{
	/// <summary>
	/// Summary description for SetupForm.
	/// </summary>
	public partial class DOutSetupForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ImageList mBitLblImages;
		private System.Windows.Forms.Panel mHeaderPH;
		private System.Windows.Forms.Panel mHeadingCtrls;
		private System.Windows.Forms.Label mBitsLabel1;
		private System.Windows.Forms.Label mBitsLabel2;
		private System.Windows.Forms.Label mBitsLabel3;
		private System.Windows.Forms.Label mBitsLabel4;
		private System.Windows.Forms.Label mBitsLabel5;
		private System.Windows.Forms.Label mBitsLabel6;
		private System.Windows.Forms.Label mBitsLabel7;
		private System.Windows.Forms.Label mBitsLabel8;
		
		private System.Windows.Forms.Panel mListPH;
		private ConfigListHeader mHeaderBar;
		private ConfigListPanel mCfgList;
		private System.Windows.Forms.ToolTip mToolTip;
		public System.Windows.Forms.ErrorProvider mErrorProvider;

		private unsafe ConfigurationCallback* mHost;
		private System.Windows.Forms.Button mHelp;
		private IContainer components;

		/// <summary>
		/// Colour of the frame that FormPaint draws around the header and the list; it is set once,
		/// from the visual style or as grey.
		/// </summary>
		private Color mPanelBorderCol;

		/// <summary>
		/// Builds the dialog in the host's language and puts the header bar and the list panel
		/// where the designer placeholders stand; the bit labels move onto the header bar.
		/// </summary>
		public unsafe DOutSetupForm(ConfigurationCallback* host)
		{
			mHost = host;
			int lcid = mHost->GetLCID();
			using (CultureSetter lang = new CultureSetter(lcid))
			{
				InitializeComponent();
			}

			mHeaderBar = new ConfigListHeader(lcid);
			mHeaderBar.Bounds = mHeaderPH.Bounds;
			mHeaderBar.Anchor = mHeaderPH.Anchor;
			// Moving mHeadingCtrls onto the new bar takes it out of mHeaderPH, so disposing the
			// placeholder below leaves the labels alive.
			mHeaderBar.Controls.Add(mHeadingCtrls);
			mCfgList = new ConfigListPanel(lcid);
			mCfgList.Bounds = mListPH.Bounds;
			mCfgList.Anchor = mListPH.Anchor;
			mCfgList.AutoScroll = true;
			mCfgList.TabIndex = mListPH.TabIndex;
			this.Controls.Remove(mHeaderPH);
			this.Controls.Remove(mListPH);
			mHeaderPH.Dispose();
			mListPH.Dispose();
			this.Controls.Add(mHeaderBar);
			this.Controls.Add(mCfgList);

			// Both calls run after the swap, so SetTransparency walks the form's current children,
			// which now include the header bar and the list.
			SetTransparency();
			SetPanelBorderColor();
		}

		/// <summary>
		/// Shows the output bits on the header labels (grey images 0-7, green 8-15) and checks
		/// each row whose bits match them.
		/// </summary>
		public unsafe void RefreshOutputState()
		{
			int bits = mHost->GetOutputBits();
			Label[] labels = { mBitsLabel1, mBitsLabel2, mBitsLabel3, mBitsLabel4, mBitsLabel5, mBitsLabel6, mBitsLabel7, mBitsLabel8 };
			for (int inx = 0; inx < labels.Length; ++inx)
			{
				// A set bit inx selects green image inx + 8, and a clear bit selects grey image
				// inx. With bits 5 (binary 101), labels 1 and 3 get images 8 and 10 and label 2
				// gets image 1. Only the low eight bits are read.
				labels[inx].ImageIndex = ((bits >> inx) & 1) != 0 ? inx + 8 : inx;
			}
			foreach (DOutConfigRow row in mCfgList.Controls)
			{
				// The add row never shows a check, whatever its bits.
				row.ShowCheck(!row.IsAddRow() && ConfigurationCallback.Matches(row.Bits(), bits));
			}
		}

		private unsafe void ShowHelp(object sender, System.EventArgs e)
		{
			mHost->ShowHelp();
		}

		/// <summary>
		/// On OK, a row with a name error shows the error dialog and keeps the setup open;
		/// otherwise the rows, top to bottom, are written back to the host. Cancel writes nothing.
		/// </summary>
		private unsafe void OnClosing(object sender, FormClosingEventArgs e)
		{
			if (this.DialogResult != DialogResult.OK)
				return;

			List<DOutConfigRow> rows = new List<DOutConfigRow>();
			// The first row with an error stops the whole pass: nothing is written, and that row's
			// name box gets focus.
			foreach (DOutConfigRow row in mCfgList.Controls)
			{
				if (row.HasError())
				{
					using (DOutCfgError dlg = new DOutCfgError(row.GetError(), mHost->GetLCID()))
					{
						dlg.ShowDialog(this);
					}
					row.SetNameFocus();
					e.Cancel = true;
					return;
				}
				if (!row.IsAddRow())
				{
					rows.Add(row);
				}
			}
			// For docked rows, Controls order is the reverse of screen order, so sorting by Top
			// restores the top-to-bottom order the host receives.
			rows.Sort(delegate(DOutConfigRow a, DOutConfigRow b) { return a.Top.CompareTo(b.Top); });

			// The three arrays are parallel: entry inx of each describes the same row.
			string[] names = new string[rows.Count];
			int[] bitsList = new int[rows.Count];
			bool[] onToolbar = new bool[rows.Count];
			for (int inx = 0; inx < rows.Count; ++inx)
			{
				names[inx] = rows[inx].ConfigName();
				bitsList[inx] = rows[inx].Bits();
				onToolbar[inx] = rows[inx].OnToolbar();
			}
			mHost->SetConfigurations(names, bitsList, onToolbar);
		}

		private void ReleaseComponents()
		{
			if (components != null)
			{
				components.Dispose();
			}
		}

		public unsafe void AddRow(int index, string configName, int bits, bool onToolbar)
		{
			// Each row is made as wide as the list panel is when the row is added.
			DOutConfigRow row = new DOutConfigRow(mHost,index,mCfgList.Width, configName, bits, onToolbar);
			mCfgList.Controls.Add(row);
			// Rows dock to the top in reverse child order, so the newest goes to the front to
			// stand last.
			row.BringToFront();
			
			if (configName.Length > 0)
			{
				row.SetNameFocus();
			}
		}

		/// <summary>
		/// Runs the empty and duplicate name pass again, as after a row is removed.
		/// </summary>
		public void CheckNameConflicts()
		{
			// With no rows, nothing is checked.
			if (mCfgList.Controls.Count > 0)
			{
				((DOutConfigRow)mCfgList.Controls[0]).CheckNames();
			}
		}

		
		protected void DoFixHeaderSize()
		{
			// Resize is wired up inside InitializeComponent, before the constructor builds the
			// header bar and the list, so calls before then do nothing.
			if ((mHeadingCtrls == null) || (mCfgList == null) || (mHeaderBar == null))
				return;
			
			int listWidth = mCfgList.ClientSize.Width;
			int barWidth = mHeaderBar.ClientSize.Width;

			// Uses the narrower of the two widths, less 78: with the list at 300 and the bar at
			// 320, the heading controls become 222 wide.
			if (listWidth >= barWidth)
			{
				listWidth = barWidth;
			}

			mHeadingCtrls.Width = listWidth - 78;
		}

		protected void SetTransparency()
		{
			int	inx;

			Control chCtrl = null;
			Label chLabel = null;

			if (this.HasChildren)
			{
				IEnumerator clnEnum = this.Controls.GetEnumerator();
				while (clnEnum.MoveNext())
				{
					chCtrl = (Control)(clnEnum.Current);

					if (chCtrl != null)
					{
						chCtrl.BackColor = Color.Transparent;
					}

				}

				// Assumes the eight bit labels are the first eight children of mHeadingCtrls, in
				// the order InitializeComponent adds them; the config label, ninth, keeps its
				// settings. Each bit label loses the single border the designer gave it.
				for (inx = 0; inx < 8; ++inx)
				{
					chLabel = (Label)(mHeadingCtrls.Controls[inx]);
					if (chLabel != null)
					{
						chLabel.BorderStyle = BorderStyle.None;
					}
				}
			}
		}

		protected void SetPanelBorderColor()
		{
			VisualStyleRenderer aRenderer = null;

			// With visual styles on, the frame takes the theme's text box border colour; otherwise
			// it is plain grey.
			if (Application.RenderWithVisualStyles)
			{
				aRenderer = new VisualStyleRenderer(VisualStyleElement.TextBox.TextEdit.Normal);
				
				mPanelBorderCol = aRenderer.GetColor(System.Windows.Forms.VisualStyles.ColorProperty.BorderColor);
			}
			else
			{
				mPanelBorderCol = Color.FromKnownColor(KnownColor.Gray);
			}
		}
	
		public void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DOutSetupForm));
            this.mHelp = new System.Windows.Forms.Button();
            this.mBitLblImages = new System.Windows.Forms.ImageList(this.components);
            this.mErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mHeaderPH = new System.Windows.Forms.Panel();
            this.mHeadingCtrls = new System.Windows.Forms.Panel();
            this.mBitsLabel1 = new System.Windows.Forms.Label();
            this.mBitsLabel2 = new System.Windows.Forms.Label();
            this.mBitsLabel3 = new System.Windows.Forms.Label();
            this.mBitsLabel4 = new System.Windows.Forms.Label();
            this.mBitsLabel5 = new System.Windows.Forms.Label();
            this.mBitsLabel6 = new System.Windows.Forms.Label();
            this.mBitsLabel7 = new System.Windows.Forms.Label();
            this.mBitsLabel8 = new System.Windows.Forms.Label();
            this.mListPH = new System.Windows.Forms.Panel();
            this.mToolTip = new System.Windows.Forms.ToolTip(this.components);
            Button OkBtn = new Button();
            Button CancelBtn = new Button();
            Label ConfigLabel = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.mErrorProvider)).BeginInit();
            this.mHeaderPH.SuspendLayout();
            this.mHeadingCtrls.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkBtn
            // 
            OkBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(OkBtn, "OK");
            OkBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            OkBtn.Name = "OK";
            OkBtn.UseVisualStyleBackColor = true;
            // 
            // CancelBtn
            // 
            CancelBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(CancelBtn, "Cancel");
            CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            CancelBtn.Name = "Cancel";
            CancelBtn.UseVisualStyleBackColor = true;
            // 
            // ConfigLabel
            // 
            resources.ApplyResources(ConfigLabel, "mConfigLabel");
            ConfigLabel.BackColor = System.Drawing.Color.Transparent;
            ConfigLabel.Name = "mConfigLabel";
            // 
            // mHelp
            // 
            this.mHelp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.mHelp, "Help");
            this.mHelp.CausesValidation = false;
            this.mHelp.Name = "Help";
            this.mToolTip.SetToolTip(this.mHelp, resources.GetString("Help.ToolTip"));
            this.mHelp.UseVisualStyleBackColor = true;
            this.mHelp.Click += new System.EventHandler(this.ShowHelp);
            // 
            // mBitLblImages
            // 
            this.mBitLblImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mBitLblImages.ImageStream")));
            this.mBitLblImages.TransparentColor = System.Drawing.Color.Transparent;
            this.mBitLblImages.Images.SetKeyName(0, "bullet_greyR1.png");
            this.mBitLblImages.Images.SetKeyName(1, "bullet_greyR2.png");
            this.mBitLblImages.Images.SetKeyName(2, "bullet_greyR3.png");
            this.mBitLblImages.Images.SetKeyName(3, "bullet_greyR4.png");
            this.mBitLblImages.Images.SetKeyName(4, "bullet_greyR5.png");
            this.mBitLblImages.Images.SetKeyName(5, "bullet_greyR6.png");
            this.mBitLblImages.Images.SetKeyName(6, "bullet_greyR7.png");
            this.mBitLblImages.Images.SetKeyName(7, "bullet_greyR8.png");
            this.mBitLblImages.Images.SetKeyName(8, "bullet_greenR1.png");
            this.mBitLblImages.Images.SetKeyName(9, "bullet_greenR2.png");
            this.mBitLblImages.Images.SetKeyName(10, "bullet_greenR3.png");
            this.mBitLblImages.Images.SetKeyName(11, "bullet_greenR4.png");
            this.mBitLblImages.Images.SetKeyName(12, "bullet_greenR5.png");
            this.mBitLblImages.Images.SetKeyName(13, "bullet_greenR6.png");
            this.mBitLblImages.Images.SetKeyName(14, "bullet_greenR7.png");
            this.mBitLblImages.Images.SetKeyName(15, "bullet_greenR8.png");
            this.mBitLblImages.Images.SetKeyName(16, "bullet_greyR.png");
            this.mBitLblImages.Images.SetKeyName(17, "bullet_greenR.png");
            // 
            // mErrorProvider
            // 
            this.mErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.mErrorProvider.ContainerControl = this;
            resources.ApplyResources(this.mErrorProvider, "mErrorProvider");
            // 
            // mHeaderPH
            // 
            resources.ApplyResources(this.mHeaderPH, "mHeaderPH");
            this.mHeaderPH.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.mHeaderPH.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mHeaderPH.Controls.Add(this.mHeadingCtrls);
            this.mHeaderPH.Name = "mHeaderPH";
            // 
            // mHeadingCtrls
            // 
            this.mHeadingCtrls.BackColor = System.Drawing.Color.Transparent;
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel1);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel2);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel3);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel4);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel5);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel6);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel7);
            this.mHeadingCtrls.Controls.Add(this.mBitsLabel8);
            this.mHeadingCtrls.Controls.Add(ConfigLabel);
            resources.ApplyResources(this.mHeadingCtrls, "mHeadingCtrls");
            this.mHeadingCtrls.Name = "mHeadingCtrls";
            // 
            // mBitsLabel1
            // 
            resources.ApplyResources(this.mBitsLabel1, "mBitsLabel1");
            this.mBitsLabel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel1.ImageList = this.mBitLblImages;
            this.mBitsLabel1.Name = "mBitsLabel1";
            // 
            // mBitsLabel2
            // 
            resources.ApplyResources(this.mBitsLabel2, "mBitsLabel2");
            this.mBitsLabel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel2.ImageList = this.mBitLblImages;
            this.mBitsLabel2.Name = "mBitsLabel2";
            // 
            // mBitsLabel3
            // 
            resources.ApplyResources(this.mBitsLabel3, "mBitsLabel3");
            this.mBitsLabel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel3.ImageList = this.mBitLblImages;
            this.mBitsLabel3.Name = "mBitsLabel3";
            // 
            // mBitsLabel4
            // 
            resources.ApplyResources(this.mBitsLabel4, "mBitsLabel4");
            this.mBitsLabel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel4.ImageList = this.mBitLblImages;
            this.mBitsLabel4.Name = "mBitsLabel4";
            // 
            // mBitsLabel5
            // 
            resources.ApplyResources(this.mBitsLabel5, "mBitsLabel5");
            this.mBitsLabel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel5.ImageList = this.mBitLblImages;
            this.mBitsLabel5.Name = "mBitsLabel5";
            // 
            // mBitsLabel6
            // 
            resources.ApplyResources(this.mBitsLabel6, "mBitsLabel6");
            this.mBitsLabel6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel6.ImageList = this.mBitLblImages;
            this.mBitsLabel6.Name = "mBitsLabel6";
            // 
            // mBitsLabel7
            // 
            resources.ApplyResources(this.mBitsLabel7, "mBitsLabel7");
            this.mBitsLabel7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel7.ImageList = this.mBitLblImages;
            this.mBitsLabel7.Name = "mBitsLabel7";
            // 
            // mBitsLabel8
            // 
            resources.ApplyResources(this.mBitsLabel8, "mBitsLabel8");
            this.mBitsLabel8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mBitsLabel8.ImageList = this.mBitLblImages;
            this.mBitsLabel8.Name = "mBitsLabel8";
            // 
            // mListPH
            // 
            resources.ApplyResources(this.mListPH, "mListPH");
            this.mListPH.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mListPH.Name = "mListPH";
            this.mListPH.TabStop = true;
            // 
            // DOutSetupForm
            // 
            this.AcceptButton = OkBtn;
            resources.ApplyResources(this, "$this");
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.CancelButton = CancelBtn;
            this.CausesValidation = false;
            this.Controls.Add(this.mHeaderPH);
            this.Controls.Add(this.mListPH);
            this.Controls.Add(this.mHelp);
            this.Controls.Add(OkBtn);
            this.Controls.Add(CancelBtn);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DOutSetupForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormPaint);
            this.Shown += new System.EventHandler(this.DoShown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
            this.Resize += new System.EventHandler(this.FixHeaderSize);
            this.Load += new System.EventHandler(this.FormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.mErrorProvider)).EndInit();
            this.mHeaderPH.ResumeLayout(false);
            this.mHeadingCtrls.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		
		private void FixHeaderSize(object sender, System.EventArgs e)
		{
			DoFixHeaderSize();
		}

		private void DoShown(object sender, System.EventArgs e)
		{
			// Sizes the heading controls again once the form is first shown.
			DoFixHeaderSize();
		}

		private void FormPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Pen aPen;
			Graphics gDrawing;
			
			Rectangle borderRect;
			Rectangle liRect;
			Rectangle hdrRect;


			liRect = mCfgList.Bounds;
			hdrRect = mHeaderBar.Bounds;
			
			// One rectangle spans the header and the list, pushed out by a pixel so the frame sits
			// just outside them: a header at (10, 20), 300 by 24, over a list 200 high gives (9,
			// 19, 301, 224).
			borderRect = new Rectangle(hdrRect.Left - 1,
										hdrRect.Top - 1,
										hdrRect.Width + 1,
										hdrRect.Height + liRect.Height);
			
			aPen = new Pen(mPanelBorderCol);
			aPen.Width = 1.0F;

			// Draws on a new Graphics rather than e.Graphics; it and the pen are disposed once the
			// frame is drawn.
			gDrawing = this.CreateGraphics();

			gDrawing.DrawRectangle(aPen, borderRect);
			gDrawing.Dispose();
			aPen.Dispose();
		}

		private void FormLoad(object sender, EventArgs e)
		{
			// The first refresh waits for Load, so the labels and checks cover the rows present by
			// then.
			RefreshOutputState();
		}

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleaseComponents();
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				 base.Dispose(false);
			}
		}

		#endregion
	}
}
