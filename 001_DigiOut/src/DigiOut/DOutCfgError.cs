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
	private System.Windows.Forms.Label label2;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components;

	private static readonly Size kDefaultDialogSize = new Size(440, 149);

	public DOutCfgError(string lastError, int lcid) {
		// The culture is switched only while the form is built, so designer resources load in the
		// requested language; the thread's previous culture is restored on leaving the block.
		using (CultureSetter lang = new CultureSetter(lcid)) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Update dialog with configuration error message
			//
			mErrorProvider.SetError(label2, lastError);
			// Fixed size is applied after InitializeComponent so designer values cannot override
			// it; the minimum keeps the error text from being clipped.
			this.Size = kDefaultDialogSize;
			this.MinimumSize = kDefaultDialogSize;
		}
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
		if (disposing) {
			try {
				// Base disposal runs in finally so the form's handle is released even if disposing
				// the components throws.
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
