/*
 * Drives the recent-files pane against a temporary folder. The constructor writes three files into
 * a fresh folder and fills the host's Recent list with five paths, two of which do not exist:
 * Gone.capture and a file in a folder that is not there. It then opens the window, creates, loads
 * and refreshes the pane, and reaches its list view by reflection. Tests raise private handlers
 * and click buttons and menu entries, then compare the shown names and the host's Calls. Ui.Answer
 * arms a timer that clicks a message-box button, and it is called before the click that opens the
 * box.
 */
extern alias WelcomePart;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WelcomeCenterUI;
using Xunit;
using Welcome = WelcomePart::Module1;

namespace Tests
{
	[Collection("UI")]
	public unsafe class RecentFilesTests : IDisposable
	{
		private readonly WelcomeWindow mWindow = new WelcomeWindow();
		private readonly TestWelcomeHost mHost;
		/// <summary>
		/// A GUID name gives each test instance a folder of its own.
		/// </summary>
		private readonly string mDir = Path.Combine(Path.GetTempPath(), "mru" + Guid.NewGuid().ToString("N"));
		private readonly MRUPaneHolder* mPane;
		private readonly ListView mList;

		public RecentFilesTests()
		{
			mHost = mWindow.mHost;
			Directory.CreateDirectory(mDir);
			foreach (string name in new[] { "Trial 1.capture", "Notes.txt", "Trial 2.capture" })
				File.WriteAllText(Path.Combine(mDir, name), "");
			// The order matters, because OpenFile and RemoveItem receive indexes into this list;
			// Notes.txt, for example, is index 2.
			mHost.Recent.AddRange(new[] { Path.Combine(mDir, "Trial 1.capture"), Path.Combine(mDir, "Gone.capture"), Path.Combine(mDir, "Notes.txt"), Path.Combine(mDir, "Trial 2.capture"), "/no/such/folder/Old.capture" });

			mWindow.Open(0, 0, 100, 100);
			Welcome.LoadMRUPane(mWindow.mHolder, mPane = Welcome.CreateMRUPane());
			Welcome.RefreshRecentFilesPane(mPane);
			mList = Ui.Field<ListView>(Pane, "mMRUList");
		}

		private MRUPane Pane
		{
			// Resolved from the holder's GCHandle value on each access.
			get { return (MRUPane)System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(mPane->Pane)).Target; }
		}

		public void Dispose()
		{
			Welcome.FreeMRUPaneHolder(mPane);
			mWindow.Dispose();
			Directory.Delete(mDir, true);
		}

		private string[] Shown()
		{
			string[] names = new string[mList.Items.Count];
			for (int i = 0; i < names.Length; ++i) names[i] = mList.Items[i].Text;
			return names;
		}

		// Right-clicks the row and clicks the menu entry, as a user does.
		private void Menu(int row, string entry)
		{
			// The click lands two pixels inside the row's bounds so that it hits that row.
			Ui.Raise(Pane, "mMRUList_MouseDown", new MouseEventArgs(MouseButtons.Right, 1, mList.Items[row].Bounds.X + 2, mList.Items[row].Bounds.Y + 2, 0));
			Ui.Field<ToolStripMenuItem>(Pane, entry).PerformClick();
		}

		[Fact]
		public void TheListShowsTheRecentFilesAndTheSearchBoxFiltersThem()
		{
			Assert.Equal(new[] { "Trial 1.capture", "Gone.capture", "Notes.txt", "Trial 2.capture", "Old.capture" }, Shown());
			Ui.Field<TextBox>(Pane, "mEdtSearch").Text = "TRIAL";
			// The filter ignores case. The filtered row 1, Trial 2, keeps its index into the host
			// list, 3, in its Tag.
			Assert.Equal(new[] { "Trial 1.capture", "Trial 2.capture" }, Shown());
			Assert.Equal(3, mList.Items[1].Tag);
		}

		[Fact]
		public void DoubleClickOpenAndCloneFollowTheSelection()
		{
			// Raising the handler opens row 3, Trial 2, but selects nothing, so after the tick
			// Open is disabled.
			Rectangle bounds = mList.Items[3].Bounds;
			Ui.Raise(Pane, "mMRUList_MouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, bounds.X + 2, bounds.Y + 2, 0));
			Ui.Raise(Pane, "mCloneEnablerTimer_Tick", EventArgs.Empty);
			Assert.False(Ui.Field<Button>(Pane, "mBtnOpen").Enabled);

			mList.Items[0].Selected = true;
			// The tick is raised directly instead of waiting for the timer.
			Ui.Raise(Pane, "mCloneEnablerTimer_Tick", EventArgs.Empty);
			Assert.True(Ui.Field<Button>(Pane, "mBtnClone").Enabled);
			Ui.Field<Button>(Pane, "mBtnClone").PerformClick();
			mList.Items[2].Selected = true;
			Ui.Field<Button>(Pane, "mBtnOpen").PerformClick();
			Ui.Field<Button>(Pane, "mBtnNew").PerformClick();
			Assert.Equal(new[] { "open Trial 2.capture", "clone Trial 1.capture", "open Notes.txt", "new" }, mHost.Calls);
		}

		[Fact]
		public void ADisabledButtonWithoutAnImageStillShowsItsCaption()
		{
			Button clone = Ui.Field<Button>(Pane, "mBtnClone");
			clone.Image = null;
			Ui.Raise(Pane, "mCloneEnablerTimer_Tick", EventArgs.Empty);
			Assert.False(clone.Enabled);
			using (Bitmap bitmap = new Bitmap(clone.Width, clone.Height))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.White);
				graphics.SetClip(clone.ClientRectangle);
				// Control.OnPaint is invoked by reflection, which still runs the button's
				// override. Any pixel left non-white shows that the caption was drawn.
				typeof(Control).GetMethod("OnPaint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(clone, new object[] { new PaintEventArgs(graphics, clone.ClientRectangle) });
				bool drawn = false;
				for (int x = 0; x < bitmap.Width; ++x)
					for (int y = 0; y < bitmap.Height; ++y)
						drawn |= bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb();
				Assert.True(drawn);
			}
		}

		[Fact]
		public void TheItemMenuOpensClonesPlaysBackRemovesAndShowsTheFolder()
		{
			Menu(0, "mOpenToolStripMenuItem");
			Menu(0, "mCloneToolStripMenuItem");
			Menu(0, "mOpenAsPlaybackFileSourceToolStripMenuItem");
			Menu(0, "mOpenFolderToolStripMenuItem");
			Menu(2, "mOpenAsPlaybackFileSourceToolStripMenuItem");
			// Notes.txt lacks the .capture playback extension, so the entry is disabled and
			// clicking it adds nothing to Calls.
			Assert.False(Ui.Field<ToolStripMenuItem>(Pane, "mOpenAsPlaybackFileSourceToolStripMenuItem").Enabled);
			Menu(2, "mRemoveItemToolStripMenuItem");
			Assert.Equal(new[] { "open Trial 1.capture", "clone Trial 1.capture", "playback Trial 1.capture", "folder " + mDir, "remove Notes.txt" }, mHost.Calls);
			Assert.Equal(new[] { "Trial 1.capture", "Gone.capture", "Trial 2.capture", "Old.capture" }, Shown());
		}

		[Fact]
		public void AMissingFileOrFolderIsReportedAndRemovedOnYes()
		{
			// Each Answer is armed before the click whose handler opens the box. No keeps
			// Gone.capture and Yes removes it; row 3 then holds Old.capture, whose folder does not
			// exist.
			Ui.Answer("No");
			Menu(1, "mOpenToolStripMenuItem");
			Assert.Equal(5, mList.Items.Count);
			Ui.Answer("Yes");
			Menu(1, "mOpenToolStripMenuItem");
			Ui.Answer("Yes");
			Menu(3, "mOpenFolderToolStripMenuItem");
			Assert.Equal(new[] { "remove Gone.capture", "remove Old.capture" }, mHost.Calls);
			Assert.Equal(new[] { "Trial 1.capture", "Notes.txt", "Trial 2.capture" }, Shown());
		}

		[Fact]
		public void RemoveBrokenLinksAndRemoveAllAskFirst()
		{
			Ui.Answer("Cancel");
			Ui.Field<ToolStripMenuItem>(Pane, "mCleanupToolStripMenuItem").PerformClick();
			// Cancel leaves the list as it was; OK then removes Gone and Old.
			Assert.Equal(5, mList.Items.Count);
			Ui.Answer("OK");
			Ui.Field<ToolStripMenuItem>(Pane, "mCleanupToolStripMenuItem").PerformClick();
			Assert.Equal(new[] { "Trial 1.capture", "Notes.txt", "Trial 2.capture" }, Shown());
			Ui.Answer("OK");
			Ui.Field<ToolStripMenuItem>(Pane, "mRemoveAllToolStripMenuItem").PerformClick();
			Assert.Empty(Shown());
		}

		[Fact]
		public void RefreshRecentFilesPaneReloadsTheHostsList()
		{
			mHost.Recent.RemoveAt(0);
			// The pane keeps showing the old list until it is refreshed.
			Assert.Equal(5, mList.Items.Count);
			Welcome.RefreshRecentFilesPane(mPane);
			Assert.Equal("Gone.capture", Shown()[0]);
		}
	}
}
