using System;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// Window style bits the main form adds to its create parameters.
/// </summary>
internal enum WindowStyles : uint
{
	WS_POPUP = 0x80000000,
	WS_CAPTION = 0x00C00000,
	WS_SYSMENU = 0x00080000,
	WS_EX_DLGMODALFRAME = 0x00000001
}

public enum WCtrIconSize
{
	SMALL_ICON,
	LARGE_ICON
}

public enum WCtrFolderIconType
{
	ICON_FOLDER_CLOSED,
	ICON_FOLDER_EXPANDED
}

/// <summary>
/// Native holders: each slot is a GCHandle stored as int. The main form's holds the form and the
/// owner window; a pane's holds the pane.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct MainFormHolder
{
	public int Form;
	public int Owner;
}

[StructLayout(LayoutKind.Sequential)]
internal struct MRUPaneHolder
{
	public int Pane;
}

[StructLayout(LayoutKind.Sequential)]
internal struct GalleryPaneHolder
{
	public int Pane;
}

/// <summary>
/// What the host application does for the welcome window.
/// </summary>
public interface IWCtrHost
{
	Icon ResolveShellFolderIcon(WCtrFolderIconType type, WCtrIconSize size);
	IconPath ResolveSpecificFolderViewIcon(string path, WCtrFolderIconType type, WCtrIconSize size);
	Icon ExtractSpecificFolderViewIcon(string path, WCtrFolderIconType type, WCtrIconSize size);
	bool GetAlwaysShow();
	void SetAlwaysShow(bool alwaysShow);
	string GetVersionText();
	void ShowHelp();
	void ShowFeatureManager();
	void ShowSupport();
	void ShowLearningCenter();
	void ShowEventCenter();
	void ShowForum();
	void ShowNewFeatures();
	void MainFormClosed();
}

/// <summary>
/// Native callback block of the welcome window: Host is a GCHandle, stored as int, to the host's
/// IWCtrHost; the pane callback blocks hang off it.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public unsafe struct WCtrCallback
{
	public int Host;
	public IWCtrPaneCallbackBase* mBaseCallbacks;
	public MostRecentlyUsed.IMRUCallbacks* mMRUCallbacks;
	public Gallery.IGalleryCallbacks* mGalleryCallbacks;

	private IWCtrHost Target
	{
		get { return (IWCtrHost)GCHandle.FromIntPtr(new IntPtr(Host)).Target; }
	}

	public Icon ResolveShellFolderIcon(WCtrFolderIconType type, WCtrIconSize size) { return Target.ResolveShellFolderIcon(type, size); }
	public IconPath ResolveSpecificFolderViewIcon(string path, WCtrFolderIconType type, WCtrIconSize size) { return Target.ResolveSpecificFolderViewIcon(path, type, size); }
	public Icon ExtractSpecificFolderViewIcon(string path, WCtrFolderIconType type, WCtrIconSize size) { return Target.ExtractSpecificFolderViewIcon(path, type, size); }
	public bool GetAlwaysShow() { return Target.GetAlwaysShow(); }
	public void SetAlwaysShow(bool alwaysShow) { Target.SetAlwaysShow(alwaysShow); }
	public string GetVersionText() { return Target.GetVersionText(); }
	public void ShowHelp() { Target.ShowHelp(); }
	public void ShowFeatureManager() { Target.ShowFeatureManager(); }
	public void ShowSupport() { Target.ShowSupport(); }
	public void ShowLearningCenter() { Target.ShowLearningCenter(); }
	public void ShowEventCenter() { Target.ShowEventCenter(); }
	public void ShowForum() { Target.ShowForum(); }
	public void ShowNewFeatures() { Target.ShowNewFeatures(); }
	public void MainFormClosed() { Target.MainFormClosed(); }
}

/// <summary>
/// What the host does for every pane.
/// </summary>
public interface IWCtrPaneHost
{
	void ShowFolder(string path);
}

/// <summary>
/// Native callback block shared by the panes; Host is a GCHandle to the host's IWCtrPaneHost.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IWCtrPaneCallbackBase
{
	public int Host;

	private IWCtrPaneHost Target
	{
		get { return (IWCtrPaneHost)GCHandle.FromIntPtr(new IntPtr(Host)).Target; }
	}

	public void ShowFolder(string path) { Target.ShowFolder(path); }
}

/// <summary>
/// The process-wide store of the welcome window's callbacks, filled when the main form is made so
/// that every pane made after it finds them.
/// </summary>
internal static unsafe class Interop
{
	private static WCtrCallback* sCallbacks;

	public static void SetWelcomeCenterCallbacks(WCtrCallback* callbacks)
	{
		sCallbacks = callbacks;
	}

	public static void GetWelcomeCenterCallbacks(out WCtrCallback* callbacks)
	{
		callbacks = sCallbacks;
	}
}

namespace WCtrDotNetControls
{
	public enum tagItemTypes
	{
		itInstall,
		kItemTypeSmall,
		kItemTypeLarge
	}
}

namespace MostRecentlyUsed
{
	/// <summary>
	/// What the host does for the recent-files pane: the list of recent files, by index.
	/// </summary>
	public interface IMRUHost
	{
		int GetCount();
		string GetPath(int index);
		string[] GetPlaybackExtensions();
		void OpenFile(int index, bool clone);
		void OpenPlaybackFile(int index);
		void NewDocument();
		void RemoveItem(int index);
		void RemoveAll();
	}

	/// <summary>
	/// Native callback block of the recent-files pane; Host is a GCHandle to the host's IMRUHost.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct IMRUCallbacks
	{
		public int Host;

		private IMRUHost Target
		{
			get { return (IMRUHost)GCHandle.FromIntPtr(new IntPtr(Host)).Target; }
		}

		public int GetCount() { return Target.GetCount(); }
		public string GetPath(int index) { return Target.GetPath(index); }
		public string[] GetPlaybackExtensions() { return Target.GetPlaybackExtensions(); }
		public void OpenFile(int index, bool clone) { Target.OpenFile(index, clone); }
		public void OpenPlaybackFile(int index) { Target.OpenPlaybackFile(index); }
		public void NewDocument() { Target.NewDocument(); }
		public void RemoveItem(int index) { Target.RemoveItem(index); }
		public void RemoveAll() { Target.RemoveAll(); }
	}
}

namespace Gallery
{
	/// <summary>
	/// What the host does for the gallery pane: its tabs, each tab's folder tree (as XML), and the
	/// items of a folder (as XML: item elements with name, path, description and, for a folder,
	/// folderId), by folder id.
	/// </summary>
	public interface IGalleryHost
	{
		int GetTabCount();
		int GetTabId(int index);
		string GetTabName(int index);
		bool IsSystemTab(int index);
		string GetTabToolTip(int index);
		string GetTabRootPath(int tabId);
		string GetFolderTreeXml(int tabId);
		string GetFolderPath(int folderId);
		string GetFolderDescription(int folderId);
		string GetFolderBanner(int folderId);
		string GetFolderItemsXml(int folderId);
		void OpenItem(string path, bool clone);
		void OpenPlaybackItem(string path);
		void ManageGallery(int tabId);
	}

	/// <summary>
	/// Native callback block of the gallery pane; Host is a GCHandle to the host's IGalleryHost.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct IGalleryCallbacks
	{
		public int Host;

		private IGalleryHost Target
		{
			get { return (IGalleryHost)GCHandle.FromIntPtr(new IntPtr(Host)).Target; }
		}

		public int GetTabCount() { return Target.GetTabCount(); }
		public int GetTabId(int index) { return Target.GetTabId(index); }
		public string GetTabName(int index) { return Target.GetTabName(index); }
		public bool IsSystemTab(int index) { return Target.IsSystemTab(index); }
		public string GetTabToolTip(int index) { return Target.GetTabToolTip(index); }
		public string GetTabRootPath(int tabId) { return Target.GetTabRootPath(tabId); }
		public string GetFolderTreeXml(int tabId) { return Target.GetFolderTreeXml(tabId); }
		public string GetFolderPath(int folderId) { return Target.GetFolderPath(folderId); }
		public string GetFolderDescription(int folderId) { return Target.GetFolderDescription(folderId); }
		public string GetFolderBanner(int folderId) { return Target.GetFolderBanner(folderId); }
		public string GetFolderItemsXml(int folderId) { return Target.GetFolderItemsXml(folderId); }
		public void OpenItem(string path, bool clone) { Target.OpenItem(path, clone); }
		public void OpenPlaybackItem(string path) { Target.OpenPlaybackItem(path); }
		public void ManageGallery(int tabId) { Target.ManageGallery(tabId); }
	}
}
