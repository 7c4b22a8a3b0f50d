/*
 * Drives the welcome window's gallery pane as a user would and checks it against the folder and
 * item XML that TestWelcomeHost serves. The constructor opens a WelcomeWindow, resets a static
 * field, creates a pane holder and loads it into the window's holder. It then resolves the
 * holder's Pane value to the GalleryPane through its GCHandle and reaches the tree, item list and
 * tab control by reflection. Tests select nodes, raise private handlers and click menu items, then
 * compare the controls and the host's Calls.
 */
extern alias WelcomePart;
using System;
using System.Drawing;
using System.Windows.Forms;
using WelcomeCenterUI;
using Xunit;
using Welcome = WelcomePart::Module1;

namespace Tests
{
	/// <summary>
	/// xUnit runs the classes of one collection one after another, so the classes marked "UI" never
	/// drive forms at the same time.
	/// </summary>
	[Collection("UI")]
	public unsafe class GalleryTests : IDisposable
	{
		private readonly WelcomeWindow mWindow = new WelcomeWindow();
		private readonly GalleryPaneHolder* mPane;
		private readonly GalleryPane mGallery;
		private readonly TreeView mTree;
		private readonly ListBox mItems;
		private readonly TabControl mTabs;

		public GalleryTests()
		{
			// Open must come first, because it sets mWindow.mHolder, which LoadGalleryPane
			// receives.
			mWindow.Open(0, 0, 100, 100);
			// The banner cache lives as long as the process; each test starts as a new one.
			typeof(GalleryPane).GetField("mCachedImagePath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, "-");
			Welcome.LoadGalleryPane(mWindow.mHolder, mPane = Welcome.CreateGalleryPane());
			mGallery = (GalleryPane)System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(mPane->Pane)).Target;
			// These names must match the pane's private fields; for an unknown name GetField gives
			// null and Ui.Field throws.
			mTree = Ui.Field<TreeView>(mGallery, "mFolderTree");
			mItems = Ui.Field<ListBox>(mGallery, "mItemList");
			mTabs = Ui.Field<TabControl>(mGallery, "mTabControl");
		}

		public void Dispose()
		{
			Welcome.FreeGalleryPaneHolder(mPane);
			mWindow.Dispose();
		}

		/// <summary>
		/// Find with searchAllChildren matches node keys at any depth, and the tree keys folders by
		/// their id; [0] throws when no node matches.
		/// </summary>
		private TreeNode Node(string id)
		{
			return mTree.Nodes.Find(id, true)[0];
		}

		private string[] Items()
		{
			string[] titles = new string[mItems.Items.Count];
			mItems.Items.CopyTo(titles, 0);
			return titles;
		}

		private void Select(string title)
		{
			// A title that is not in the list gives IndexOf -1, which clears the selection.
			mItems.SelectedIndex = mItems.Items.IndexOf(title);
		}

		[Fact]
		public void TheTabsShowAndTheTreeFollowsTheXmlFlags()
		{
			Welcome.RefreshGalleryPane(mPane);
			Assert.Equal(new[] { "System", "User" }, new[] { mTabs.TabPages[0].Text, mTabs.TabPages[1].Text });
			// Only top-level nodes are counted: Lessons, Examples, Topics and Extras. Heart, ECG,
			// Lungs and Misc are nested.
			Assert.Equal(4, mTree.Nodes.Count);
			// initial='Yes' selects Lessons and bold='YES' makes it bold, so the case of a flag
			// value does not matter.
			Assert.Same(Node("1"), mTree.SelectedNode);
			Assert.True(Node("1").NodeFont.Bold);
			Assert.True(Node("2").NodeFont == null || !Node("2").NodeFont.Bold);
			Assert.True(Node("2").IsExpanded);
			Assert.True(Node("3").IsExpanded);
			Assert.False(Node("1").IsExpanded);
			// Both categories have no id, so both are keyed -1, and both are expanded.
			TreeNode[] categories = mTree.Nodes.Find("-1", true);
			Assert.Equal(new[] { "Topics", "Extras" }, new[] { categories[0].Text, categories[1].Text });
			Assert.True(categories[0].IsExpanded && categories[1].IsExpanded);
		}

		[Fact]
		public void SelectingAFolderShowsItsTextAndItsItemsByTitleAndACategoryLoadsNothing()
		{
			mTree.SelectedNode = Node("2");
			Assert.Equal("Examples", Ui.Field<Label>(mGallery, "mFolderMetaDataTitle").Text);
			Assert.Equal("About 2", Ui.Field<Label>(mGallery, "mFolderMetaDataText").Text);
			// The host lists beta, Heart, Alpha. The expected order sorts titles ignoring case; an
			// ordinal sort would give Alpha, Heart, beta.
			Assert.Equal(new[] { "Alpha", "beta", "Heart" }, Items());
			Assert.Equal(55, mItems.GetItemHeight(0));
			Assert.NotNull(Ui.Field<Panel>(mGallery, "mFolderMetaPnl").BackgroundImage);

			// A category, keyed -1, leaves the list as the previous folder left it.
			mTree.SelectedNode = mTree.Nodes.Find("-1", true)[0];
			Assert.Equal(new[] { "Alpha", "beta", "Heart" }, Items());
		}

		[Fact]
		public void ItemsOpenByDoubleClickEnterAndTheMenuAndAFolderItemSelectsItsFolder()
		{
			mTree.SelectedNode = Node("2");
			Select("beta");
			// Point (0,0) is the top row, Alpha, yet beta is expected, so the double-click acts on
			// the selected item rather than the one under the point.
			Ui.Raise(mGallery, "mItemList_MouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
			Ui.Raise(mGallery, "mItemList_KeyUp", new KeyEventArgs(Keys.Return));
			Select("Alpha");
			Ui.Field<ToolStripMenuItem>(mGallery, "mOpenFileToolStripMenuItem").PerformClick();
			Ui.Field<ToolStripMenuItem>(mGallery, "mCloneDocumentSettingsToolStripMenuItem").PerformClick();
			Ui.Field<ToolStripMenuItem>(mGallery, "mUseAsSourceForPlaybackFileToolStripMenuItem").PerformClick();
			Ui.Field<ToolStripMenuItem>(mGallery, "mShowContainingFolderInExplorerToolStripMenuItem").PerformClick();
			Assert.Equal(new[] { "open /g/E/beta.capture", "open /g/E/beta.capture", "open /g/E/Alpha.chm", "clone /g/E/Alpha.chm", "playback /g/E/Alpha.chm", "folder /g/E" }, mWindow.mHost.Calls);

			Select("Heart");
			// After sorting, Heart is row 2, and a point 5 pixels above the bottom of its
			// rectangle lies inside that row.
			Ui.Raise(mGallery, "mItemList_MouseDown", new MouseEventArgs(MouseButtons.Right, 1, 5, mItems.GetItemRectangle(2).Bottom - 5, 0));
			Assert.Equal("Open Folder", Ui.Field<ToolStripMenuItem>(mGallery, "mOpenFileToolStripMenuItem").Text);
			Assert.False(Ui.Field<ToolStripMenuItem>(mGallery, "mCloneDocumentSettingsToolStripMenuItem").Enabled);
			// Heart carries folderId 3, so opening it selects node 3 and loads only3.
			Ui.Raise(mGallery, "mItemList_MouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
			Assert.Same(Node("3"), mTree.SelectedNode);
			Assert.Equal(new[] { "only3" }, Items());
		}

		[Fact]
		public void APageAddedWithoutAFlagCountsAsSystemAndAnItemThatFailsToAddReachesTheCaller()
		{
			mTabs.TabPages.Add(new TabPage("Plain") { Name = "Plain" });
			Assert.True(((EvvaLio.WCtrTabControl)mTabs).IsSystemTab(2));
			Assert.True(((EvvaLio.WCtrTabControl)mTabs).IsSystemTab("Plain"));

			WCtrDotNetControls.ListBoxEx list = (WCtrDotNetControls.ListBoxEx)mItems;
			System.Collections.ArrayList range = new System.Collections.ArrayList { new WCtrDotNetControls.ListBoxItemEx(null, null, "", null) };
			Assert.ThrowsAny<ArgumentException>(() => list.AddRange(range));
		}

		[Fact]
		public void SwitchingTabsLoadsThatTabsTreeAtItsInitialFolderThenAtTheFolderLeft()
		{
			mTree.SelectedNode = Node("6");
			mTabs.SelectedIndex = 1;
			// Tab 1's tree holds only Mine, id 5, which is marked initial, so only5 loads.
			Assert.Equal(new[] { "Mine" }, new[] { mTree.Nodes[0].Text });
			Assert.Equal(new[] { "only5" }, Items());
			mTabs.SelectedIndex = 0;
			// Back on tab 0, the folder that was left is selected, not the initial one.
			Assert.Same(Node("6"), mTree.SelectedNode);
		}

		[Fact]
		public void TheTabMenuShowsTheFolderOrTheRootAndManageReachesTheHost()
		{
			mTree.SelectedNode = Node("3");
			Ui.Raise(mGallery, "mTabControl_MouseDown", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
			Assert.Equal("Show System Gallery Folder", Ui.Field<ToolStripMenuItem>(mGallery, "mExploreRootFolderToolStripMenuItem").Text);
			Ui.Field<ToolStripMenuItem>(mGallery, "mExploreToolStripMenuItem").PerformClick();
			Ui.Field<ToolStripMenuItem>(mGallery, "mExploreRootFolderToolStripMenuItem").PerformClick();
			Ui.Raise(mGallery, "mManageLink_LinkClicked", new LinkLabelLinkClickedEventArgs(null));
			// Explore uses GetFolderPath(3), which gives /folder3 rather than the tree's fullPath
			// /g/E/H. The root entry uses GetTabRootPath(0), which gives /g/System, and manage
			// passes tab id 0.
			Assert.Equal(new[] { "folder /folder3", "folder /g/System", "manage 0" }, mWindow.mHost.Calls);
		}

		[Fact]
		public void TheRefreshTimerPicksUpAFolderTheHostChangedAndKeepsTheSelectedItem()
		{
			Select("only1");
			mWindow.mHost.Extra = "<item name='added' path='/g/added.capture'/>";
			// Lessons is selected at load, so only1 was shown. Extra joins the items of every
			// folder except folder 2, and the tick reloads the list while keeping only1 selected.
			Ui.Raise(mGallery, "OnRefreshTimer_Tick", EventArgs.Empty);
			Assert.Equal(new[] { "added", "only1" }, Items());
			Assert.Equal("only1", mItems.SelectedItem);
		}
	}
}
