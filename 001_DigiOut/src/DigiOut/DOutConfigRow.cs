using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace DigiOut
{
    /// <summary>
    /// A row for editing one named digital output configuration.
    /// </summary>
    public partial class DOutConfigRow : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Button mAddRemove;
        private System.Windows.Forms.TextBox mConfigName;
        private System.Windows.Forms.Button mBit7;
        private System.Windows.Forms.Button mBit6;
        private System.Windows.Forms.Button mBit5;
        private System.Windows.Forms.Button mBit4;
        private System.Windows.Forms.Button mBit3;
        private System.Windows.Forms.Button mBit2;
        private System.Windows.Forms.Button mBit1;
        private System.Windows.Forms.Button mBit0;
        private System.Windows.Forms.Label mShowCheck;
        private System.Windows.Forms.Button mApply;
        private unsafe ConfigurationCallback* mHost;
        private System.Windows.Forms.ImageList mBitBtnImages;
        private System.Windows.Forms.ImageList mAddDelBtnImages;
        private ImageList mChecks;
        private System.ComponentModel.IContainer components;

        private static int kCfgNameMaxSize = 32;

        private int mIndex;
        private bool mOnToolbar;

        /// <summary>
        /// A row for one configuration; a row with no name is the add row, showing only its add
        /// button until it is clicked.
        /// </summary>
        public unsafe DOutConfigRow(ConfigurationCallback* host, int index, int width, string name, int bits, bool onToolbar)
        {
            mHost = host;
            mIndex = index;
            mOnToolbar = onToolbar;
            using (new ManagedUtilities.CultureSetter(mHost->GetLCID()))
            {
                InitializeComponent();
            }
            this.Width = width;
            this.Dock = DockStyle.Top;
            mConfigName.MaxLength = kCfgNameMaxSize;
            mConfigName.Text = name;
            foreach (Button bit in BitButtons())
            {
                int ix = int.Parse((string)bit.Tag);
                bool used = ((bits >> (ix + 8)) & 1) != 0;
                bit.ImageIndex = !used ? 0 : (((bits >> ix) & 1) != 0 ? 2 : 1);
            }
            ShowCheck(false);
            bool addRow = name.Length == 0;
            mAddRemove.ImageIndex = addRow ? 1 : 0;
            ShowControls(!addRow);
        }

        private Button[] BitButtons()
        {
            return new Button[] { mBit0, mBit1, mBit2, mBit3, mBit4, mBit5, mBit6, mBit7 };
        }

        public bool OnToolbar()
        {
            return mOnToolbar;
        }

        public bool IsAddRow()
        {
            return mAddRemove.ImageIndex == 1;
        }

        /// <summary>
        /// The bits the buttons show: grey sets an output low, green high, blank leaves it.
        /// </summary>
        public int Bits()
        {
            int bits = 0;
            foreach (Button bit in BitButtons())
            {
                int ix = int.Parse((string)bit.Tag);
                if (bit.ImageIndex > 0)
                    bits |= 1 << (ix + 8);
                if (bit.ImageIndex == 2)
                    bits |= 1 << ix;
            }
            return bits;
        }

        /// <summary>
        /// The add row becomes an editable row and a new add row follows it; any other row is
        /// taken out of the list.
        /// </summary>
        private void AddRemove(object sender, System.EventArgs e)
        {
            DOutSetupForm form = (DOutSetupForm)this.Parent.Parent;
            if (IsAddRow())
            {
                mAddRemove.ImageIndex = 0;
                ShowControls(true);
                form.AddRow(mIndex + 1, "", 0, false);
                form.CheckNameConflicts();
                SetNameFocus();
            }
            else
            {
                Parent.Controls.Remove(this);
                form.CheckNameConflicts();
                Dispose();
            }
        }

        /// <summary>
        /// Moves a bit button on to its next image: blank, grey, green, and round again.
        /// </summary>
        private void CycleBit(object sender, System.EventArgs e)
        {
            Button bit = (Button)sender;
            bit.ImageIndex = (bit.ImageIndex + 1) % mBitBtnImages.Images.Count;
            ShowCheck(false);
        }

        private unsafe void ApplyConfig(object sender, System.EventArgs e)
        {
            mHost->ApplyBits(Bits());
            ((DOutSetupForm)this.Parent.Parent).RefreshOutputState();
        }

        /// <summary>
        /// Sets whether the controls are visible.
        /// </summary>
        /// <param name="show">Whether to show the controls</param>
        public void ShowControls(bool show) 
        {
            // The add/remove button and check label stay visible, so a hidden row can still be
            // turned back into an editable one.
            mConfigName.Visible = show;
            mBit7.Visible = show;
            mBit6.Visible = show;
            mBit5.Visible = show;
            mBit4.Visible = show;
            mBit3.Visible = show;
            mBit2.Visible = show;
            mBit1.Visible = show;
            mBit0.Visible = show;
            mApply.Visible = show;
        }

        /// <summary>
        /// Focus the name control w/the selection WRT the TabControl in the parent TabPage item 
        /// </summary>
        public void SetNameFocus()
        {
            mConfigName.Focus();                    // Select name box..
            mConfigName.SelectAll();                // Select all text available
        }

        /// <summary>
        /// Get the contents of the text box for some reason...
        /// </summary>
        /// <returns></returns>
        public string ConfigName()
        {
            return mConfigName.Text;
        }

        /// <summary>
        /// Show the check, which should show the output has applied the current setting
        /// </summary>
        /// <param name="show"></param>
        public void ShowCheck(bool show)
        {
            // Index 0 is a blank image and index 1 is the check mark, so hiding keeps the label's
            // space instead of collapsing it.
            mShowCheck.ImageIndex = show ? 1 : 0;
        }

        public bool HasError()
        {
            // The row expects to sit in a panel whose parent is the setup form that owns the
            // shared error provider.
            DOutSetupForm form = (DOutSetupForm)this.Parent.Parent;
            // Image index 1 is the add button, so a row in that state has no name to check and
            // never reports an error.
            if (mAddRemove.ImageIndex == 1)             // If the box is in N/C state, this state is fine to return as having not an error
                return false;

            // An empty error text from the provider means the name passed the empty and duplicate
            // checks.
            return form.mErrorProvider.GetError(mConfigName) != "";
        }

        public string GetError()
        {
            DOutSetupForm form = (DOutSetupForm)this.Parent.Parent;
            return form.mErrorProvider.GetError(mConfigName);
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose( disposing );
                }
            }
            else
                base.Dispose( disposing );
        }
       
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DOutConfigRow));
            this.mAddDelBtnImages = new System.Windows.Forms.ImageList(this.components);
            this.mBitBtnImages = new System.Windows.Forms.ImageList(this.components);
            this.mAddRemove = new System.Windows.Forms.Button();
            this.mConfigName = new System.Windows.Forms.TextBox();
            this.mBit0 = new System.Windows.Forms.Button();
            this.mBit1 = new System.Windows.Forms.Button();
            this.mBit2 = new System.Windows.Forms.Button();
            this.mBit3 = new System.Windows.Forms.Button();
            this.mBit4 = new System.Windows.Forms.Button();
            this.mBit5 = new System.Windows.Forms.Button();
            this.mBit6 = new System.Windows.Forms.Button();
            this.mBit7 = new System.Windows.Forms.Button();
            this.mApply = new System.Windows.Forms.Button();
            this.mChecks = new System.Windows.Forms.ImageList(this.components);
            this.mShowCheck = new System.Windows.Forms.Label();
            this.SuspendLayout();

            /// mAddDelBtnImages

            this.mAddDelBtnImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mAddDelBtnImages.ImageStream")));
            this.mAddDelBtnImages.TransparentColor = System.Drawing.Color.Transparent;
            this.mAddDelBtnImages.Images.SetKeyName(0, "minus.png");
            this.mAddDelBtnImages.Images.SetKeyName(1, "add.png");

            /// mBitBtnImages

            this.mBitBtnImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mBitBtnImages.ImageStream")));
            this.mBitBtnImages.TransparentColor = System.Drawing.Color.Transparent;
            this.mBitBtnImages.Images.SetKeyName(0, "Blank.png");
            this.mBitBtnImages.Images.SetKeyName(1, "bullet_greyL.png");
            this.mBitBtnImages.Images.SetKeyName(2, "bullet_greenL.png");

            /// mAddRemove

            resources.ApplyResources(this.mAddRemove, "mAddRemove");
            this.mAddRemove.ImageList = this.mAddDelBtnImages;
            this.mAddRemove.Name = "mAddRemove";
            this.mAddRemove.TabStop = false;
            this.mAddRemove.UseVisualStyleBackColor = true;
            this.mAddRemove.Click += new System.EventHandler(this.AddRemove);

            /// mConfigName
            /// 
            resources.ApplyResources(this.mConfigName, "mConfigName");
            this.mConfigName.Name = "mConfigName";
            this.mConfigName.TextChanged += new System.EventHandler(this.ConfigNameEdited);
            this.mConfigName.Leave += new System.EventHandler(this.mConfigName_Leave);
            this.mConfigName.Enter += new System.EventHandler(this.mConfigName_Enter);

            /// mBit0

            resources.ApplyResources(this.mBit0, "mBit0");
            this.mBit0.BackColor = System.Drawing.Color.Transparent;
            this.mBit0.CausesValidation = false;
            this.mBit0.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mBit0.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.mBit0.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.mBit0.ImageList = this.mBitBtnImages;
            this.mBit0.Name = "mBit0";
            this.mBit0.Tag = "0";
            this.mBit0.UseMnemonic = false;
            this.mBit0.UseVisualStyleBackColor = false;
            this.mBit0.MouseLeave += new System.EventHandler(this.mBit_MouseLeave);
            this.mBit0.Click += new System.EventHandler(this.CycleBit);
            this.mBit0.MouseEnter += new System.EventHandler(this.mBit_MouseEnter);

            /// mBit1

            resources.ApplyResources(this.mBit1, "mBit1");
            this.mBit1.BackColor = System.Drawing.Color.Transparent;
            this.mBit1.CausesValidation = false;
            this.mBit1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mBit1.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.mBit1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.mBit1.ImageList = this.mBitBtnImages;
            this.mBit1.Name = "mBit1";
            this.mBit1.TabStop = false;
            this.mBit1.Tag = "1";
            this.mBit1.UseMnemonic = false;
            this.mBit1.UseVisualStyleBackColor = false;
            this.mBit1.MouseLeave += new System.EventHandler(this.mBit_MouseLeave);
            this.mBit1.Click += new System.EventHandler(this.CycleBit);
            this.mBit1.MouseEnter += new System.EventHandler(this.mBit_MouseEnter);

            /// mBit2

            resources.ApplyResources(this.mBit2, "mBit2");
            this.mBit2.BackColor = System.Drawing.Color.Transparent;
            this.mBit2.CausesValidation = false;
            this.mBit2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mBit2.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.mBit2.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.mBit2.ImageList = this.mBitBtnImages;
            this.mBit2.Name = "mBit2";
            this.mBit2.TabStop = false;
            this.mBit2.Tag = "2";
            this.mBit2.UseMnemonic = false;
            this.mBit2.UseVisualStyleBackColor = false;
            this.mBit2.MouseLeave += new System.EventHandler(this.mBit_MouseLeave);
            this.mBit2.Click += new System.EventHandler(this.CycleBit);
            this.mBit2.MouseEnter += new System.EventHandler(this.mBit_MouseEnter);

            /// mBit3

            resources.ApplyResources(this.mBit3, "mBit3");
            this.mBit3.BackColor = System.Drawing.Color.Transparent;
            this.mBit3.CausesValidation = false;
            this.mBit3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mBit3.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.mBit3.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.mBit3.ImageList = this.mBitBtnImages;
            this.mBit3.Name = "mBit3";
            this.mBit3.TabStop = false;
            this.mBit3.Tag = "3";
            this.mBit3.UseMnemonic = false;
            this.mBit3.UseVisualStyleBackColor = false;
            this.mBit3.MouseLeave += new System.EventHandler(this.mBit_MouseLeave);
            this.mBit3.Click += new System.EventHandler(this.CycleBit);
            this.mBit3.MouseEnter += new System.EventHandler(this.mBit_MouseEnter);

            /// mBit4

            resources.ApplyResources(this.mBit4, "mBit4");
            this.mBit4.BackColor = System.Drawing.Color.Transparent;
            this.mBit4.CausesValidation = false;
            this.mBit4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mBit4.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.mBit4.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.mBit4.ImageList = this.mBitBtnImages;
            this.mBit4.Name = "mBit4";
            this.mBit4.TabStop = false;
            this.mBit4.Tag = "4";
            this.mBit4.UseMnemonic = false;
            this.mBit4.UseVisualStyleBackColor = false;
            this.mBit4.MouseLeave += new System.EventHandler(this.mBit_MouseLeave);
            this.mBit4.Click += new System.EventHandler(this.CycleBit);
            this.mBit4.MouseEnter += new System.EventHandler(this.mBit_MouseEnter);

            /// mBit5

            resources.ApplyResources(this.mBit5, "mBit5");
            this.mBit5.BackColor = System.Drawing.Color.Transparent;
            this.mBit5.CausesValidation = false;
            this.mBit5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mBit5.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.mBit5.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.mBit5.ImageList = this.mBitBtnImages;
            this.mBit5.Name = "mBit5";
            this.mBit5.TabStop = false;
            this.mBit5.Tag = "5";
            this.mBit5.UseMnemonic = false;
            this.mBit5.UseVisualStyleBackColor = false;
            this.mBit5.MouseLeave += new System.EventHandler(this.mBit_MouseLeave);
            this.mBit5.Click += new System.EventHandler(this.CycleBit);
            this.mBit5.MouseEnter += new System.EventHandler(this.mBit_MouseEnter);

            /// mBit6

            resources.ApplyResources(this.mBit6, "mBit6");
            this.mBit6.BackColor = System.Drawing.Color.Transparent;
            this.mBit6.CausesValidation = false;
            this.mBit6.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mBit6.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.mBit6.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.mBit6.ImageList = this.mBitBtnImages;
            this.mBit6.Name = "mBit6";
            this.mBit6.TabStop = false;
            this.mBit6.Tag = "6";
            this.mBit6.UseMnemonic = false;
            this.mBit6.UseVisualStyleBackColor = false;
            this.mBit6.MouseLeave += new System.EventHandler(this.mBit_MouseLeave);
            this.mBit6.Click += new System.EventHandler(this.CycleBit);
            this.mBit6.MouseEnter += new System.EventHandler(this.mBit_MouseEnter);

            /// mBit7

            resources.ApplyResources(this.mBit7, "mBit7");
            this.mBit7.BackColor = System.Drawing.Color.Transparent;
            this.mBit7.CausesValidation = false;
            this.mBit7.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mBit7.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.mBit7.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.mBit7.ImageList = this.mBitBtnImages;
            this.mBit7.Name = "mBit7";
            this.mBit7.TabStop = false;
            this.mBit7.Tag = "7";
            this.mBit7.UseMnemonic = false;
            this.mBit7.UseVisualStyleBackColor = false;
            this.mBit7.MouseLeave += new System.EventHandler(this.mBit_MouseLeave);
            this.mBit7.Click += new System.EventHandler(this.CycleBit);
            this.mBit7.MouseEnter += new System.EventHandler(this.mBit_MouseEnter);

            /// mApply

            resources.ApplyResources(this.mApply, "mApply");
            this.mApply.Name = "mApply";
            this.mApply.UseVisualStyleBackColor = true;
            this.mApply.Click += new System.EventHandler(this.ApplyConfig);

            /// mChecks

            this.mChecks.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mChecks.ImageStream")));
            this.mChecks.TransparentColor = System.Drawing.Color.Transparent;
            this.mChecks.Images.SetKeyName(0, "Blank.png");
            this.mChecks.Images.SetKeyName(1, "Green Checkmark 16 n p.png");

            /// mShowCheck

            resources.ApplyResources(this.mShowCheck, "mShowCheck");
            this.mShowCheck.ImageList = this.mChecks;
            this.mShowCheck.Name = "mShowCheck";

            /// DOutConfigRow

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mBit0);
            this.Controls.Add(this.mBit1);
            this.Controls.Add(this.mBit2);
            this.Controls.Add(this.mBit3);
            this.Controls.Add(this.mBit4);
            this.Controls.Add(this.mBit5);
            this.Controls.Add(this.mBit6);
            this.Controls.Add(this.mBit7);
            this.Controls.Add(this.mShowCheck);
            this.Controls.Add(this.mApply);
            this.Controls.Add(this.mConfigName);
            this.Controls.Add(this.mAddRemove);
            this.Name = "DOutConfigRow";
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// State handler for change to the configuration name for duplications that are prohibited
        /// </summary>
        private void ConfigNameEdited(object sender, System.EventArgs e)
        {
            /// Determine if ConfigName has changed and update any prior 'errors' with the new state so that one
            /// field validation error might be replaced with another when someone types in two duplicate names one
            /// after the other and starts at the second one only to find an error there
            ///
            /// Hide any check that might exist after the entry was modified from the last application...

            if (this.Parent == null)        // If we have no parent, then we must not be a part of a Tab and shouldn't ever raise this event
                return;

            // Any edit clears the applied check, because the shown pattern no longer matches what
            // was applied.
            ShowCheck(false);
            CheckNames();
        }

        /// <summary>
        /// Flags every empty and duplicate name in the list.
        /// </summary>
        public void CheckNames()
        {
            // Every control in the parent panel is cast to DOutConfigRow, so the panel must hold
            // only rows or the cast throws.
            Panel panel = (Panel)this.Parent;
            IEnumerator myEnumerator = panel.Controls.GetEnumerator();
            // Maps each lower-cased name to the first text box that used it, so later matches can
            // flag both boxes.
            Hashtable dups = new Hashtable();            // Hash table for maintaining list of all the unique controls
            DOutSetupForm form = (DOutSetupForm)this.Parent.Parent;
            DOutConfigRow current;
            string name;

            while (myEnumerator.MoveNext())
            {
                current = (DOutConfigRow)myEnumerator.Current;
                // Lower-casing makes "Out" and "OUT" count as duplicates.
                name = current.mConfigName.Text.ToLower();
                /// State change on configname edit
                if (string.IsNullOrEmpty(name))
                {
                    // An empty name gets its own error and is left out of the map, so two blank
                    // rows are not also reported as duplicates.
                    form.mErrorProvider.SetError(current.mConfigName, "Type a configuration title");
                    continue;
                }
                if (dups.ContainsKey(name))
                {
                    // Both the current box and the first box with the same name are marked, so
                    // either one shows why it is invalid.
                    form.mErrorProvider.SetError(current.mConfigName, "Duplicate configuration title");
                    form.mErrorProvider.SetError((Control)dups[name], "Duplicate configuration title");
                }
                else
                {
                    // The error is cleared only when a name is first seen; a later duplicate sets
                    // it again, so after a full pass every row's error reflects the current set of
                    // names.
                    form.mErrorProvider.SetError(current.mConfigName, "");
                    dups[name] = current.mConfigName;
                }
            }
        }
    

        /// <summary>
        /// On load, focus the name box and set the tab stop of the add button
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            /// On Load: Launch the Editor
            mConfigName.Focus();
            mConfigName.SelectAll();

            /// On Load: Let the add button take a tab stop
            if (mAddRemove.ImageIndex == 1)
                mAddRemove.TabStop = true;
        }
        
        /// <summary>
        /// Event handler called on enter for TextBox
        /// </summary>
        /// <param name="sender">Object that calls this handler</param>
        /// <param name="e">EventArg for handling this event</param>
        private void mConfigName_Enter(object sender, System.EventArgs e)
        {
            mConfigName.SelectAll();
        }

        /// <summary>
        /// Event handler called on leave for TextBox.
        /// </summary>
        /// <param name="sender">Object that calls this handler</param>
        /// <param name="e">EventArg for handling this event</param>
        private void mConfigName_Leave(object sender, System.EventArgs e)
        {
            // After the name box loses focus, the add/remove button can be reached by Tab.
            mAddRemove.TabStop = true;
        }


        /// <summary>
        /// On hover, show the border of the bit button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mBit_MouseEnter(object sender, System.EventArgs e)
        {
            Button sendButton = (Button)sender;

            // Border size 1 only shows up while hovering; leaving sets it back to 0, so the bit
            // image alone shows the state.
            sendButton.FlatAppearance.BorderSize = 1;
        }

        /// <summary>
        /// On mouse leave, hide the border of the bit button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mBit_MouseLeave(object sender, System.EventArgs e)
        {
            Button sendButton = (Button)sender;

            sendButton.FlatAppearance.BorderSize = 0;
        }
    }
}
