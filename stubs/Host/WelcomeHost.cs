// Stands in for the native application: the welcome-window side that the EvvaLio window and its
// panes call back into. The always-show setting lives in settings.txt, the recent-files list in
// recent.txt (one path a line, relative to the program), and the gallery is the folder tree under
// gallery/ (each top folder a tab, each folder's description in its description.txt).
extern alias WelcomePart;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security;
using System.Text;
using Gallery;
using MostRecentlyUsed;

namespace Host
{
	internal unsafe class WelcomeHost : IWCtrHost, IWCtrPaneHost, IMRUHost, IGalleryHost
	{
		private readonly string mDir;
		private readonly List<string> mRecent = new List<string>();
		private readonly List<string> mFolders = new List<string>();
		private readonly string[] mTabs;
		private bool mAlwaysShow;

		public MainFormHolder* mMainForm;
		public MRUPaneHolder* mMRUPane;
		public GalleryPaneHolder* mGalleryPane;

		public WelcomeHost(string dir)
		{
			mDir = dir;
			mAlwaysShow = File.ReadAllText(Path.Combine(dir, "settings.txt")).Contains("AlwaysShow=True");
			foreach (string line in File.ReadAllLines(Path.Combine(dir, "recent.txt")))
			{
				if (line.Trim().Length > 0)
					mRecent.Add(Path.GetFullPath(Path.Combine(dir, line.Trim())));
			}
			mTabs = Directory.GetDirectories(Path.Combine(dir, "gallery"));
			Array.Sort(mTabs);
			foreach (string tab in mTabs)
				mFolders.Add(tab);
		}

		private void SaveRecent()
		{
			File.WriteAllLines(Path.Combine(mDir, "recent.txt"), mRecent);
		}

		// IWCtrHost
		public Icon ResolveShellFolderIcon(WCtrFolderIconType type, WCtrIconSize size)
		{
			int side = size == WCtrIconSize.SMALL_ICON ? 16 : 32;
			return new Icon(SystemIcons.Application, side, side);
		}
		public IconPath ResolveSpecificFolderViewIcon(string path, WCtrFolderIconType type, WCtrIconSize size)
		{
			return new IconPath { mIdx = (int)type, mPath = path ?? "", mSize = size };
		}
		public Icon ExtractSpecificFolderViewIcon(string path, WCtrFolderIconType type, WCtrIconSize size) { return null; }
		public bool GetAlwaysShow() { return mAlwaysShow; }
		public void SetAlwaysShow(bool alwaysShow)
		{
			mAlwaysShow = alwaysShow;
			File.WriteAllText(Path.Combine(mDir, "settings.txt"), "AlwaysShow=" + alwaysShow + Environment.NewLine);
			Console.WriteLine("always show welcome window: " + alwaysShow);
		}
		public string GetVersionText() { return "Host stand-in, version 1.0"; }
		public void ShowHelp() { Console.WriteLine("show help: welcome window"); }
		public void ShowFeatureManager() { Console.WriteLine("show feature manager"); }
		public void ShowSupport() { Console.WriteLine("launch support"); }
		public void ShowLearningCenter() { Console.WriteLine("launch learning center"); }
		public void ShowEventCenter() { Console.WriteLine("launch event center"); }
		public void ShowForum() { Console.WriteLine("launch forum"); }
		public void ShowNewFeatures() { Console.WriteLine("launch new features"); }
		public void MainFormClosed() { Console.WriteLine("welcome window closed"); }

		// IWCtrPaneHost
		public void ShowFolder(string path) { Console.WriteLine("show folder " + path); }

		// IMRUHost
		public int GetCount() { return mRecent.Count; }
		public string GetPath(int index) { return mRecent[index]; }
		public string[] GetPlaybackExtensions() { return new string[] { ".capture" }; }

		// An opened file moves to the top of the list, as in the application.
		public void OpenFile(int index, bool clone)
		{
			string path = mRecent[index];
			Console.WriteLine((clone ? "clone " : "open ") + path);
			mRecent.RemoveAt(index);
			mRecent.Insert(0, path);
			SaveRecent();
			if (mMRUPane != null)
				WelcomePart::Module1.RefreshRecentFilesPane(mMRUPane);
		}
		public void OpenPlaybackFile(int index) { Console.WriteLine("open as playback source " + mRecent[index]); }
		public void NewDocument() { Console.WriteLine("new document"); }
		public void RemoveItem(int index)
		{
			Console.WriteLine("remove recent " + mRecent[index]);
			mRecent.RemoveAt(index);
			SaveRecent();
		}
		public void RemoveAll()
		{
			Console.WriteLine("remove all recent files");
			mRecent.Clear();
			SaveRecent();
		}

		// IGalleryHost: tab ids are the indexes of gallery/'s folders; folder ids index mFolders.
		public int GetTabCount() { return mTabs.Length; }
		public int GetTabId(int index) { return index; }
		public string GetTabName(int index) { return Path.GetFileName(mTabs[index]); }
		public bool IsSystemTab(int index) { return GetTabName(index) == "System"; }
		public string GetTabToolTip(int index) { return GetTabName(index) + " gallery"; }
		public string GetTabRootPath(int tabId) { return mTabs[tabId]; }
		public string GetFolderPath(int folderId) { return mFolders[folderId]; }

		private int FolderId(string path)
		{
			int id = mFolders.IndexOf(path);
			if (id < 0)
			{
				mFolders.Add(path);
				id = mFolders.Count - 1;
			}
			return id;
		}

		private void AppendFolders(StringBuilder xml, string dir, bool first)
		{
			string[] subs = Directory.GetDirectories(dir);
			Array.Sort(subs);
			foreach (string sub in subs)
			{
				xml.Append("<folder name=\"" + SecurityElement.Escape(Path.GetFileName(sub)) + "\" id=\"" + FolderId(sub)
					+ "\" fullPath=\"" + SecurityElement.Escape(sub) + "\"" + (first ? " initial=\"yes\" bold=\"yes\" showExpanded=\"yes\"" : "") + ">");
				AppendFolders(xml, sub, false);
				xml.Append("</folder>");
				first = false;
			}
		}

		public string GetFolderTreeXml(int tabId)
		{
			StringBuilder xml = new StringBuilder("<gallery>");
			AppendFolders(xml, mTabs[tabId], true);
			return xml.Append("</gallery>").ToString();
		}

		public string GetFolderDescription(int folderId)
		{
			string file = Path.Combine(mFolders[folderId], "description.txt");
			return File.Exists(file) ? File.ReadAllText(file).Trim() : "";
		}

		public string GetFolderBanner(int folderId) { return ""; }

		public string GetFolderItemsXml(int folderId)
		{
			StringBuilder xml = new StringBuilder("<items>");
			// A folder removed on disk while it is shown has no items.
			if (!Directory.Exists(mFolders[folderId]))
				return xml.Append("</items>").ToString();
			foreach (string sub in Directory.GetDirectories(mFolders[folderId]))
			{
				xml.Append("<item name=\"" + SecurityElement.Escape(Path.GetFileName(sub)) + "\" path=\"" + SecurityElement.Escape(sub)
					+ "\" description=\"Folder\" folderId=\"" + FolderId(sub) + "\"/>");
			}
			foreach (string file in Directory.GetFiles(mFolders[folderId]))
			{
				if (Path.GetFileName(file) == "description.txt")
					continue;
				xml.Append("<item name=\"" + SecurityElement.Escape(Path.GetFileNameWithoutExtension(file)) + "\" path=\"" + SecurityElement.Escape(file)
					+ "\" description=\"" + Path.GetExtension(file).TrimStart('.').ToUpper() + " file\"/>");
			}
			return xml.Append("</items>").ToString();
		}

		public void OpenItem(string path, bool clone) { Console.WriteLine((clone ? "clone " : "open ") + path); }
		public void OpenPlaybackItem(string path) { Console.WriteLine("open as playback source " + path); }
		public void ManageGallery(int tabId) { Console.WriteLine("manage gallery " + GetTabName(tabId)); }
	}
}
