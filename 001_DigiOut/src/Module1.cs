using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using DigiOut;

/// <summary>
/// Window position and size handed back to native code.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct PosRect {
	public int Left;
	public int Top;
	public int Width;
	public int Height;
}

/// <summary>
/// Native holder of the selection form and its owner window handles.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct SelectHolder {
	/// <summary>
	/// Both fields hold GCHandle values stored as int; they are converted back with
	/// GCHandle.FromIntPtr.
	/// </summary>
	public int Form;
	public int Owner;
}

/// <summary>
/// Entry points used by native code to drive the selection form.
/// </summary>
internal static unsafe partial class Module1 {

	// Show the selection form, owned by the stored window
	//
	internal static void ShowSelect(SelectHolder* handle) {
		// The Form slot must hold a live GCHandle to a DOutSelectForm, or the cast fails.
		DOutSelectForm form = (DOutSelectForm)GCHandle.FromIntPtr(new IntPtr(handle->Form)).Target;
		// Show is only called once; later calls only bring the visible form to the front.
		if (!form.Visible) {
			IWin32Window owner = (IWin32Window)GCHandle.FromIntPtr(new IntPtr(handle->Owner)).Target;
			form.Show(owner);
		}
		form.BringToFront();
	}

	// Refresh the output check states on the selection form
	//
	internal static void UpdateSelectChecks(SelectHolder* handle, bool editList) {
		DOutSelectForm form = (DOutSelectForm)GCHandle.FromIntPtr(new IntPtr(handle->Form)).Target;
		form.RefreshOutputState(editList);
	}

	// Save the form position, optionally dispose it, and release the holder
	//
	internal static void CloseSelect(SelectHolder* handle, bool deleteDlg, PosRect* pos) {
		DOutSelectForm form = (DOutSelectForm)GCHandle.FromIntPtr(new IntPtr(handle->Form)).Target;
		// Bounds are copied out before any disposal, since a disposed form can no longer report
		// them.
		pos->Left = form.Left;
		pos->Top = form.Top;
		pos->Height = form.Height;
		pos->Width = form.Width;
		if (deleteDlg) {
			form.Dispose();
		}
		// The holder is destroyed and then freed, in that order; after this call the pointer must
		// not be used again.
		if (handle != null) {
			DestroySelectHolder(handle);
			FreeSelectHolder(handle);
		}
	}

	// Create the selection form at the stored bounds, owned by the host window
	//
	internal static SelectHolder* CreateSelect(int parent, ConfigurationCallback* host, PosRect* pos, int getContextMsg, int context) {
		DOutSelectForm form = new DOutSelectForm(host, getContextMsg, context);
		form.StartPosition = FormStartPosition.Manual;
		// An empty rectangle keeps the designer size at the given corner.
		if (pos->Width > 0 && pos->Height > 0) {
			form.Bounds = new Rectangle(pos->Left, pos->Top, pos->Width, pos->Height);
		} else {
			form.Location = new Point(pos->Left, pos->Top);
		}
		SelectHolder* holder = (SelectHolder*)Marshal.AllocHGlobal(sizeof(SelectHolder));
		holder->Form = GCHandle.ToIntPtr(GCHandle.Alloc(form)).ToInt32();
		holder->Owner = GCHandle.ToIntPtr(GCHandle.Alloc(Control.FromHandle(new IntPtr(parent)))).ToInt32();
		return holder;
	}

	// Release the handles the holder keeps
	//
	internal static void DestroySelectHolder(SelectHolder* handle) {
		GCHandle.FromIntPtr(new IntPtr(handle->Form)).Free();
		GCHandle.FromIntPtr(new IntPtr(handle->Owner)).Free();
		handle->Form = 0;
		handle->Owner = 0;
	}

	internal static void FreeSelectHolder(SelectHolder* handle) {
		Marshal.FreeHGlobal(new IntPtr(handle));
	}

	// Run the setup dialog modally; true when the list was accepted with OK
	//
	internal static bool RunSetup(int parent, ConfigurationCallback* host) {
		using (DOutSetupForm form = new DOutSetupForm(host)) {
			int count = host->GetConfigCount();
			for (int ix = 0; ix < count; ++ix) {
				form.AddRow(ix, host->GetConfigName(ix), host->GetConfigBits(ix), host->GetConfigOnToolbar(ix));
			}
			// The blank row last is the one that adds a configuration.
			form.AddRow(count, "", 0, false);
			return form.ShowDialog(Control.FromHandle(new IntPtr(parent))) == DialogResult.OK;
		}
	}
}
