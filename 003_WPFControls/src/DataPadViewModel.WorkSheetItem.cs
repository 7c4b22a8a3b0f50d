/*
 * Describes one worksheet tab as bound data. The image path, tab kind and tooltip are fixed at
 * construction, while the header and the context menu can be replaced later. HasHeader and
 * HasImageSource report which of the two strings is non-empty. The sheet list builds ordinary tabs
 * with a name and no image, and the insert tab with an image and no name.
 */
using WPFControlInterop;
using System.Windows.Controls;

namespace WPFControls
{
    public partial class DataPadViewModel
    {
        public class WorkSheetItem
        {
            ContextMenu mContextMenu;
            string mHeader;
            string mImageSource;
            WorksheetTabs mSheetType;
            string mToolTipStr;

            public WorkSheetItem(
                string header,
                string imageSource,
                WorksheetTabs sheetType,
                string tooltipStr)
            {
                mHeader = header;
                mImageSource = imageSource;
                mSheetType = sheetType;
                mToolTipStr = tooltipStr;
            }

            public string Header
            {
                get { return mHeader; }
                // Writable so that a sheet can be renamed in place without rebuilding the tab
                // list.
                set { mHeader = value; }
            }

            public string ImageSource
            {
                get { return mImageSource; }
            }

            public string ToolTip
            {
                get { return mToolTipStr; }
            }

            public bool HasHeader
            {
                // False for both null and "", so the insert tab, built with an empty header,
                // reports no header.
                get { return mHeader != null && mHeader.Length > 0; }
            }

            public bool HasImageSource
            {
                // Same test as HasHeader; ordinary sheet tabs are built with "" here and report no
                // image.
                get { return mImageSource != null && mImageSource.Length > 0; }
            }

            public WorksheetTabs SheetType
            {
                get { return mSheetType; }
            }

            public ContextMenu ContextMenu
            {
                get { return mContextMenu; }
                set { mContextMenu = value; }
            }
        }
    }
}
