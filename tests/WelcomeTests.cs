/*
 * Supplies the test host and the window wrapper that the UI test classes use, and checks the main
 * welcome form. TestWelcomeHost implements the window, recent-files and gallery host interfaces.
 * Its actions append to Calls, and its queries answer from Recent, AlwaysShow, Extra and fixed
 * tab, folder and item XML. WelcomeWindow fills a native callback block whose entries lead to one
 * host, shows an owner form, and on Open creates the main form through Welcome and waits for its
 * status panel. WelcomeTests opens the form and checks its placement, its visibility, the
 * always-show box and that the buttons reach the host.
 */
extern alias WelcomePart;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Gallery;
using MostRecentlyUsed;
using WelcomeCenterUI;
using Xunit;
using Welcome = WelcomePart::Module1;

namespace Tests
{
	// The host's side of the welcome window and its panes, recording what reaches it.
	internal class TestWelcomeHost : IWCtrHost, IWCtrPaneHost, IMRUHost, IGalleryHost
	{
		public List<string> Calls = new List<string>();
		public bool AlwaysShow = true;
		public List<string> Recent = new List<string>();

		public Icon ResolveShellFolderIcon(WCtrFolderIconType type, WCtrIconSize size) { return null; }
		/// <summary>
		/// Echoes its inputs into an IconPath, using the icon type as the index.
		/// </summary>
		public IconPath ResolveSpecificFolderViewIcon(string path, WCtrFolderIconType type, WCtrIconSize size) { return new IconPath { mPath = path, mIdx = (int)type, mSize = size }; }
		public Icon ExtractSpecificFolderViewIcon(string path, WCtrFolderIconType type, WCtrIconSize size) { return null; }
		public bool GetAlwaysShow() { return AlwaysShow; }
		/// <summary>
		/// Stores the value and logs it.
		/// </summary>
		public void SetAlwaysShow(bool alwaysShow) { AlwaysShow = alwaysShow; Calls.Add("always " + alwaysShow); }
		public string GetVersionText() { return "v1"; }
		public void ShowHelp() { Calls.Add("help"); }
		public void ShowFeatureManager() { Calls.Add("feature manager"); }
		public void ShowSupport() { Calls.Add("support"); }
		public void ShowLearningCenter() { Calls.Add("learning center"); }
		public void ShowEventCenter() { Calls.Add("event center"); }
		public void ShowForum() { Calls.Add("forum"); }
		public void ShowNewFeatures() { Calls.Add("new features"); }
		public void MainFormClosed() { Calls.Add("closed"); }
		public void ShowFolder(string path) { Calls.Add("folder " + path); }

		public int GetCount() { return Recent.Count; }
		public string GetPath(int index) { return Recent[index]; }
		public string[] GetPlaybackExtensions() { return new[] { ".capture" }; }
		public void OpenFile(int index, bool clone) { Calls.Add((clone ? "clone " : "open ") + Path.GetFileName(Recent[index])); }
		public void OpenPlaybackFile(int index) { Calls.Add("playback " + Path.GetFileName(Recent[index])); }
		public void NewDocument() { Calls.Add("new"); }
		/// <summary>
		/// Logs before removing, so the logged name is that of the removed entry; later indexes
		/// then shift down by one.
		/// </summary>
		public void RemoveItem(int index) { Calls.Add("remove " + Path.GetFileName(Recent[index])); Recent.RemoveAt(index); }
		public void RemoveAll() { Calls.Add("remove all"); Recent.Clear(); }

		// Two tabs. Tab 0: Lessons (initial, bold), Examples > Heart > ECG (the first two shown
		// expanded), and two categories with no id, both shown expanded.
		public int GetTabCount() { return 2; }
		/// <summary>
		/// Tab ids equal indexes, so GetTabRootPath can pass a tab id to GetTabName; tab 0 gives
		/// /g/System.
		/// </summary>
		public int GetTabId(int index) { return index; }
		public string GetTabName(int index) { return index == 0 ? "System" : "User"; }
		public bool IsSystemTab(int index) { return index == 0; }
		public string GetTabToolTip(int index) { return ""; }
		public string GetTabRootPath(int tabId) { return "/g/" + GetTabName(tabId); }
		public string GetFolderTreeXml(int tabId)
		{
			// Flag values mix cases (Yes, YES, yes) and include bold='no'; tab 1 holds the single
			// initial folder Mine.
			return tabId == 0
				? "<g><f name='Lessons' id='1' fullPath='/g/L' initial='Yes' bold='YES'/>"
					+ "<f name='Examples' id='2' fullPath='/g/E' showExpanded='yes' bold='no'><f name='Heart' id='3' fullPath='/g/E/H' showExpanded='YES'><f name='ECG' id='4' fullPath='/g/E/H/ECG'/></f></f>"
					+ "<f name='Topics' showExpanded='yes'><f name='Lungs' id='6' fullPath='/g/T/L'/></f><f name='Extras' showExpanded='yes'><f name='Misc' id='7' fullPath='/g/X/M'/></f></g>"
				: "<g><f name='Mine' id='5' fullPath='/g/M' initial='yes'/></g>";
		}
		/// <summary>
		/// Appended to the items of every folder except folder 2, so a test can add an item between
		/// refreshes.
		/// </summary>
		public string Extra = "";
		/// <summary>
		/// This path differs from the tree's fullPath, so tests can see which of the two a pane
		/// uses.
		/// </summary>
		public string GetFolderPath(int folderId) { return "/folder" + folderId; }
		public string GetFolderDescription(int folderId) { return "About " + folderId; }
		public string GetFolderBanner(int folderId) { return ""; }
		public string GetFolderItemsXml(int folderId)
		{
			// Folder 2 lists its items out of title order, and Heart is itself a folder.
			return folderId == 2
				? "<items><item name='beta' path='/g/E/beta.capture' description='B'/><item name='Heart' path='/g/E/H' folderId='3'/><item name='Alpha' path='/g/E/Alpha.chm'/></items>"
				: "<items><item name='only" + folderId + "' path='/g/x" + folderId + ".capture'/>" + Extra + "</items>";
		}
		public void OpenItem(string path, bool clone) { Calls.Add((clone ? "clone " : "open ") + path); }
		public void OpenPlaybackItem(string path) { Calls.Add("playback " + path); }
		public void ManageGallery(int tabId) { Calls.Add("manage " + tabId); }
	}

	// The welcome window as the host makes it: the callback blocks, an owner window, the holder.
	internal unsafe class WelcomeWindow : IDisposable
	{
		public readonly TestWelcomeHost mHost = new TestWelcomeHost();
		public readonly WCtrCallback* mCallback;
		public readonly Form mOwner = new Form();
		public MainFormHolder* mHolder;

		public WelcomeWindow()
		{
			// The block holds the GCHandle value, and Host receives that value itself. Each
			// Ui.Callback call allocates another handle to the same host.
			int host = System.Runtime.InteropServices.Marshal.ReadInt32(Ui.Callback(mHost));
			mCallback = (WCtrCallback*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(WCtrCallback));
			mCallback->Host = host;
			mCallback->mBaseCallbacks = (IWCtrPaneCallbackBase*)Ui.Callback(mHost);
			mCallback->mMRUCallbacks = (IMRUCallbacks*)Ui.Callback(mHost);
			mCallback->mGalleryCallbacks = (IGalleryCallbacks*)Ui.Callback(mHost);
			mOwner.Show();
		}

		public void Dispose()
		{
			// mHolder stays null when Open was never called.
			if (mHolder != null)
				Welcome.FreeMainFormHolder(mHolder);
			mOwner.Dispose();
		}

		public WCtrMainForm Open(int left, int top, int width, int height)
		{
			PosRect pos = new PosRect { Left = left, Top = top, Width = width, Height = height };
			// The owner's window handle is passed as an int, along with the position.
			mHolder = Welcome.CreateMainForm(mOwner.Handle.ToInt32(), mCallback, &pos, 0, 0);
			WCtrMainForm form = (WCtrMainForm)System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(mHolder->Form)).Target;
			// The children show once the paint delay is over.
			Ui.WaitFor(() => Ui.Field<Control>(form, "mStatusPanel").Visible);
			return form;
		}
	}

	[Collection("UI")]
	public unsafe class WelcomeTests : IDisposable
	{
		private readonly WelcomeWindow mWindow = new WelcomeWindow();
		/// <summary>
		/// These are properties, so they read the window's current fields; mHolder is null until
		/// Open.
		/// </summary>
		private TestWelcomeHost mHost { get { return mWindow.mHost; } }
		private MainFormHolder* mHolder { get { return mWindow.mHolder; } }

		public void Dispose()
		{
			mWindow.Dispose();
		}

		private WCtrMainForm Open(int left, int top, int width, int height)
		{
			return mWindow.Open(left, top, width, height);
		}

		[Fact]
		public void CreateMainFormCentresOnTheHostAndPinsALargerFormToItsCorner()
		{
			WCtrMainForm form = Open(100, 50, 2000, 1600);
			// The form is centred on the host rectangle: 100 + 2000/2 = 1100 and 50 + 1600/2 =
			// 850, less half the form's size.
			Assert.Equal(new Point(100 + 1000 - form.Width / 2, 50 + 800 - form.Height / 2), form.Location);
			Assert.True(Welcome.IsMainFormVisible(mHolder));

			PosRect small = new PosRect { Left = 30, Top = 40, Width = 200, Height = 100 };
			Welcome.RepositionMainForm(mHolder, &small);
			// The 200 by 100 rectangle is smaller than the form, so the form sits at the
			// rectangle's top-left corner.
			Assert.Equal(new Point(30, 40), form.Location);
			Assert.Equal(form.Handle, new IntPtr(Welcome.GetFormHwnd(mHolder)));
		}

		[Fact]
		public void ShowMainFormHidesAndShowsAndEscOnlyHides()
		{
			WCtrMainForm form = Open(0, 0, 100, 100);
			Welcome.ShowMainForm(mHolder, false);
			Assert.False(Welcome.IsMainFormVisible(mHolder));
			Welcome.ShowMainForm(mHolder, true);
			Assert.True(Welcome.IsMainFormVisible(mHolder));

			Ui.Raise(form, "Form_KeyUp", new KeyEventArgs(Keys.Escape));
			// Escape hides the form without disposing it and reports closed to the host, and the
			// form can be shown again.
			Assert.False(form.Visible);
			Assert.False(form.IsDisposed);
			Assert.Contains("closed", mHost.Calls);
			Welcome.ShowMainForm(mHolder, true);
			Assert.True(form.Visible);
		}

		[Fact]
		public void AlwaysShowComesFromTheHostAndGoesBackToIt()
		{
			// Set before Open, so the form created there starts unchecked; loading the form sends
			// no SetAlwaysShow.
			mHost.AlwaysShow = false;
			WCtrMainForm form = Open(0, 0, 100, 100);
			CheckBox check = Ui.Field<CheckBox>(form, "mChkAlwaysShow");
			Assert.False(check.Checked);
			Assert.Empty(mHost.Calls);
			check.Checked = true;
			Assert.Equal(new[] { "always True" }, mHost.Calls);
			Assert.Equal("v1", Ui.Field<Label>(form, "mLblVersion").Text);
		}

		[Fact]
		public void HelpTheFeatureManagerLinkAndTheQuickAccessButtonsReachTheHost()
		{
			WCtrMainForm form = Open(0, 0, 100, 100);
			Ui.Field<Button>(form, "btnHelp").PerformClick();
			Ui.Raise(form, "mFtrMngrLink_LinkClicked", new LinkLabelLinkClickedEventArgs(null));
			foreach (string button in new[] { "mBtnSupport", "mBtnLrngCtr", "mBtnFeatureMng", "mBtnEventCenter", "mBtnForum", "mBtnNewFeatures" })
				Ui.Field<Button>(form, button).PerformClick();
			// The link and mBtnFeatureMng both reach ShowFeatureManager, so feature manager
			// appears twice.
			Assert.Equal(new[] { "help", "feature manager", "support", "learning center", "feature manager", "event center", "forum", "new features" }, mHost.Calls);
			Assert.Equal("Forum", Ui.Field<Button>(form, "mBtnForum").Text);
			// The template panel is left without a parent.
			Assert.Null(Ui.Field<Control>(form, "mTblPanelTemplate").Parent);
		}
	}
}
