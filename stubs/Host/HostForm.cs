// Stands in for the native application: its main window, with one button per start that the
// native code makes into a part. A command-line argument naming a start opens it directly.
extern alias DigiOutPart;
extern alias WelcomePart;
extern alias DataPadPart;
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
		private readonly WelcomeHost mWelcome;
		private readonly WCtrCallback* mWelcomeCallback;
		private readonly string mStart;
		private readonly FlowLayoutPanel mButtons = new FlowLayoutPanel();

		public HostForm(string start)
		{
			mStart = start;
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			mDigiOut = new DigiOutHost(Path.Combine(dir, "digiout.txt"));
			mDigiOutCallback = (ConfigurationCallback*)Marshal.AllocHGlobal(sizeof(ConfigurationCallback));
			mDigiOutCallback->Host = GCHandle.ToIntPtr(GCHandle.Alloc(mDigiOut)).ToInt32();
			mWelcome = new WelcomeHost(dir);
			int welcome = GCHandle.ToIntPtr(GCHandle.Alloc(mWelcome)).ToInt32();
			mWelcomeCallback = (WCtrCallback*)Marshal.AllocHGlobal(sizeof(WCtrCallback));
			mWelcomeCallback->Host = welcome;
			mWelcomeCallback->mBaseCallbacks = (IWCtrPaneCallbackBase*)Marshal.AllocHGlobal(sizeof(IWCtrPaneCallbackBase));
			mWelcomeCallback->mBaseCallbacks->Host = welcome;
			mWelcomeCallback->mMRUCallbacks = (MostRecentlyUsed.IMRUCallbacks*)Marshal.AllocHGlobal(sizeof(MostRecentlyUsed.IMRUCallbacks));
			mWelcomeCallback->mMRUCallbacks->Host = welcome;
			mWelcomeCallback->mGalleryCallbacks = (Gallery.IGalleryCallbacks*)Marshal.AllocHGlobal(sizeof(Gallery.IGalleryCallbacks));
			mWelcomeCallback->mGalleryCallbacks->Host = welcome;

			Text = "Host stand-in";
			ClientSize = new Size(900, 600);
			mButtons.Dock = DockStyle.Top;
			mButtons.Height = 40;
			Controls.Add(mButtons);
			AddStart("Welcome window", "welcome", OpenWelcome);
			AddStart("Digital output select", "select", OpenSelect);
			AddStart("Digital output setup", "setup", OpenSetup);
			AddStart("DataPad", "datapad", OpenDataPad);
			AddStart("TableView", "tableview", OpenTableView);
			Load += delegate { if (mStart != null) BeginInvoke(new MethodInvoker(delegate { Run(mStart); })); };
			LocationChanged += RepositionWelcome;
			SizeChanged += RepositionWelcome;
		}

		// As the native application does when its window moves or changes size, the shown welcome
		// window is placed again over this window's bounds.
		private void RepositionWelcome(object sender, EventArgs e)
		{
			if (!WelcomePart::Module1.IsMainFormVisible(mWelcome.mMainForm))
				return;
			PosRect pos = new PosRect { Left = Left, Top = Top, Width = Width, Height = Height };
			WelcomePart::Module1.RepositionMainForm(mWelcome.mMainForm, &pos);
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

		// The welcome window is made once, centred on this window, with both panes; later it is
		// shown again, centred on where this window is now.
		private void OpenWelcome()
		{
			if (mWelcome.mMainForm != null)
			{
				WelcomePart::Module1.ShowMainForm(mWelcome.mMainForm, true);
				RepositionWelcome(this, EventArgs.Empty);
				return;
			}
			PosRect pos = new PosRect { Left = Left, Top = Top, Width = Width, Height = Height };
			mWelcome.mMainForm = WelcomePart::Module1.CreateMainForm(Handle.ToInt32(), mWelcomeCallback, &pos, 0, 0);
			mWelcome.mMRUPane = WelcomePart::Module1.CreateMRUPane();
			WelcomePart::Module1.LoadMRUPane(mWelcome.mMainForm, mWelcome.mMRUPane);
			WelcomePart::Module1.RefreshRecentFilesPane(mWelcome.mMRUPane);
			mWelcome.mGalleryPane = WelcomePart::Module1.CreateGalleryPane();
			WelcomePart::Module1.LoadGalleryPane(mWelcome.mMainForm, mWelcome.mGalleryPane);
		}

		private void OpenSelect()
		{
			if (mDigiOut.mSelect == null)
			{
				fixed (PosRect* pos = &mDigiOut.mSelectPos)
				{
					mDigiOut.mSelect = DigiOutPart::Module1.CreateSelect(Handle.ToInt32(), mDigiOutCallback, pos, 0, 0);
				}
			}
			DigiOutPart::Module1.ShowSelect(mDigiOut.mSelect);
		}

		private void OpenSetup()
		{
			bool ok = DigiOutPart::Module1.RunSetup(Handle.ToInt32(), mDigiOutCallback);
			Console.WriteLine("setup closed with " + (ok ? "OK" : "Cancel"));
		}

		// A view in a window of its own that it fills, over its own engine stand-in: start makes the
		// view, finished at the window's size, and gives back what the window's close does. WPF does
		// not run under mono, and there the start says so and the host goes on.
		private void OpenView(string name, Func<Form, Engine.SpreadsheetEngine, MethodInvoker> start)
		{
			Form window = new Form { Text = name, ClientSize = new Size(800, 500) };
			try
			{
				MethodInvoker close = start(window, new Engine.SpreadsheetEngine());
				window.FormClosed += delegate { close(); };
				window.Show(this);
			}
			catch (FileNotFoundException e)
			{
				window.Dispose();
				Console.WriteLine("the " + name + " needs WPF, which does not run here (" + e.FileName + ")");
			}
		}

		private void OpenDataPad()
		{
			OpenView("DataPad", delegate(Form window, Engine.SpreadsheetEngine engine)
			{
				DataPadControlHolder* view = DataPadPart::Module1.CreateDataPad(window.Handle.ToInt32(),
					(IDataPadControlCallback*)Callback(new DataPadHost(engine)),
					(SpreadsheetInterface.ISpreadsheetEngine*)Callback(engine));
				DataPadPart::Module1.DataPadFinishedCreating(view, window.ClientSize.Width, window.ClientSize.Height);
				return delegate
				{
					DataPadPart::Module1.DataPadClose(view);
					DataPadPart::Module1.FreeDataPadHolder(view);
				};
			});
		}

		private void OpenTableView()
		{
			OpenView("TableView", delegate(Form window, Engine.SpreadsheetEngine engine)
			{
				TableViewControlHolder* view = DataPadPart::Module1.CreateTableView(window.Handle.ToInt32(),
					(IWPFTableViewCallback*)Callback(new DataPadHost(engine)),
					(SpreadsheetInterface.ISpreadsheetEngine*)Callback(engine));
				DataPadPart::Module1.TableViewFinishedCreating(view, window.ClientSize.Width, window.ClientSize.Height);
				return delegate
				{
					DataPadPart::Module1.TableViewClose(view);
					DataPadPart::Module1.FreeTableViewHolder(view);
				};
			});
		}

		// A native callback block holding a GCHandle to the host object.
		private static IntPtr Callback(object host)
		{
			IntPtr block = Marshal.AllocHGlobal(IntPtr.Size);
			Marshal.WriteInt32(block, GCHandle.ToIntPtr(GCHandle.Alloc(host)).ToInt32());
			return block;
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
