using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
	// Reaches the designer fields the forms keep private, as a user reaches them on screen.
	internal static class Ui
	{
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
		}

		// Calls a handler the form keeps private, as the control it is wired to would.
		public static void Raise(object owner, string handler, EventArgs e)
		{
			owner.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { owner, e });
		}

		// Lets the message loop run until the condition holds (timers included), five seconds at most.
		public static void WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(5);
			while (!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			Assert.True(condition());
		}

		// Answers the next message box with the button of that text.
		public static void Answer(string button)
		{
			OnOpen<Form>(box =>
			{
				foreach (Control control in box.Controls)
					if (control is Button && control.Text.Replace("&", "") == button)
						((Button)control).PerformClick();
			}, box => box.GetType().Name.Contains("MessageBox"));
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
		public static void OnOpen<TForm>(Action<TForm> steps, Func<TForm, bool> match = null) where TForm : Form
		{
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
				{
					TForm form = open as TForm;
					if (form != null && form.Visible && (match == null || match(form)))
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
