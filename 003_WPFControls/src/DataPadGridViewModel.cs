using System.Collections.ObjectModel;
using WPFControlInterop;

namespace WPFControls
{
    /// <summary>
    /// The grid view model of one DataPad worksheet. The DataPad sheet keeps one fixed row (the
    /// column titles) and selects whole columns from its headers; other sheets have no fixed rows
    /// and clickable headers.
    /// </summary>
    public class DataPadGridViewModel : RALDARENGridViewModelBase
    {
        private DataPadControlInterop mHost;
        private DataPadViewModel mParent;
        private int mSheet;
        private ObservableCollection<IADIMenuItemViewModel> mCellsPanelContextMenuItems = new ObservableCollection<IADIMenuItemViewModel>();

        public DataPadGridViewModel(DataPadControlInterop host, DataPadViewModel parent, IADIGridDataSource data, int sheet)
            : base(parent, data)
        {
            mHost = host;
            mParent = parent;
            mSheet = sheet;
        }

        private bool IsDataPadSheet
        {
            get { return mSheet == WPFControlsIConstants.kDPDataPadSheetIdx; }
        }

        public override int FixedRowCount
        {
            get { return IsDataPadSheet ? 1 : 0; }
        }

        public override int FixedColumnCount
        {
            get { return 0; }
        }

        public override IADIGridControlInterop Interop
        {
            get { return mHost; }
        }

        /// <summary>
        /// Row mode is the DataPad's: on its sheet, when not in cell mode.
        /// </summary>
        public override bool RowSelect
        {
            get { return mParent.RowSelect; }
        }

        /// <summary>
        /// Text starting with = is a formula, valid when the data source says so on this sheet;
        /// other text is a value.
        /// </summary>
        public override bool IsEditTextValid
        {
            get
            {
                string text = EditCellText;
                return text == null || !text.StartsWith("=") || DataSource.IsValidFormula(mSheet, text);
            }
        }

        public bool ClickableColumnHeaders
        {
            get { return !IsDataPadSheet; }
        }

        public bool ClickableHeaders
        {
            get { return !IsDataPadSheet; }
        }

        /// <summary>
        /// On the DataPad sheet a column is selected through its title row.
        /// </summary>
        public override int ColumnSelectRowIndex
        {
            get { return IsDataPadSheet ? 0 : -1; }
        }

        public override bool CanHighlightSelectedColumns
        {
            get { return IsDataPadSheet; }
        }

        /// <summary>
        /// The cells' menu: the clipboard commands, clear, and cell formats, from the DataPad.
        /// </summary>
        public override ObservableCollection<IADIMenuItemViewModel> CellsPanelContextMenuItems
        {
            get
            {
                if (mCellsPanelContextMenuItems.Count == 0)
                {
                    mCellsPanelContextMenuItems.Add(new MenuItemViewModel(mParent.MenuItemCut, mParent.CutCommand));
                    mCellsPanelContextMenuItems.Add(new MenuItemViewModel(mParent.MenuItemCopy, mParent.CopyCommand));
                    mCellsPanelContextMenuItems.Add(new MenuItemViewModel(mParent.MenuItemPaste, mParent.PasteCommand));
                    mCellsPanelContextMenuItems.Add(new MenuItemViewModel(mParent.MenuItemClearContents, mParent.ClearContentsCommand));
                    mCellsPanelContextMenuItems.Add(new MenuItemViewModel());
                    mCellsPanelContextMenuItems.Add(new MenuItemViewModel(mParent.MenuItemFormatCells, mParent.ShowFormatCellsDlgCommand));
                }
                return mCellsPanelContextMenuItems;
            }
            set { mCellsPanelContextMenuItems = value; }
        }
    }
}
