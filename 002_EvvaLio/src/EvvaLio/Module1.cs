/*
 * Bridges native callers to the WinForms welcome-center UI. Native code holds small blocks from
 * the C runtime heap whose fields store GCHandle values as 32-bit integers pointing at a managed
 * form, its owner window, or a pane. The Create functions allocate a block and fill it. The other
 * functions turn those handles back into objects to show, hide, move, refresh, or attach panes.
 * The Free functions dispose the control, release the handles and free the block, so each holder
 * must be created, used, and then freed exactly once.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal partial class Module1 {
	[System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint="DestroyIcon", CallingConvention=System.Runtime.InteropServices.CallingConvention.Winapi)]
	public static extern int DestroyIcon(System.IntPtr hIcon);
	[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint="SendMessage", CharSet=System.Runtime.InteropServices.CharSet.Auto, CallingConvention=System.Runtime.InteropServices.CallingConvention.Winapi)]
	public static extern int SendMessage(System.IntPtr hWnd, int wMsg, System.IntPtr wParam, System.IntPtr lParam);
	[System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl
		, EntryPoint="malloc", SetLastError=true)]
	[System.Runtime.CompilerServices.MethodImpl(
		System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity] public static extern unsafe void *@new(uint p0);
	[System.Runtime.InteropServices.DllImport("msvcrt.dll", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl
		, EntryPoint="free", SetLastError=true)]
	[System.Runtime.CompilerServices.MethodImpl(
		System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity] public static extern unsafe void delete(void *p0);
	/// <summary>
	/// Reading Handle gives the form's native window handle and creates that window if it does not
	/// exist yet.
	/// </summary>
	internal static unsafe void* GetFormHwnd(MainFormHolder* WCtrDlgH) {
		Control form = (Control)GCHandle.FromIntPtr(new IntPtr(WCtrDlgH->Form)).Target;
		return form.Handle.ToPointer();
	}
	internal static unsafe MainFormHolder* CreateMainForm(int parent, WCtrCallback* callback, PosRect* pos, int getContextMsg, int context) {
		// Eight bytes give two 32-bit slots: Form, then Owner.
		MainFormHolder* mainFormHolder = (MainFormHolder*)Module1.@new(8);
		MainFormHolder* holder = default;
		bool created = false;
		try {
			if (mainFormHolder != default) {
				holder = Module1.InitMainFormHolder(mainFormHolder, parent, new WelcomeCenterUI.WCtrMainForm(callback, getContextMsg, context));
			}
			created = true;
		} finally {
			if (!created) {
				Module1.delete(mainFormHolder);
			}
		}
		if (holder == default) {
			return default;
		}
		WelcomeCenterUI.WCtrMainForm form = (WelcomeCenterUI.WCtrMainForm)GCHandle.FromIntPtr(new IntPtr(holder->Form)).Target;
		form.SuspendLayout();
		Size size = form.Size;
		Point point = default;
		// Centers the form in the host rectangle unless it is larger on that axis, where it aligns
		// to the edge instead. Example: Left 100, Width 800 and a form 600 wide give X = 400 - 300
		// + 100 = 200. A form 900 wide gives X = 100.
		if (size.Width > pos->Width) {
			point.X = pos->Left;
		} else {
			point.X = pos->Width / 2 - size.Width / 2 + pos->Left;
		}
		if (size.Height > pos->Height) {
			point.Y = pos->Top;
		} else {
			point.Y = pos->Height / 2 + pos->Top - size.Height / 2;
		}
		form.Location = point;
		// Visible is forced false so the branch below always runs Show with the owner window,
		// making the form owned by the host.
		form.Visible = false;
		if (!form.Visible) {
			form.Show((IWin32Window)GCHandle.FromIntPtr(new IntPtr(holder->Owner)).Target);
			form.BringToFront();
		}
		form.ResumeLayout();
		form.Visible = true;
		return holder;
	}
	/// <summary>
	/// A null holder is ignored. It shows only when the form is hidden and visible is true, and
	/// closes only when it is shown and visible is false. Every other combination does nothing.
	/// </summary>
	internal static unsafe void ShowMainForm(MainFormHolder* WCtrDlgH, [MarshalAs(UnmanagedType.U1)] bool visible) {
		if (WCtrDlgH != default) {
			WelcomeCenterUI.WCtrMainForm form = (WelcomeCenterUI.WCtrMainForm)GCHandle.FromIntPtr(new IntPtr(WCtrDlgH->Form)).Target;
			if (!form.Visible && visible) {
				form.Show((IWin32Window)GCHandle.FromIntPtr(new IntPtr(WCtrDlgH->Owner)).Target);
				form.BringToFront();
			} else {
				if (form.Visible && !visible) {
					form.Close();
				}
			}
		}
	}
	[return: MarshalAs(UnmanagedType.U1)] 
	internal static unsafe bool IsMainFormVisible(MainFormHolder* WCtrDlgH) {
		if (WCtrDlgH == default) {
			return false;
		}
		return ((Control)GCHandle.FromIntPtr(new IntPtr(WCtrDlgH->Form)).Target).Visible;
	}
	/// <summary>
	/// Uses the same centering rule as CreateMainForm, but moves only when the computed point
	/// differs. The form is hidden during the move, shown again and then focused.
	/// </summary>
	internal static unsafe void RepositionMainForm(MainFormHolder* WCtrDlgH, PosRect* newPos) {
		if (WCtrDlgH != default) {
			WelcomeCenterUI.WCtrMainForm form = (WelcomeCenterUI.WCtrMainForm)GCHandle.FromIntPtr(new IntPtr(WCtrDlgH->Form)).Target;
			Size size = form.Size;
			Point point = default;
			if (size.Width > newPos->Width) {
				point.X = newPos->Left;
			} else {
				point.X = newPos->Width / 2 - size.Width / 2 + newPos->Left;
			}
			if (size.Height > newPos->Height) {
				point.Y = newPos->Top;
			} else {
				point.Y = newPos->Height / 2 + newPos->Top - size.Height / 2;
			}
			if (form.Location != point) {
				form.Visible = false;
				form.SuspendLayout();
				form.Location = point;
				form.ResumeLayout();
				form.Visible = true;
				form.Focus();
			}
		}
	}
	/// <summary>
	/// There is no null check here, so both holders must be live and the pane must come from
	/// CreateMRUPane.
	/// </summary>
	internal static unsafe void LoadMRUPane(MainFormHolder* WCtrDlgH, MRUPaneHolder* pane) {
		WelcomeCenterUI.WCtrMainForm form = (WelcomeCenterUI.WCtrMainForm)GCHandle.FromIntPtr(new IntPtr(WCtrDlgH->Form)).Target;
		form.AddMRUPane((WelcomeCenterUI.MRUPane)GCHandle.FromIntPtr(new IntPtr(pane->Pane)).Target);
	}
	internal static unsafe void RefreshRecentFilesPane(MRUPaneHolder* pane) {
		((WelcomeCenterUI.MRUPane)GCHandle.FromIntPtr(new IntPtr(pane->Pane)).Target).RefreshAll();
	}
	internal static unsafe void LoadGalleryPane(MainFormHolder* WCtrDlgH, GalleryPaneHolder* pane) {
		WelcomeCenterUI.WCtrMainForm form = (WelcomeCenterUI.WCtrMainForm)GCHandle.FromIntPtr(new IntPtr(WCtrDlgH->Form)).Target;
		form.AddGalleryPane((WelcomeCenterUI.GalleryPane)GCHandle.FromIntPtr(new IntPtr(pane->Pane)).Target);
	}
	/// <summary>
	/// Fills a new holder: slot 0 a GCHandle to the form, slot 1 one to the host window that owns
	/// it.
	/// </summary>
	internal static unsafe MainFormHolder* InitMainFormHolder(MainFormHolder* holder, int parent, WelcomeCenterUI.WCtrMainForm form) {
		// parent is a native window handle passed as an int. Control.FromHandle gives the managed
		// control for it, which later serves as the owner in Show.
		holder->Form = GCHandle.ToIntPtr(GCHandle.Alloc(form)).ToInt32();
		holder->Owner = GCHandle.ToIntPtr(GCHandle.Alloc(Control.FromHandle(new IntPtr(parent)))).ToInt32();
		return holder;
	}
	/// <summary>
	/// Disposes the form and frees its holder; the pointer must not be used afterwards.
	/// </summary>
	internal static unsafe void FreeMainFormHolder(MainFormHolder* WCtrDlgH) {
		// The target is disposed before the handle is freed, because it cannot be reached from the
		// handle after Free.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(WCtrDlgH->Form));
		((Control)handle.Target).Dispose();
		handle.Free();
		GCHandle.FromIntPtr(new IntPtr(WCtrDlgH->Owner)).Free();
		Module1.delete(WCtrDlgH);
	}
	internal static unsafe MRUPaneHolder* CreateMRUPane() {
		// Four bytes hold the single Pane slot.
		MRUPaneHolder* holder = (MRUPaneHolder*)Module1.@new(4);
		holder->Pane = GCHandle.ToIntPtr(GCHandle.Alloc(new WelcomeCenterUI.MRUPane())).ToInt32();
		return holder;
	}
	/// <summary>
	/// Disposes the pane, releases its handle and frees the block, in that order.
	/// </summary>
	internal static unsafe void FreeMRUPaneHolder(MRUPaneHolder* pane) {
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(pane->Pane));
		((Control)handle.Target).Dispose();
		handle.Free();
		Module1.delete(pane);
	}
	internal static unsafe GalleryPaneHolder* CreateGalleryPane() {
		GalleryPaneHolder* holder = (GalleryPaneHolder*)Module1.@new(4);
		holder->Pane = GCHandle.ToIntPtr(GCHandle.Alloc(new WelcomeCenterUI.GalleryPane())).ToInt32();
		return holder;
	}
	internal static unsafe void RefreshGalleryPane(GalleryPaneHolder* pane) {
		((WelcomeCenterUI.GalleryPane)GCHandle.FromIntPtr(new IntPtr(pane->Pane)).Target).RefreshAll();
	}
	internal static unsafe void FreeGalleryPaneHolder(GalleryPaneHolder* pane) {
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(pane->Pane));
		((Control)handle.Target).Dispose();
		handle.Free();
		Module1.delete(pane);
	}
}
/// <summary>
/// Plain data naming an icon by index, file path and size.
/// </summary>
public class IconPath {
	public int mIdx;
	public string mPath;
	public WCtrIconSize mSize;
}
namespace EvvaLio {
	/// <summary>
	/// Tab description whose key is a string. The int constructor stores the id as decimal text,
	/// and GetId parses it back: id 42 becomes "42" and then 42 again.
	/// </summary>
	public class TabSettings {
		public string mKey;
		public string mText;
		public bool mIsSystemTab;
		public string mToolTip;
		public TabSettings(string key, string text, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isSystemTab, string tooltip) {
			mKey = key;
			mText = text;
			mIsSystemTab = isSystemTab;
			mToolTip = tooltip;
		}
		public TabSettings(int id, string text, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isSystemTab, string tooltip) {
			mKey = System.Convert.ToString(id);
			mText = text;
			mIsSystemTab = isSystemTab;
			mToolTip = tooltip;
		}
		/// <summary>
		/// Convert.ToInt32 throws FormatException when the key is not numeric, as for tabs built
		/// with a text key.
		/// </summary>
		public int GetId() {
			return System.Convert.ToInt32(mKey);
		}
	}
}
