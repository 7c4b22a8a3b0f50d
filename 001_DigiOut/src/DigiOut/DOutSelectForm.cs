/*
 * Shows a small tool window that lists the configurations the host marks for the toolbar, one
 * button row each, and checks each row whose stored bits match the host's output bits. The form
 * and its rows share one raw ConfigurationCallback pointer, and the form never frees it.
 * RefreshOutputState(true) rebuilds the rows, while a row's click calls RefreshOutputState(false)
 * to move only the checks. Closing, moving and the end of a resize are reported to the host.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ManagedUtilities; // CultureSetter

namespace DigiOut
{
	public partial class DOutSelectForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel mConfigList;

		protected int mGetContextMsg;
		protected int mContext;
		private unsafe ConfigurationCallback* mHost;
		private System.ComponentModel.Container components = null;

		private static Size kVistaMinSize;
		private static Size kNonVistaMinSize;

		static DOutSelectForm()
		{
			kVistaMinSize = new Size(94, 60);
			kNonVistaMinSize = new Size(84, 52);
		}
	
		public unsafe DOutSelectForm(ConfigurationCallback* host, int getContextMsg, int context)
		{
			mHost = host;
			mGetContextMsg = getContextMsg;
			mContext = context;
			using (CultureSetter lang = new CultureSetter(mHost->GetLCID()))
			{
				InitializeComponent();
			}
			// Major version 6 or above gets the larger minimum, 94 by 60, against 84 by 52.
			this.MinimumSize = (Environment.OSVersion.Version.Major >= 6) ? kVistaMinSize : kNonVistaMinSize;
			RefreshOutputState(true);
		}

		/// <summary>
		/// Checks each row whose configuration matches the output bits; with editList the rows
		/// are built again, one per configuration shown on the toolbar, in list order.
		/// </summary>
		public unsafe void RefreshOutputState(bool editList)
		{
			if (editList)
			{
				mConfigList.SuspendLayout();
				// Disposing a child also removes it from the panel, which is what lets this loop
				// end; index 0 is read each time because the collection shrinks.
				while (mConfigList.Controls.Count > 0)
				{
					mConfigList.Controls[0].Dispose();
				}
				int top = 0;
				int count = mHost->GetConfigCount();
				// Configurations not on the toolbar are skipped, so a row's place can differ from
				// its host index: with rows 24 high and configurations 0 and 2 shown, they stand
				// at tops 0 and 24 and keep indexes 0 and 2.
				for (int ix = 0; ix < count; ++ix)
				{
					if (mHost->GetConfigOnToolbar(ix))
					{
						DOutSelectRow row = new DOutSelectRow(mHost, ix);
						row.SetBounds(0, top, mConfigList.ClientSize.Width, row.Height);
						mConfigList.Controls.Add(row);
						top += row.Height;
					}
				}
				mConfigList.ResumeLayout();
			}

			int bits = mHost->GetOutputBits();
			foreach (DOutSelectRow row in mConfigList.Controls)
			{
				row.ShowCheck(ConfigurationCallback.Matches(mHost->GetConfigBits(row.ConfigIndex()), bits));
			}
		}

		private unsafe void OnFormClosed(object sender, FormClosedEventArgs e)
		{
			mHost->SelectClosed();
		}

		private unsafe void OnMoved(object sender, EventArgs e)
		{
			mHost->SelectMoved(Left, Top, Width, Height);
		}

		private void OnSized(object sender, EventArgs e)
		{
			// The size is reported only once a resize ends, through the same host call as a move.
			OnMoved(sender, e);
		}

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
	
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DOutSelectForm));
            this.mConfigList = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // mConfigList
            // 
            resources.ApplyResources(this.mConfigList, "mConfigList");
            this.mConfigList.Name = "mConfigList";
            // 
            // DOutSelectForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CausesValidation = false;
            this.Controls.Add(this.mConfigList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DOutSelectForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.Move += new System.EventHandler(this.OnMoved);
            this.ResizeEnd += new System.EventHandler(this.OnSized);
            this.ResumeLayout(false);

		}

		private void OnClose(object sender, EventArgs e)
		{
			this.Close();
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
