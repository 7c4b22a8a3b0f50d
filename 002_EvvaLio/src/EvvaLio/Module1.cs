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
	internal static unsafe void* GetFormHwnd(MainFormHolder* WCtrDlgH) {
		System.IntPtr intPtr = new System.IntPtr(*((int*) WCtrDlgH + 0));
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr);
		System.IntPtr handle = ((System.Windows.Forms.Control) gCHandle.Target).Handle;
		return handle.ToPointer();
	}
	internal static unsafe MainFormHolder* CreateMainForm(int parent, WCtrCallback* callback, PosRect* pos, int getContextMsg, int context) {
		// Eight bytes matches the two 32-bit handle slots read back through the holder pointer.
		MainFormHolder* mainFormHolder = (MainFormHolder*)Module1.@new(8);
		MainFormHolder* holder = default;
		bool flag = false;
		try {
			if (mainFormHolder != default) {
				holder = Module1.InitMainFormHolder(mainFormHolder, parent, new WelcomeCenterUI.WCtrMainForm(callback, getContextMsg, context));
			}
			flag = true;
		} finally {
			// Frees the raw block only when the form constructor or holder setup threw, so a
			// failed creation does not leak it; on success the holder keeps the block.
			if (!flag) {
				Module1.delete(mainFormHolder);
			}
		}
		// A null holder means allocation or setup failed, and callers must treat a null return as
		// no window.
		if (holder == default) {
			return default;
		}
		// The holder is two pointer-sized slots read as 32-bit ints: slot 0 is a GCHandle to the
		// form, slot 1 a GCHandle to the owner window passed to Show. Reading them as int assumes
		// a 32-bit process.
		System.IntPtr intPtr = new System.IntPtr(*((int*) holder + 0));
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr);
		WelcomeCenterUI.WCtrMainForm wCtrMainForm = (WelcomeCenterUI.WCtrMainForm) gCHandle.Target;
		wCtrMainForm.SuspendLayout();
		System.Drawing.Size size = wCtrMainForm.Size;
		System.Drawing.Point point = default;
		// PosRect is read as four ints: left, top, width, height. When the form is wider than the
		// host area it is pinned to the left edge instead of centred, so it never starts left of
		// the host. For example, left 100, width 800 and form width 400 give X = 400 - 200 + 100 =
		// 300.
		if (size.Width > *((int*) pos + 2)) {
			point.X = *((int*) pos + 0);
		} else {
			point.X = *((int*) pos + 2) / 2 - size.Width / 2 + *((int*) pos + 0);
		}
		// Same rule vertically: a form taller than the host is pinned to the top edge.
		if (size.Height > *((int*) pos + 3)) {
			point.Y = *((int*) pos + 1);
		} else {
			point.Y = *((int*) pos + 3) / 2 + *((int*) pos + 1) - size.Height / 2;
		}
		wCtrMainForm.Location = point;
		// The form is kept hidden while its position is set so that Show below runs and attaches
		// the owner window from slot 1.
		wCtrMainForm.Visible = false;
		System.IntPtr intPtr_2 = new System.IntPtr(*((int*) holder + 0));
		System.Runtime.InteropServices.GCHandle gCHandle_2 = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr_2);
		WelcomeCenterUI.WCtrMainForm wCtrMainForm_2 = (WelcomeCenterUI.WCtrMainForm) gCHandle_2.Target;
		// Show is called only while the form is hidden, which is always true here because of the
		// line that hides it.
		if (!wCtrMainForm_2.Visible) {
			System.IntPtr intPtr_1 = new System.IntPtr(*((int*) holder + 1));
			System.Runtime.InteropServices.GCHandle gCHandle_1 = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr_1);
			wCtrMainForm_2.Show((System.Windows.Forms.IWin32Window) gCHandle_1.Target);
			wCtrMainForm_2.BringToFront();
		}
		wCtrMainForm.ResumeLayout();
		// The form is made visible only after layout resumes, so it first appears at its final
		// position.
		wCtrMainForm.Visible = true;
		return holder;
	}
	/// <summary>
	/// Shows the form only on a hidden-to-visible change and closes it only on a visible-to-hidden
	/// change; a request matching the current state does nothing. A null holder is ignored.
	/// </summary>
	internal static unsafe void ShowMainForm(MainFormHolder* WCtrDlgH, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool visible) {
		if (WCtrDlgH != default) {
			System.IntPtr intPtr = new System.IntPtr(*((int*) WCtrDlgH + 0));
			System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr);
			WelcomeCenterUI.WCtrMainForm wCtrMainForm = (WelcomeCenterUI.WCtrMainForm) gCHandle.Target;
			if (!wCtrMainForm.Visible && visible) {
				System.IntPtr intPtr_1 = new System.IntPtr(*((int*) WCtrDlgH + 1));
				System.Runtime.InteropServices.GCHandle gCHandle_1 = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr_1);
				wCtrMainForm.Show((System.Windows.Forms.IWin32Window) gCHandle_1.Target);
				wCtrMainForm.BringToFront();
			} else {
				if (wCtrMainForm.Visible && !visible) {
					wCtrMainForm.Close();
				}
			}
		}
	}
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] 
	internal static unsafe bool IsMainFormVisible(MainFormHolder* WCtrDlgH) {
		if (WCtrDlgH == default) {
			return false;
		}
		System.IntPtr intPtr = new System.IntPtr(*((int*) WCtrDlgH + 0));
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr);
		return ((System.Windows.Forms.Control) gCHandle.Target).Visible;
	}
	/// <summary>
	/// Uses the same centring rules as creation. The form is hidden and moved only when the target
	/// point differs, so repeated calls with the same rectangle do not flicker or steal focus.
	/// </summary>
	internal static unsafe void RepositionMainForm(MainFormHolder* WCtrDlgH, PosRect* newPos) {
		if (WCtrDlgH != default) {
			System.IntPtr intPtr = new System.IntPtr(*((int*) WCtrDlgH + 0));
			System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr);
			WelcomeCenterUI.WCtrMainForm wCtrMainForm = (WelcomeCenterUI.WCtrMainForm) gCHandle.Target;
			System.Drawing.Size size = wCtrMainForm.Size;
			System.Drawing.Point point = default;
			if (size.Width > *((int*) newPos + 2)) {
				point.X = *((int*) newPos + 0);
			} else {
				point.X = *((int*) newPos + 2) / 2 - size.Width / 2 + *((int*) newPos + 0);
			}
			if (size.Height > *((int*) newPos + 3)) {
				point.Y = *((int*) newPos + 1);
			} else {
				point.Y = *((int*) newPos + 3) / 2 + *((int*) newPos + 1) - size.Height / 2;
			}
			if (wCtrMainForm.Location != point) {
				wCtrMainForm.Visible = false;
				wCtrMainForm.SuspendLayout();
				wCtrMainForm.Location = point;
				wCtrMainForm.ResumeLayout();
				wCtrMainForm.Visible = true;
				wCtrMainForm.Focus();
			}
		}
	}
	/// <summary>
	/// Neither holder is checked for null here, unlike the show and reposition calls.
	/// </summary>
	internal static unsafe void LoadMRUPane(MainFormHolder* WCtrDlgH, MRUPaneHolder* pane) {
		System.IntPtr intPtr = new System.IntPtr(*((int*) WCtrDlgH + 0));
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr);
		object target = gCHandle.Target;
		System.IntPtr intPtr_1 = new System.IntPtr(*((int*) pane + 0));
		System.Runtime.InteropServices.GCHandle gCHandle_1 = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr_1);
		((WelcomeCenterUI.WCtrMainForm) target).AddMRUPane((WelcomeCenterUI.MRUPane) gCHandle_1.Target);
	}
	/// <summary>
	/// Slot 0 of the pane holder is a GCHandle to the managed MRUPane.
	/// </summary>
	internal static unsafe void RefreshRecentFilesPane(MRUPaneHolder* pane) {
		System.IntPtr intPtr = new System.IntPtr(*((int*) pane + 0));
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr);
		((WelcomeCenterUI.MRUPane) gCHandle.Target).RefreshAll();
	}
	internal static unsafe void LoadGalleryPane(MainFormHolder* WCtrDlgH, GalleryPaneHolder* pane) {
		System.IntPtr intPtr = new System.IntPtr(*((int*) WCtrDlgH + 0));
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr);
		object target = gCHandle.Target;
		System.IntPtr intPtr_1 = new System.IntPtr(*((int*) pane + 0));
		System.Runtime.InteropServices.GCHandle gCHandle_1 = System.Runtime.InteropServices.GCHandle.FromIntPtr(intPtr_1);
		((WelcomeCenterUI.WCtrMainForm) target).AddGalleryPane((WelcomeCenterUI.GalleryPane) gCHandle_1.Target);
	}
	/// <summary>
	/// Fills a new holder: slot 0 a GCHandle to the form, slot 1 one to the host window that owns
	/// it.
	/// </summary>
	internal static unsafe MainFormHolder* InitMainFormHolder(MainFormHolder* holder, int parent, WelcomeCenterUI.WCtrMainForm form) {
		holder->Form = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(form)).ToInt32();
		holder->Owner = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(System.Windows.Forms.Control.FromHandle(new System.IntPtr(parent)))).ToInt32();
		return holder;
	}
	/// <summary>
	/// Disposes the form and frees its holder; the pointer must not be used afterwards.
	/// </summary>
	internal static unsafe void FreeMainFormHolder(MainFormHolder* WCtrDlgH) {
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(WCtrDlgH->Form));
		((System.Windows.Forms.Control) gCHandle.Target).Dispose();
		gCHandle.Free();
		System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(WCtrDlgH->Owner)).Free();
		Module1.delete(WCtrDlgH);
	}
	internal static unsafe MRUPaneHolder* CreateMRUPane() {
		MRUPaneHolder* holder = (MRUPaneHolder*)Module1.@new(4);
		holder->Pane = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(new WelcomeCenterUI.MRUPane())).ToInt32();
		return holder;
	}
	internal static unsafe void FreeMRUPaneHolder(MRUPaneHolder* pane) {
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(pane->Pane));
		((System.Windows.Forms.Control) gCHandle.Target).Dispose();
		gCHandle.Free();
		Module1.delete(pane);
	}
	internal static unsafe GalleryPaneHolder* CreateGalleryPane() {
		GalleryPaneHolder* holder = (GalleryPaneHolder*)Module1.@new(4);
		holder->Pane = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(new WelcomeCenterUI.GalleryPane())).ToInt32();
		return holder;
	}
	internal static unsafe void RefreshGalleryPane(GalleryPaneHolder* pane) {
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(pane->Pane));
		((WelcomeCenterUI.GalleryPane) gCHandle.Target).RefreshAll();
	}
	internal static unsafe void FreeGalleryPaneHolder(GalleryPaneHolder* pane) {
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(pane->Pane));
		((System.Windows.Forms.Control) gCHandle.Target).Dispose();
		gCHandle.Free();
		Module1.delete(pane);
	}
}
public class IconPath {
	public int mIdx;
	public string mPath;
	public WCtrIconSize mSize;
}
namespace EvvaLio {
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
		/// <summary>
		/// Numeric ids are stored as their decimal text in the same key field as string keys.
		/// </summary>
		public TabSettings(int id, string text, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isSystemTab, string tooltip) {
			mKey = System.Convert.ToString(id);
			mText = text;
			mIsSystemTab = isSystemTab;
			mToolTip = tooltip;
		}
		/// <summary>
		/// Only keys built from an int, or holding numeric text, convert back. Other keys make
		/// Convert.ToInt32 throw, and a null key returns 0.
		/// </summary>
		public int GetId() {
			return System.Convert.ToInt32(mKey);
		}
	}
}
