/*
 * Shows a dialog that reports a configuration error through an ErrorProvider icon beside a label,
 * with one OK button serving as both accept and cancel. The constructor builds the controls under
 * the requested culture, then sets the message and fixes the size.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using ManagedUtilities; // CultureSetter

namespace DigiOut {
/// <summary>
/// Display a configuration error dialog, using the right language.
/// </summary>

public partial class DOutCfgError : System.Windows.Forms.Form {
	private System.Windows.Forms.ErrorProvider mErrorProvider;
	private System.Windows.Forms.Label mMessageLabel;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components;

	private static readonly Size kDefaultDialogSize = new Size(440, 149);

	public DOutCfgError(string lastError, int lcid) {
		// The thread culture is switched only inside this block, so ApplyResources loads the lcid
		// language's resources; it is restored on exit.
		using (CultureSetter lang = new CultureSetter(lcid)) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Update dialog with configuration error message
			//
			mErrorProvider.SetError(mMessageLabel, lastError);
			// Assigned after InitializeComponent so these values override any size the resources
			// apply.
			this.Size = kDefaultDialogSize;
			this.MinimumSize = kDefaultDialogSize;
		}
	}

	private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DOutCfgError));
		this.mErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
		this.mMessageLabel = new System.Windows.Forms.Label();
		System.Windows.Forms.Button OkBtn = new System.Windows.Forms.Button();
		((System.ComponentModel.ISupportInitialize)(this.mErrorProvider)).BeginInit();
		this.SuspendLayout();
		//
		// mErrorProvider
		//
		this.mErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
		this.mErrorProvider.ContainerControl = this;
		//
		// mMessageLabel
		//
		resources.ApplyResources(this.mMessageLabel, "mMessageLabel");
		this.mMessageLabel.Name = "mMessageLabel";
		//
		// OkBtn
		//
		resources.ApplyResources(OkBtn, "OK");
		OkBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
		OkBtn.Name = "OK";
		OkBtn.UseVisualStyleBackColor = true;
		//
		// DOutCfgError
		//
		this.AcceptButton = OkBtn;
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = OkBtn;
		this.Controls.Add(this.mMessageLabel);
		this.Controls.Add(OkBtn);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "DOutCfgError";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		((System.ComponentModel.ISupportInitialize)(this.mErrorProvider)).EndInit();
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	private void Cleanup() {
		if (components != null) {
			components.Dispose();
		}
	}

	/// <summary>
	/// Dispose of the object
	/// </summary>
	protected override void Dispose(bool disposing) {
		// On the finalizer path the components container is left untouched.
		if (disposing) {
			try {
				Cleanup();
			}
			finally {
					base.Dispose(true);
				}
		} else {
			base.Dispose(false);
		}
	}

}
}
