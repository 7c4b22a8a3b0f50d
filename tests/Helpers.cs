using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Tests
{
	// Reaches the designer fields the forms keep private, as a user reaches them on screen.
	internal static class Ui
	{
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
		}

		// Allocates the native callback block that holds a GCHandle to a host object.
		public static IntPtr Callback(object host)
		{
			IntPtr block = Marshal.AllocHGlobal(IntPtr.Size);
			Marshal.WriteInt32(block, GCHandle.ToIntPtr(GCHandle.Alloc(host)).ToInt32());
			return block;
		}

		// Once a form of the type is up (a modal one included), does the steps on it; a form the
		// steps leave open is closed so that a modal start returns.
		public static void OnOpen<TForm>(Action<TForm> steps) where TForm : Form
		{
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
				{
					TForm form = open as TForm;
					if (form != null && form.Visible)
					{
						timer.Dispose();
						try { steps(form); }
						finally { if (!form.IsDisposed && form.Visible) form.Close(); }
						return;
					}
				}
			};
			timer.Start();
		}
	}
}
