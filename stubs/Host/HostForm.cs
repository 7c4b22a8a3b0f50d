// Stands in for the native application: its main window, with one button per start that the
// native code makes into a part. A command-line argument naming a start opens it directly.
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DigiOut;

namespace Host
{
	internal unsafe class HostForm : Form
	{
		private readonly DigiOutHost mDigiOut;
		private readonly ConfigurationCallback* mDigiOutCallback;
		private readonly string mStart;
		private readonly FlowLayoutPanel mButtons = new FlowLayoutPanel();

		public HostForm(string start)
		{
			mStart = start;
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			mDigiOut = new DigiOutHost(Path.Combine(dir, "digiout.txt"));
			mDigiOutCallback = (ConfigurationCallback*)Marshal.AllocHGlobal(sizeof(ConfigurationCallback));
			mDigiOutCallback->Host = GCHandle.ToIntPtr(GCHandle.Alloc(mDigiOut)).ToInt32();

			Text = "Host stand-in";
			ClientSize = new Size(900, 600);
			mButtons.Dock = DockStyle.Top;
			mButtons.Height = 40;
			Controls.Add(mButtons);
			AddStart("Digital output select", "select", OpenSelect);
			AddStart("Digital output setup", "setup", OpenSetup);
			Load += delegate { if (mStart != null) BeginInvoke(new MethodInvoker(delegate { Run(mStart); })); };
		}

		private void AddStart(string text, string name, MethodInvoker start)
		{
			Button button = new Button { Text = text, Name = name, AutoSize = true, Tag = start };
			button.Click += delegate { start(); };
			mButtons.Controls.Add(button);
		}

		private void Run(string name)
		{
			Button button = (Button)mButtons.Controls[name];
			if (button == null)
			{
				Console.WriteLine("unknown start: " + name);
				return;
			}
			try { ((MethodInvoker)button.Tag)(); } catch (Exception e) { Console.WriteLine(e); }
		}

		private void OpenSelect()
		{
			if (mDigiOut.mSelect == null)
			{
				fixed (PosRect* pos = &mDigiOut.mSelectPos)
				{
					mDigiOut.mSelect = Module1.CreateSelect(Handle.ToInt32(), mDigiOutCallback, pos, 0, 0);
				}
			}
			Module1.ShowSelect(mDigiOut.mSelect);
		}

		private void OpenSetup()
		{
			bool ok = Module1.RunSetup(Handle.ToInt32(), mDigiOutCallback);
			Console.WriteLine("setup closed with " + (ok ? "OK" : "Cancel"));
		}

		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { Console.WriteLine("error: " + e.Exception); };
			Application.Run(new HostForm(args.Length > 0 ? args[0] : null));
		}
	}
}
