using System.Windows.Forms;

namespace WCtrDotNetControls
{
    /// <summary>
    /// Simple info-holder class.
    /// </summary>
    class ListBoxItemInfo
    {
        /// <summary>
        /// -1 marks an entry with no id, as set by the parameterless constructor.
        /// </summary>
        public int mId;
        public int mFolderId;  // Used for bookmark and project items.
        public bool mIsFolder;  // True for menu folders and projects.
        public bool mIsBold;  // True for menu folders.

        public ListBoxItemInfo(int id, int folderNodeId, bool isFolder, bool isBold)
        {
            mId = id;
            mFolderId = folderNodeId;
            mIsFolder = isFolder;
            mIsBold = isBold;
        }

        /// <summary>
        /// Default record: ids are -1, meaning none, and both flags are false.
        /// </summary>
        public ListBoxItemInfo()
        {
            mId = -1;
            mFolderId = -1;
            mIsFolder = false;
            mIsBold = false;
        }
    }
}
