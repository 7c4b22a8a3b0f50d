/*
 * Builds one row of the selection list: a button labelled with a host configuration's name, and a
 * label showing a blank or check image. Clicking the button has the host apply that configuration
 * through the shared ConfigurationCallback pointer. It then asks the owning form to update the
 * checks without rebuilding the rows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ManagedUtilities; // CultureSetter

namespace DigiOut
{
	public partial class DOutSelectRow : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button mConfiguration;
		private System.Windows.Forms.Label mState;
		unsafe private ConfigurationCallback* mHost;
		private System.Windows.Forms.ImageList mCheckImages;
		private System.Windows.Forms.ToolTip mTooltip;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The host's configuration index, kept because it can differ from the row's position in
		/// the list.
		/// </summary>
		private int mIndex;

		public unsafe DOutSelectRow(ConfigurationCallback* host, int index)
		{
			mHost = host;
			mIndex = index;
			using (CultureSetter lang = new CultureSetter(mHost->GetLCID()))
			{
				InitializeComponent();
			}
			string configName = mHost->GetConfigName(index);
			SetName(configName);
			// The tooltip carries the full name, since the button cuts long text with an ellipsis.
			mTooltip.SetToolTip(mConfiguration, configName);
			// Anchored left and right so the row stretches with the list panel that sized it.
			this.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		}

		public int ConfigIndex()
		{
			return mIndex;
		}

		/// <summary>
		/// Applies this row's configuration, then moves the check to the rows that now match.
		/// </summary>
		private unsafe void ApplyConfiguration(object sender, EventArgs e)
		{
			mHost->ApplyConfiguration(mIndex);
			// The row must sit on a DOutSelectForm, because the cast throws on any other form;
			// with no form at all, the refresh is skipped.
			DOutSelectForm form = (DOutSelectForm)FindForm();
			if (form != null)
			{
				form.RefreshOutputState(false);
			}
		}
	
	
		public void ShowCheck(bool @checked)
		{
			int ix;

			// A true value picks index 1 in mCheckImages, the checkmark key, and false picks index
			// 0, the blank key.
			if (@checked)
			{
				ix = 1;
			}
			else
			{
				ix = 0;
			}
			mState.ImageIndex = ix;
		}
	
		public void SetName(string configName)
		{
			mConfiguration.Text = configName;
		}
	
		#region IDisposable Members
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		private void ReleaseComponents() 
		{
			if(components != null)
			{
				components.Dispose();
			}
		}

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
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DOutSelectRow));
			mConfiguration = new System.Windows.Forms.Button();
			mState = new System.Windows.Forms.Label();
			mCheckImages = new System.Windows.Forms.ImageList(components);
			mTooltip = new System.Windows.Forms.ToolTip(components);
			this.SuspendLayout();
			// 
			// mConfiguration
			// 
			resources.ApplyResources(mConfiguration, "mConfiguration");
			mConfiguration.AutoEllipsis = true;
			mConfiguration.Name = "mConfiguration";
			mConfiguration.UseCompatibleTextRendering = true;
			mConfiguration.UseVisualStyleBackColor = true;
			mConfiguration.Click += new System.EventHandler(this.ApplyConfiguration);
			// 
			// mState
			// 
			resources.ApplyResources(mState, "mState");
			mState.ImageList = mCheckImages;
			mState.Name = "mState";
			// 
			// mCheckImages
			// 
			mCheckImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mCheckImages.ImageStream")));
			mCheckImages.TransparentColor = System.Drawing.Color.Transparent;
			mCheckImages.Images.SetKeyName(0, "Blank.png");
			mCheckImages.Images.SetKeyName(1, "Green Checkmark 16 n p.png");
			// 
			// DOutSelectRow
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(mState);
			this.Controls.Add(mConfiguration);
			this.Name = "DOutSelectRow";
			this.ResumeLayout(false);
	
		}
		#endregion
	}
}
