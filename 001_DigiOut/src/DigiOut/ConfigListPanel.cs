using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VisualStyles = System.Windows.Forms.VisualStyles;
using ManagedUtilities; // CultureSetter

namespace DigiOut {
/// <summary>
/// .NET groupbox can't look like XP, so use this panel instead.
/// </summary>
public class ConfigListPanel : System.Windows.Forms.Panel {
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components;
	Color mLineCol;

	public ConfigListPanel(int lcid) {
		// Controls created in InitializeComponent pick up resources for the given language; the
		// thread culture reverts once construction ends.
		using (CultureSetter lang = new CultureSetter(lcid)) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	private void Cleanup() {
	}


	protected override void OnPaintBackground(PaintEventArgs e) {
		base.OnPaintBackground(e);
	}

	/// <summary>
	/// Base handling is not called here; every added child only triggers a z-order update.
	/// </summary>
	protected override void OnControlAdded(ControlEventArgs e) {
		UpdateZOrder();
	}

	/// <summary>
	/// Recomputes the border color when the user changes theme or system colors.
	/// </summary>
	private void OnSystemColorsChanged(object sender, EventArgs e) {
		SetupColors();
	}

	private void InitializeComponent() {
		BorderStyle = System.Windows.Forms.BorderStyle.None;
		SetupColors();

		// This defeats the normal background painting, which we want,
		// because we're the background for the children.
		//
		SetStyle(ControlStyles.UserPaint, true);

		// This makes it draw both to our buffer and the display
		// at the same time, which reduces flicker significantly.
		//
		SetStyle(ControlStyles.AllPaintingInWmPaint, true);

		// Using the other 2 windows buffering controls of the form
		// doesn't seem to have much effect.
		//
		SetStyle(ControlStyles.DoubleBuffer, true);

		// This control doesn't have a lot to draw, so make it brighter
		BackColor = Color.White;

		SystemColorsChanged += new System.EventHandler(OnSystemColorsChanged);
	}

	private void SetupColors() {
		// Default style
		//
		VisualStyles.VisualStyleRenderer vsr = null;

		// Visual styles may be off even on themed systems, so the renderer is only created when
		// rendering with them.
		if (Application.RenderWithVisualStyles) {
			// Get border color for our own themed groupbox
			// We cache this because it crashes inside RefreshStyles
			//
			vsr = new VisualStyles.VisualStyleRenderer(VisualStyles.VisualStyleElement.TextBox.TextEdit.Normal);
			mLineCol = vsr.GetColor(VisualStyles.ColorProperty.BorderColor);
		} else {
			// For compatibility
			//
			mLineCol = Color.FromKnownColor(KnownColor.Gray);
		}
	}

	/// <summary>
	/// Dispose of the object
	/// </summary>
	protected override void Dispose(bool disposing) {
		if(disposing) {
			try {
				Cleanup();
			}
			finally {
					// Base disposal runs in finally so the control's handle is released even if
					// Cleanup throws.
					base.Dispose(true);
				}
		} else {
			base.Dispose(false);
		}
	}
}
} // namespace DigiOut
