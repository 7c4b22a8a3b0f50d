/*
 * Backs a multi-sheet grid control: worksheet tabs, one grid view model per sheet, context menus,
 * labels and commands. User actions are handed to the host object in mHost. Most state, such as
 * the current sheet, cell mode and error text, is read from mHost on each get. After a switch or a
 * mode change the class therefore raises PropertyChanged by name so that bindings re-read it. The
 * WorkSheet setter queues sheet switches, and DispatchHandlerSelectWorksheet runs them.
 * SetupWorkSheets rebuilds the tabs from host XML, using flags that keep its own assignments from
 * switching. DataPadInterop must be set before any label is read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using WPFControlInterop;
using WPFControls.Resources;
using WPFControls.StringResources;


namespace WPFControls
{
    public partial class DataPadViewModel : RALDARENViewModelBase, IADIGridHostViewModel
    {
        #region Fields

        /// <summary>
        /// Heights read by ColumnHeaderHeight: the taller one applies to sheet index 0 and whenever
        /// no host is set; the shorter one applies to every index above 0.
        /// </summary>
        private const double kSheet0HeaderHeight = 75;
        private const double kSheetXHeaderHeight = 22;

        /// <summary>
        /// Positions of the Insert rows and Delete rows items in the row header menu, recorded when
        /// RowHeaderContextMenuItems first builds it. Cut, Copy, Paste, Clear contents and the
        /// empty item come first, so they become 5 and 6. Both stay 0 until then, and
        /// OnSelectionChanged compares them with the item count, so an unbuilt menu is left alone.
        /// </summary>
        int kRowHeaderInsertRowsMenuItemIndex;
        int kRowHeaderDeleteRowsMenuItemIndex;

        /// <summary>
        /// Last value passed to the WorkSheet setter. It starts at -1, so the first assignment,
        /// even of 0, is not treated as a repeat. It is updated before the range and notify checks,
        /// so a value that was ignored is still remembered.
        /// </summary>
        int mPreviousSheet = -1;
        /// <summary>
        /// True only while SetupWorkSheets is rebuilding mSheets; the WorkSheet setter returns at
        /// once while it is set, so assignments made during the rebuild cannot start a sheet
        /// switch.
        /// </summary>
        bool mInSetupWorkSheets;
        /// <summary>
        /// Starts false, so the WorkSheet setter queues no selection until SetupWorkSheets has
        /// passed through its else branch, the only place that sets it true.
        /// </summary>
        bool mCanNotifySheetChanged;
        /// <summary>
        /// Backing value of FinishedCreating; false only while DispatchHandlerSelectWorksheet is
        /// switching sheets.
        /// </summary>
        bool mFinishedCreating;

        /// <summary>
        /// Tab items in tab order: one per sheet from the host's XML, followed by a single insert
        /// tab, so the last real sheet sits at Count - 2.
        /// </summary>
        ObservableCollection<WorkSheetItem> mSheets = new ObservableCollection<WorkSheetItem>();
        /// <summary>
        /// Function menu cache; PopulateFunctionComboBox fills it once and later reads return the
        /// same list.
        /// </summary>
        List<IADIMenuItemViewModel> mFormulaItems = new List<IADIMenuItemViewModel>();

        private RelayCommand mClearErrorInfoCommand;
        private RelayCommand mInsertFunctionCommand;
        private RelayCommand mSheetInsertCommand;
        private RelayCommand mSheetDeleteCommand;
        private RelayCommand mSheetRenameCommand;
        private RelayCommand mSheetMoveCommand;
        private RelayCommand mClearContentsCommand;
        private RelayCommand mShowMiniwindowCommand;
        private RelayCommand mShowColSetupDlgCommand;
        private RelayCommand mRenameColumnDlgCommand;
        private RelayCommand mCutCommand;
        private RelayCommand mCopyCommand;
        private RelayCommand mPasteCommand;
        private RelayCommand mInsertRowCommand;
        private RelayCommand mDeleteCommand;
        private RelayCommand mDeleteOrClearCommand;
        private RelayCommand mShowFormatCellsDlgCommand;
        private RelayCommand mReselectDataBtnCommand;
        private RelayCommand mReselectDataMenuCommand;
        private RelayCommand mCellFormatGeneralCommand;
        private RelayCommand mCellFormatNumberCommand;
        private RelayCommand mCellFormatShortDateCommand;
        private RelayCommand mCellFormatLongDateCommand;
        private RelayCommand mCellFormatTimeCommand;
        private RelayCommand mCellFormatPercentageCommand;
        private RelayCommand mCellFormatFractionCommand;
        private RelayCommand mCellFormatScientificCommand;
        private RelayCommand mCellFormatTextCommand;
        private RelayCommand mReplaceRowCommand;
        private RelayCommand mRecalculateSelectionCommand;
        private RelayCommand mRecalculateAllCommand;
        private RelayCommand mAutoAddTitlesCommand;
        private RelayCommand mAddTitlesCommand;
        private RelayCommand mAddBlankRowCommand;
        private RelayCommand mShowHelpCommand;
        private RelayCommand mCommitEditCommand;
        private RelayCommand mCancelEditCommand;

        /// <summary>
        /// Each lazy command getter adds its new RelayCommand here, so DetachCommands can unhook
        /// every command created so far from the command manager.
        /// </summary>
        List<RelayCommand> mCommands = new List<RelayCommand>();

        /// <summary>
        /// Context menu caches built by their getters on first read while empty; OnSelectionChanged
        /// also retitles two items of the row header menu.
        /// </summary>
        ObservableCollection<IADIMenuItemViewModel> mColumnHeaderContextMenuItems = new ObservableCollection<IADIMenuItemViewModel>();
        ObservableCollection<IADIMenuItemViewModel> mRowHeaderContextMenuItems = new ObservableCollection<IADIMenuItemViewModel>();
        ObservableCollection<IADIMenuItemViewModel> mFixedCellsPanelContextMenuItems = new ObservableCollection<IADIMenuItemViewModel>();
        /// <summary>
        /// Toolbar and tab menu caches, built the same way but held as plain lists without change
        /// notification.
        /// </summary>
        List<IADIMenuItemViewModel> mDataPadToolbarAddBtnContextMenuItems = new List<IADIMenuItemViewModel>();
        List<IADIMenuItemViewModel> mDataPadToolbarUpdateBtnContextMenuItems = new List<IADIMenuItemViewModel>();
        List<IADIMenuItemViewModel> mDataPadToolbarCellFormatBtnContextMenuItems = new List<IADIMenuItemViewModel>();
        List<IADIMenuItemViewModel> mWorksheetTabContextMenuItems = new List<IADIMenuItemViewModel>();

        /// <summary>
        /// Set from outside; DoInsertFunctionCommand calls it, so it must be assigned before a
        /// function item is chosen.
        /// </summary>
        IADIGridHostView mView;
        /// <summary>
        /// Host interop object that receives every command and answers most state queries; null
        /// before DataPadInterop is set and again after OnViewClose.
        /// </summary>
        DataPadControlInterop mHost;
        /// <summary>
        /// Passed to each grid view model when it is constructed, and read directly by
        /// NumberOfRows, NumberOfColumns, GetCellValue and GetCellFormula.
        /// </summary>
        IADIGridDataSource mDataSource;

        CultureInfo mUserCulture;

        /// <summary>
        /// Created by the DataPadInterop setter. Until then every label, tooltip and message
        /// property dereferences null and throws.
        /// </summary>
        DataPadControlStringLoader mStringResources;

        /// <summary>
        /// One grid view model per sheet, indexed by sheet index. CurrentGrid appends grids on
        /// demand, and InsertSheet and DeleteSheet insert or remove one at a given position.
        /// </summary>
        List<DataPadGridViewModel> mSheetGrids = new List<DataPadGridViewModel>();

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// Captures the culture of the constructing thread; UserCulture can replace it later.
        /// </summary>
        public DataPadViewModel()
        {
            mUserCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// Does nothing; commands are unhooked only through DetachCommands.
        /// </summary>
        ~DataPadViewModel()
        {
        }

        /// <summary>
        /// Only commands whose getters have already been read are in mCommands, so commands never
        /// requested need no detaching.
        /// </summary>
        public void DetachCommands()
        {
            foreach (RelayCommand command in mCommands)
                command.DetachFromCommandManager();
        }

        #endregion // Constructor

        #region Public Properties

        /// <summary>
        /// Holds the culture captured at construction unless reassigned; nothing here reads it
        /// back.
        /// </summary>
        public CultureInfo UserCulture
        {
            get { return mUserCulture; }
            set { mUserCulture = value; }
        }

        public IADIGridHostView View
        {
            get { return mView; }
            set { mView = value; }
        }

        public DataPadControlInterop DataPadInterop
        {
            get { return mHost; }
            // Every assignment, including a repeat of the same host, builds a new string loader
            // around the new value.
            set
            {
                mHost = value;
                mStringResources = new DataPadControlStringLoader(mHost);
            }
        }

        /// <summary>
        /// Grids already created were given the earlier value at construction, so this should be
        /// assigned before the first grid exists.
        /// </summary>
        public IADIGridDataSource GridDataSource
        {
            get { return mDataSource; }
            set { mDataSource = value; }
        }

        #region CurrentGrid

        /// <summary>
        /// Grows mSheetGrids so that a grid exists for the host's current sheet index, then returns
        /// it. Example: with two grids and WorkSheet 4, it creates grids 2, 3 and 4 in turn,
        /// registers each as a dependent view model, and returns index 4. The list is never
        /// shortened here, and with no host WorkSheet is 0, so grid 0 is created.
        /// </summary>
        public IADIGridViewModel CurrentGrid
        {
            get 
            {
                if (WorkSheet >= mSheetGrids.Count)
                {
                    // i starts at Count, so Insert(i, …) appends, and the new grid's constructor
                    // index matches its list position.
                    for (int i = mSheetGrids.Count; i < WorkSheet + 1; i++)
                    {
                        DataPadGridViewModel newGrid = new DataPadGridViewModel
                            (mHost, this, mDataSource, i);
                        AddDependentViewModel(newGrid);
                        mSheetGrids.Insert(i, newGrid);
                    }
                }
                return mSheetGrids[WorkSheet]; 
            }
        }

        #endregion // CurrentGrid

        #region Selected Sheet

        /// <summary>
        /// Payload queued by the WorkSheet setter and passed directly by
        /// OnTabItemContextMenuOpening: the tab's position in mSheets and its kind. The
        /// parameterless constructor gives -1 and the first-spreadsheet kind until the caller fills
        /// both.
        /// </summary>
        public class WorksheetSelectDispatchObj
        {
            public WorksheetSelectDispatchObj()
            {
                this.WorksheetIndex = -1;
                this.TabType = WorksheetTabs.kFirstSpreadsheet;
            }
            public WorksheetSelectDispatchObj(int wkShtIdx, WorksheetTabs tabType)
            {
                this.WorksheetIndex = wkShtIdx;
                this.TabType = tabType;
            }
            public int WorksheetIndex { get; set; }
            public WorksheetTabs TabType { get; set; }
        }

        /// <summary>
        /// Carries out a tab selection. It commits any pending edit, tells the host about the
        /// click, rebuilds the tabs after an insert click, and raises every sheet-dependent
        /// notification. With no host it does nothing. It returns null because
        /// DispatcherOperationCallback requires an object result.
        /// </summary>
        private object DispatchHandlerSelectWorksheet(object f)
        {
            if (mHost == null)
                return null;

            // Runs before the host is told, while CurrentGrid still resolves to the sheet being
            // left, so the edit is committed on the sheet where it was made.
            if (CurrentGrid != null)
                CurrentGrid.CommitEdit();
            // Cleared for the duration of the switch and set again just before the notifications
            // below.
            FinishedCreating = false;
            WorksheetSelectDispatchObj d = (WorksheetSelectDispatchObj)f;
            // An insert tab is passed on even when its index equals the current sheet; any other
            // tab reaches the host only when it differs from the host's current index.
            if ((d.WorksheetIndex != WorkSheet) ||
                (d.TabType == WorksheetTabs.kSheetInsertTab))
                mHost.OnWorksheetTabClick(d.TabType, d.WorksheetIndex);

            // After an insert click the tabs are rebuilt from the host's XML and WorkSheet is
            // announced again, so the tab control reads the host's current index against the new
            // list.
            if (d.TabType == WorksheetTabs.kSheetInsertTab)
            {
                SetupWorkSheets();
                OnPropertyChanged("WorkSheet");
            }
            // Set before OnSelectedSheetChanged, so anything that reads FinishedCreating while
            // those notifications run sees the switch as complete.
            FinishedCreating = true;
            OnSelectedSheetChanged();
            return null;
        }

        /// <summary>
        /// Raises change notifications for each property whose value depends on the current sheet,
        /// then refreshes the selection, redraws the grid and regenerates its input bindings. A new
        /// property that reads IsDataPadSheetCurrent or CurrentGrid has to be named here, or its
        /// binding keeps the previous sheet's value.
        /// </summary>
        private void OnSelectedSheetChanged()
        {
            OnPropertyChanged("CellMode");
            OnPropertyChanged("IsRowModeAllowed");
            OnPropertyChanged("ColumnHeaderHeight");
            OnPropertyChanged("FixedRowCount");            
            OnPropertyChanged("IsDataPadSheetCurrent");
            OnPropertyChanged("ClickableColumnHeaders");
            OnPropertyChanged("ClickableHeaders");
            OnPropertyChanged("RowSelect");

            OnPropertyChanged("RowHeadersDragSelectTarget");
            OnPropertyChanged("CellsPanelDragSelectTarget");
            OnPropertyChanged("ColumnHeadersDragSelectTarget");
            OnPropertyChanged("FixedRowDragSelectTarget");

            OnPropertyChanged("IsSelectionActive");

            OnPropertyChanged("CellsPanelContextMenuItems");

            // Selection and focus are refreshed first, so the redraw and the rebuilt key bindings
            // below work on the grid that now has focus.
            RefreshSelectedSheet();

            // CurrentGrid is re-read here, so if the host moved to a sheet without a grid, one is
            // created on demand before the refresh.
            CurrentGrid.Refreshable.Refresh();
            CurrentGrid.View.RegenerateInputBindings();
        }

        /// <summary>
        /// Same value as IsDataPadSheetCurrent, so it changes whenever the host's current sheet
        /// changes.
        /// </summary>
        public bool IsDataPadSheet
        {
            get { return this.IsDataPadSheetCurrent; }
        }

        #endregion // Selected Sheet

        #region Selection in Grid

        /// <summary>
        /// Re-announced by OnSelectionChanged and on every sheet switch; it reflects only the
        /// current sheet's grid.
        /// </summary>
        public bool IsSelectionActive
        {
            get { return CurrentGrid.ActiveSelection.IsActive; }
        }

        #endregion // Selection in Grid

        #region Editing

        /// <summary>
        /// Re-announced by OnEditChanged; CanDeleteOrClear and FuncToolbarButtonVisibility depend
        /// on it.
        /// </summary>
        public bool IsGridEditing
        {
            get { return CurrentGrid.Editing; }
        }

        #endregion // Editing

        #region WorkSheet

        /// <summary>
        /// The getter always asks the host and keeps no cached copy. The setter does not change the
        /// sheet itself: it only queues a selection, so reading WorkSheet right after an assignment
        /// still gives the old index until the dispatcher runs DispatchHandlerSelectWorksheet.
        /// </summary>
        public int WorkSheet
        {
            get
            {
                // Returns 0 for "DataPadSheet" and 1 for the first "spread sheet"
                if (mHost == null)
                    return 0;
                int idx = mHost.GetCurrentWorksheet();

                return idx;
            }
            set
            {
                // Assignments made while SetupWorkSheets runs are dropped without touching
                // mPreviousSheet.
                if (mInSetupWorkSheets)
                    return;
                // A repeat of the last assigned value is ignored, even if that earlier value was
                // never dispatched.
                bool equal = (mPreviousSheet == value);

                if (equal == true)
                    return;
                mPreviousSheet = value;

                int newIndex = value;
                // Index must be within the tab list and notifications must be enabled. Example:
                // with the data tab, Sheet 2 and the insert tab (Count 3), values 0 to 2 pass, and
                // 2 queues a request whose kind is the insert tab.
                if ((mSheets.Count > newIndex) &&
                    (newIndex >= 0) &&
                    mCanNotifySheetChanged)
                {
                    WorksheetSelectDispatchObj obj = new WorksheetSelectDispatchObj();
                    // The kind is taken from the tab list so that the handler can tell an insert
                    // click from an ordinary tab.
                    obj.TabType = mSheets[newIndex].SheetType;
                    obj.WorksheetIndex = newIndex;
                    // Background priority lets already-queued higher-priority dispatcher work run
                    // first. CurrentDispatcher belongs to the thread doing the assignment, so the
                    // handler runs on that same thread.
                    Dispatcher.CurrentDispatcher.BeginInvoke(
                         DispatcherPriority.Background,
                        new DispatcherOperationCallback(this.DispatchHandlerSelectWorksheet),
                        obj);
                }
            }
        }

        #endregion // WorkSheet

        #region DefaultCulture

        /// <summary>
        /// Returns default culture
        /// </summary>
        /// <value>The default culture.</value>
        public CultureInfo DefaultCulture
        {
            // A new CultureInfo is built from the host's LCID on each read, and the result is null
            // with no host. An LCID the framework does not know makes the CultureInfo constructor
            // throw CultureNotFoundException.
            get
            {
                if (DataPadInterop != null)
                    return new CultureInfo(Convert.ToInt32(DataPadInterop.GetLCID()));
                return null;
            }
        }

        #endregion //Default Culture

        #region Update UI methods

        public void RefreshSelectedSheet()
        {
            // Selection is refreshed before OnSelectionChanged so that the row menu titles use the
            // new selection height.
            CurrentGrid.RefreshSelection();
            OnSelectionChanged();
            OnPropertyChanged("CurrentGrid");
            OnPropertyChanged("ColumnSelectRowIndex");

            // On the data sheet, column headers show the grid-select cursor; on other sheets they
            // show the clickable-header cursor.
            CurrentGrid.View.SetColumnHeaderCursor(IsDataPadSheet ? GridCursorType.BeginGridSelect : GridCursorType.ClickableHeader);

            CurrentGrid.NotifyOverlayPropertiesChanged();
            // Keyboard focus is returned to the grid as the last step of each refresh.
            CurrentGrid.View.FocusGrid();
        }

        /// <summary>
        /// Retitles the Insert rows and Delete rows items to match the number of selected rows,
        /// then re-announces IsSelectionActive. Example: with three rows selected, both items use
        /// the plural resource formatted with 3; with one row or none they use the singular text.
        /// </summary>
        public void OnSelectionChanged()
        {
            // Each index is checked against the item count, because before the row menu is built
            // both indexes are 0 and the collection is empty.
            if (mRowHeaderContextMenuItems.Count > kRowHeaderInsertRowsMenuItemIndex)
                mRowHeaderContextMenuItems[kRowHeaderInsertRowsMenuItemIndex].Header = GetMenuItemInsertRows(CurrentGrid.CellSelection.Height);

            if (mRowHeaderContextMenuItems.Count > kRowHeaderDeleteRowsMenuItemIndex)
                mRowHeaderContextMenuItems[kRowHeaderDeleteRowsMenuItemIndex].Header = GetMenuItemDeleteRows(CurrentGrid.CellSelection.Height);
        
            OnPropertyChanged("IsSelectionActive");
        }

        /// <summary>
        /// Raises the properties that depend on whether the grid is editing; the function toolbar
        /// buttons follow it.
        /// </summary>
        public void OnEditChanged()
        {
            OnPropertyChanged("IsGridEditing");
            OnPropertyChanged("FuncToolbarButtonVisibility");
        }

        /// <summary>
        /// Tells the host the view is closing and then drops it. Afterwards only members that test
        /// mHost for null keep working; the rest dereference null.
        /// </summary>
        public void OnViewClose()
        {
            if (mHost != null)
                mHost.OnViewClose();
            mHost = null;
        }
        
        #endregion //Update UI methods

        #region Accessing Data from data source

        /// <summary>
        /// Reads from the data source for the host's current sheet with no null check, so
        /// GridDataSource must be set before this is read.
        /// </summary>
        public int NumberOfRows
        {
            get { return this.GridDataSource.GetNumberOfRows(this.WorkSheet); }
        }

        /// <summary>
        /// Takes the larger of the data source's column count for the current sheet and the host's
        /// own count. Example: 4 and 10 give 10. It is 0 when either the host or the data source is
        /// missing.
        /// </summary>
        public int NumberOfColumns
        {
            get
            {
                if (DataPadInterop != null && GridDataSource != null)
                {
                    return Math.Max(GridDataSource.GetNumberOfColumns(WorkSheet), DataPadInterop.GetNumberOfColumns());
                }
                
                return 0;
            }
        }

        /// <summary>
        /// Without a data source it returns a fixed placeholder string instead of reading a cell.
        /// </summary>
        public string GetCellValue(int r, int c, bool formatted)
        {
            if (GridDataSource == null)
                return "Test123";
            return GridDataSource.GetCellValue(WorkSheet, r, c, formatted);
        }

        /// <summary>
        /// The r and c arguments are ignored; the value is always written to the current grid's
        /// focus cell. mHost must also be of the RALDARENGridControlInterop type, or the cast
        /// throws.
        /// </summary>
        public void SetCellValue(int r, int c, string val)
        {
            mHost.OnCallSetCellValue(val, CurrentGrid.CellSelection.FocusRow, CurrentGrid.CellSelection.FocusCol);
        }

        /// <summary>
        /// Without a data source it returns a fixed placeholder formula string.
        /// </summary>
        public string GetCellFormula(int r, int c)
        {
            if (GridDataSource == null)
                return "=sum(A1)";
            return GridDataSource.GetCellFormula(WorkSheet, r, c);
        }

        #endregion //Accessing Data from data source

        #region Cell Mode Properties
        
        /// <summary>
        /// Errors are cleared first so that the info bar empties when the mode changes;
        /// ClearAnyErrors needs a host.
        /// </summary>
        public void OnCellModeChanged()
        {
            this.ClearAnyErrors();

            OnPropertyChanged("CellMode");
            OnPropertyChanged("ColumnHeaderHeight");
            OnPropertyChanged("HasFocus");
        }

        /// <summary>
        /// Sheets other than the data sheet always report cell mode. On the data sheet the host's
        /// edit mode is returned, or false with no host. The setter forwards the new mode to the
        /// host and then raises the dependent notifications, so it needs a host.
        /// </summary>
        public bool CellMode
        {
            get 
            {
                System.Diagnostics.Debug.WriteLine(" CellMode get ");

                // When there is no host, IsDataPadSheetCurrent is true, so this falls through to
                // the host check below and returns false.
                if (!IsDataPadSheetCurrent)
                    return true;
                
                if (DataPadInterop != null)
                    return mHost.GetIsEditMode();
                return false;
            }
            set
            {
                System.Diagnostics.Debug.WriteLine(" CellMode = " + value);
                mHost.OnEditModeBtnClick(value);
                OnCellModeChanged();
            }
        }
        #endregion //Cell Mode Properties

        #region ShowForumulae Properties

        /// <summary>
        /// Clears errors, announces the change and redraws the current grid so that its cells are
        /// drawn again under the new formula setting.
        /// </summary>
        public void OnShowForumulaeChanged()
        {
            this.ClearAnyErrors();
            OnPropertyChanged("ShowFormulae");
            CurrentGrid.Refreshable.Refresh();
        }

        /// <summary>
        /// The getter asks the host each time, and is false with no host. The setter sends the new
        /// value to the host and then redraws, so it needs a host.
        /// </summary>
        public bool ShowFormulae
        {
            get 
            {
                System.Diagnostics.Debug.WriteLine(" ShowFormulae get ");
                if (DataPadInterop != null)
                    return mHost.GetShowFormulae();
               
                return false;
            }
            set
            {
                System.Diagnostics.Debug.WriteLine(" ShowFormulae= " + value);
                mHost.OnShowFormulaeBtnClick(value);
                OnShowForumulaeChanged();
            }
        }

        #endregion //ShowForumulae Properties

        #region UI State Properties

        /// <summary>
        /// Visible only when cell mode is on and the grid is editing. Hidden, unlike Collapsed,
        /// keeps the buttons' layout space when they are not shown.
        /// </summary>
        public Visibility FuncToolbarButtonVisibility
        {
            get
            {
                // toggle display of relevant buttons 
                if (CellMode && IsGridEditing)
                    return Visibility.Visible;
                return Visibility.Hidden;
            }
        }
        #endregion // UI State Properties

        #region Global properties related to desktop UI
        
        /// <summary>
        /// Asked from the host on each read with no null check; the auto-add menu item reads it
        /// when first built.
        /// </summary>
        public bool AutoAddTitles
        {
            get { return mHost.GetAutoAddTitles(); }
        }

        /// <summary>
        /// Height of scroller column header
        /// </summary>
        public double ColumnHeaderHeight
        {
            get
            {
                // Example: host sheet index 2 gives the shorter height; index 0, or no host, gives
                // the taller one.
                return (mHost != null && mHost.GetCurrentWorksheet() > 0) ? kSheetXHeaderHeight: kSheet0HeaderHeight;
            }
        }

        /// <summary>
        /// Row mode is offered only on the data sheet, or when no host is set.
        /// </summary>
        public bool IsRowModeAllowed
        {
            get { return IsDataPadSheetCurrent; }
        }

        /// <summary>
        /// True on the data sheet when not in cell mode. Other sheets always report cell mode, so
        /// this is false there.
        /// </summary>
        public bool RowSelect
        {
            get
            {
                return IsDataPadSheetCurrent && (CellMode == false);
            }
        }

        /// <summary>
        /// Whether the current worksheet is the data pad sheet.
        /// </summary>
        public bool IsDataPadSheetCurrent
        {
            // No host is treated as the data sheet, so dependent properties fall back to that
            // sheet's rules.
            get { return (mHost == null) || (mHost.GetCurrentWorksheet() == WPFControlsIConstants.kDPDataPadSheetIdx); }
        }

        /// <summary>
        /// The data sheet has one fixed row at the top; other sheets have none.
        /// </summary>
        public int FixedRowCount
        {
            get { return IsDataPadSheetCurrent ? 1 : 0; }
        }
        
        public int FixedColumnCount
        {
            get { return 0; }
        }

        #endregion

        #endregion

        #region Context Menu Items

        /// <summary>
        /// Built on first read while empty, and the commands are created and registered as a side
        /// effect. Because the check is on Count, assigning an empty collection through the setter
        /// makes the next read rebuild it.
        /// </summary>
        public ObservableCollection<IADIMenuItemViewModel> ColumnHeaderContextMenuItems
        {
            get
            {
                if (mColumnHeaderContextMenuItems.Count == 0)
                {
                    mColumnHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemCut, CutCommand));
                    mColumnHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemCopy, CopyCommand));
                    mColumnHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemPaste, PasteCommand));
                    mColumnHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemClearContents, ClearContentsCommand));
                    // An item built with no arguments sits between the clipboard group and the
                    // column dialog group.
                    mColumnHeaderContextMenuItems.Add(new MenuItemViewModel());
                    mColumnHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemShowMiniwindow, ShowMiniwindowCommand));
                    mColumnHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemShowColSetupDlg, ShowColSetupDlgCommand));
                    mColumnHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemFormatCellsDlg, ShowFormatCellsDlgCommand));
                    mColumnHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemRenameColumnDlg, RenameColumnDlgCommand));
                }

                return mColumnHeaderContextMenuItems;
            }
            // Replaces the cached collection and announces it; the getter rebuilds only if the new
            // collection is empty.
            set
            {
                mColumnHeaderContextMenuItems = value;
                OnPropertyChanged("ColumnHeaderContextMenuItems");
            }
        }

        /// <summary>
        /// Built on first read while empty, counting positions as items are added so that the two
        /// row items can be retitled later. The Insert rows title is computed from the current
        /// grid's selection height at build time. The Delete rows item starts with the singular
        /// text until OnSelectionChanged runs.
        /// </summary>
        public ObservableCollection<IADIMenuItemViewModel> RowHeaderContextMenuItems
        {
            get
            {
                if (mRowHeaderContextMenuItems.Count == 0)
                {
                    int index = 0;
                    mRowHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemCut, CutCommand));
                    index++;
                    mRowHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemCopy, CopyCommand));
                    index++;
                    mRowHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemPaste, PasteCommand));
                    index++;
                    mRowHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemClearContents, ClearContentsCommand));
                    index++;

                    mRowHeaderContextMenuItems.Add(new MenuItemViewModel());
                    index++;
                    // Records position 5, after the four clipboard items and the empty item.
                    kRowHeaderInsertRowsMenuItemIndex = index;
                    mRowHeaderContextMenuItems.Add(new MenuItemViewModel(GetMenuItemInsertRows(CurrentGrid.CellSelection.Height), InsertRowCommand));
                    index++;
                    kRowHeaderDeleteRowsMenuItemIndex = index;
                    // Records position 6 for the item added here; OnSelectionChanged later swaps
                    // its title for the singular or plural form.
                    mRowHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemDeleteRow, DeleteCommand));
                    index++;

                    mRowHeaderContextMenuItems.Add(new MenuItemViewModel());
                    index++;

                    mRowHeaderContextMenuItems.Add(new MenuItemViewModel(MenuItemFormatCells, ShowFormatCellsDlgCommand));
                    index++;
                }

                return mRowHeaderContextMenuItems;
            }
            set
            {
                mRowHeaderContextMenuItems = value;
                OnPropertyChanged("RowHeaderContextMenuItems");
            }
        }

        /// <summary>
        /// Comes from the current grid, so each sheet has its own list, and it is re-announced on
        /// every sheet switch.
        /// </summary>
        public ObservableCollection<IADIMenuItemViewModel> CellsPanelContextMenuItems
        {
            get { return CurrentGrid.CellsPanelContextMenuItems; }
        }

        /// <summary>
        /// Same clipboard items as the row menu plus the format dialog, built once while empty.
        /// </summary>
        public ObservableCollection<IADIMenuItemViewModel> FixedCellsPanelContextMenuItems
        {
            get
            {
                if (mFixedCellsPanelContextMenuItems.Count == 0)
                {
                    int index = 0;
                    mFixedCellsPanelContextMenuItems.Add(new MenuItemViewModel(MenuItemCut, CutCommand));
                    index++;
                    mFixedCellsPanelContextMenuItems.Add(new MenuItemViewModel(MenuItemCopy, CopyCommand));
                    index++;
                    mFixedCellsPanelContextMenuItems.Add(new MenuItemViewModel(MenuItemPaste, PasteCommand));
                    index++;
                    mFixedCellsPanelContextMenuItems.Add(new MenuItemViewModel(MenuItemClearContents, ClearContentsCommand));
                    index++;
                    mFixedCellsPanelContextMenuItems.Add(new MenuItemViewModel());
                    index++;
                    mFixedCellsPanelContextMenuItems.Add(new MenuItemViewModel(MenuItemFormatCellsDlg, ShowFormatCellsDlgCommand));
                    index++;
                }

                return mFixedCellsPanelContextMenuItems;
            }
            set
            {
                mFixedCellsPanelContextMenuItems = value;
                OnPropertyChanged("FixedCellsPanelContextMenuItems");
            }
        }

        /// <summary>
        /// Built on first read while empty. The auto-add item reads the host's AutoAddTitles at
        /// build time, so a host is required, and RefreshMenuItems later copies the host's value
        /// into its IsChecked.
        /// </summary>
        public List<IADIMenuItemViewModel> DataPadToolbarAddBtnContextMenuItems
        {
            get
            {
                if (mDataPadToolbarAddBtnContextMenuItems.Count == 0)
                {
                    mDataPadToolbarAddBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemAddTitles, AddTitlesCommand, MenuItemAddTitles));
                    mDataPadToolbarAddBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemAddBlankRow, AddBlankRowCommand, MenuItemAddTitles));
                    mDataPadToolbarAddBtnContextMenuItems.Add(new MenuItemViewModel());
                    // RefreshMenuItems and DoAutoAddTitles find this item by comparing its Header
                    // with MenuItemAutoAddTitles.
                    mDataPadToolbarAddBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemAutoAddTitles, AutoAddTitlesCommand, true, AutoAddTitles));
                }

                return mDataPadToolbarAddBtnContextMenuItems;
            }
            set
            {
                mDataPadToolbarAddBtnContextMenuItems = value;
                OnPropertyChanged("DataPadToolbarAddBtnContextMenuItems");
            }
        }

        /// <summary>
        /// Recalculate-selected, recalculate-all and replace-row entries, built once while empty.
        /// </summary>
        public List<IADIMenuItemViewModel> DataPadToolbarUpdateBtnContextMenuItems
        {
            get
            {
                if (mDataPadToolbarUpdateBtnContextMenuItems.Count == 0)
                {
                    mDataPadToolbarUpdateBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemUpdateSelectedCells, RecalculateSelectionCommand));
                    mDataPadToolbarUpdateBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemUpdateAllCells, RecalculateAllCommand));
                    mDataPadToolbarUpdateBtnContextMenuItems.Add(new MenuItemViewModel());
                    mDataPadToolbarUpdateBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemReplaceRowWithChartSelection, ReplaceRowCommand));
                }

                return mDataPadToolbarUpdateBtnContextMenuItems;
            }
            set
            {
                mDataPadToolbarUpdateBtnContextMenuItems = value;
                OnPropertyChanged("DataPadToolbarUpdateBtnContextMenuItems");
            }
        }

        /// <summary>
        /// One item per cell format, each pairing a label, a tip text and a command that applies
        /// that format, followed by an empty item and the format dialog entry.
        /// </summary>
        public List<IADIMenuItemViewModel> DataPadToolbarFormatCellsBtnContextMenuItems
        {
            get
            {
                if (mDataPadToolbarCellFormatBtnContextMenuItems.Count == 0)
                {
                    mDataPadToolbarCellFormatBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemCellFormatGeneral, TipMnuICellFormatGeneral, CellFormatGeneralCommand));
                    mDataPadToolbarCellFormatBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemCellFormatNumber, TipMnuICellFormatNumber, CellFormatNumberCommand));
                    mDataPadToolbarCellFormatBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemCellFormatShortDate, TipMnuICellFormatShortDate, CellFormatShortDateCommand));
                    mDataPadToolbarCellFormatBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemCellFormatLongDate, TipMnuICellFormatLongDate, CellFormatLongDateCommand));
                    mDataPadToolbarCellFormatBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemCellFormatTime, TipMnuICellFormatTime, CellFormatTimeCommand));
                    mDataPadToolbarCellFormatBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemCellFormatPercentage, TipMnuICellFormatPercentage, CellFormatPercentageCommand));
                    mDataPadToolbarCellFormatBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemCellFormatFraction, TipMnuICellFormatFraction, CellFormatFractionCommand));
                    mDataPadToolbarCellFormatBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemCellFormatScientific, TipMnuICellFormatScientific, CellFormatScientificCommand));
                    mDataPadToolbarCellFormatBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemCellFormatText, TipMnuICellFormatText, CellFormatTextCommand));
                    mDataPadToolbarCellFormatBtnContextMenuItems.Add(new MenuItemViewModel());
                    mDataPadToolbarCellFormatBtnContextMenuItems.Add(new MenuItemViewModel(MenuItemFormatCells, ShowFormatCellsDlgCommand));
                }

                return mDataPadToolbarCellFormatBtnContextMenuItems;
            }
            set
            {
                mDataPadToolbarCellFormatBtnContextMenuItems = value;
                OnPropertyChanged("DataPadToolbarFormatCellsBtnContextMenuItems");
            }
        }

        /// <summary>
        /// Insert, delete and rename entries for a worksheet tab, built once while empty. Each is
        /// enabled only on sheets past the data sheet.
        /// </summary>
        public List<IADIMenuItemViewModel> WorksheetTabContextMenuItems
        {
            get
            {
                if (mWorksheetTabContextMenuItems.Count == 0)
                {
                    mWorksheetTabContextMenuItems.Add(new MenuItemViewModel(MenuItemSheetInsert, SheetInsertCommand));
                    mWorksheetTabContextMenuItems.Add(new MenuItemViewModel(MenuItemSheetDelete, SheetDeleteCommand));
                    mWorksheetTabContextMenuItems.Add(new MenuItemViewModel(MenuItemSheetRename, SheetRenameCommand));
                }

                return mWorksheetTabContextMenuItems;
            }
            set
            {
                mWorksheetTabContextMenuItems = value;
                OnPropertyChanged("WorksheetTabContextMenuItems");
            }
        }

        #endregion Context Menu Items

        #region Infobar

        #region ShowInfobar

        /// <summary>
        /// True only for non-null, non-empty error text; each read queries the host twice through
        /// InfoBarText.
        /// </summary>
        public bool ShowInfoBar
        {
            get { return (InfoBarText != null) && (InfoBarText.Length > 0); }
        }
        #endregion  // ShowInfobar

        #region InfoBarText

        /// <summary>
        /// The host's current error text, or null with no host; ClearAnyErrors re-announces it.
        /// </summary>
        public string InfoBarText
        {
            get
            {
                if (mHost != null)
                    return mHost.GetAnyErrorText();
                return null;
            }
        }
        #endregion  // InfoBarText

        #region Selection Summary

        /// <summary>
        /// The host's summary of the current selection, or null with no host.
        /// </summary>
        public string SelectionSummaryText
        {
            get
            {
                if (mHost != null)
                    return mHost.GetSelectionSummary();
                return null;
            }
        }
        #endregion  // Selection Summary

        /// <summary>
        /// Passes both arguments to the host unchanged; returns null with no host.
        /// </summary>
        public string GetColumnHeaderText(int colIdx, string shorterThan)
        {
            if (mHost != null)
                return mHost.GetColumnHeaderText(colIdx, shorterThan);
            return null;
        }

        /// <summary>
        /// Clears any errors.
        /// </summary>
        public void ClearAnyErrors()
        {
            // Needs a host. Both info bar properties are re-announced after clearing so the bar
            // hides.
            mHost.ClearAnyErrors();
            OnPropertyChanged("InfoBarText");
            OnPropertyChanged("ShowInfoBar");
        }

        #endregion //Infobar

        #region DataPadControlStringLoader
        /// <summary>
        /// Throws before DataPadInterop is set, because the loader is still null.
        /// </summary>
        public string GetStringFromResource(string resID)
        {
            return mStringResources.GetStringFromResource(resID);
        }

        #endregion //DataPadControlStringLoader

        #region Worksheet Management
        /// <summary>
        /// Called from view because context menu doesnt work well with selection commands.
        /// </summary>
        public void OnTabItemContextMenuOpening(WorkSheetItem item)
        {
            if (item == null)
                return;

            // IndexOf uses the item's reference equality, so it must be an item from the current
            // mSheets.
            int index = mSheets.IndexOf(item);

            // Right-clicking the tab that is already current changes nothing.
            if (index == WorkSheet)
                return;

            WorksheetSelectDispatchObj obj = new WorksheetSelectDispatchObj();
            obj.TabType = mSheets[index].SheetType;
            obj.WorksheetIndex = index;

            // Runs the selection synchronously instead of through the WorkSheet setter's queue.
            // When the menu opens, the host is already on the clicked sheet, so the commands'
            // CanExecute checks see the right sheet.
            DispatchHandlerSelectWorksheet(obj);
        }

        public void RefreshMenuItems()
        {
            MenuItemViewModel autoAddTitleMenuItem = null;

            //Find the one menu item we had to tweak for auto add titles.
            for (int i = 0; i < DataPadToolbarAddBtnContextMenuItems.Count(); i++)
            {
                autoAddTitleMenuItem = DataPadToolbarAddBtnContextMenuItems[i] as MenuItemViewModel;
                if (autoAddTitleMenuItem != null && autoAddTitleMenuItem.Header == MenuItemAutoAddTitles)
                    break;
            }

            // If no header matches, the loop leaves the variable holding the last item in the
            // list. That last item is the auto-add entry, so it is the item synced either way.
            if (autoAddTitleMenuItem != null)
            {
                bool autoAddTitles = mHost.GetAutoAddTitles();
                autoAddTitleMenuItem.IsChecked = autoAddTitles;
            }
        }

        /// <summary>
        /// Rebuilds the tab list from the host, then raises every sheet-dependent notification and
        /// refreshes the grid.
        /// </summary>
        public void RefreshSheets()
        {
            SetupWorkSheets();
            OnSelectedSheetChanged();
        }

        /// <summary>
        /// Same construction as CurrentGrid's growth loop: the grid is registered as a dependent
        /// view model before it is returned.
        /// </summary>
        private DataPadGridViewModel CreateGridViewModel(int index)
        {
            DataPadGridViewModel newGrid = new DataPadGridViewModel
                (mHost, this, mDataSource, index);
            AddDependentViewModel(newGrid);
            return newGrid;
        }

        /// <summary>
        /// The grids at index and above move up one position, then the tabs are rebuilt from the
        /// host's list.
        /// </summary>
        private void InsertSheet(int index)
        {
            mSheetGrids.Insert(index, CreateGridViewModel(index));
            SetupWorkSheets();
        }

        private void DeleteSheet(int index)
        {
            // Unregistered as a dependent view model before removal, then the tab list is rebuilt.
            RemoveDependentViewModel(mSheetGrids[index]);
            mSheetGrids.RemoveAt(index);
            SetupWorkSheets();
        }

        /// <summary>
        /// Changes only the tab item's text. WorkSheetItem raises no change notification, so a
        /// bound tab shows the new name only when it reads Header again.
        /// </summary>
        private void RenameSheet(int index, string name)
        {
            mSheets[index].Header = name;
        }


        

        /// <summary>
        /// Rebuilds mSheets from the host's sheet XML and reapplies the host's current sheet index.
        /// Needs a host. Null XML, or a root element with no children, leaves the list empty with
        /// no insert tab. Otherwise each child becomes a tab, and an insert tab is appended at the
        /// end.
        /// </summary>
        private void SetupWorkSheets()
        {
            mInSetupWorkSheets = true;
            // WorkSheet reads the host, not mSheets, so this is the host's index before the
            // rebuild; it is compared with the new count below.
            int wksheet = WorkSheet;

            mSheets.Clear();
            string sheetListXml = mHost.GetWorksheetListXML();
            if (sheetListXml != null)
            {
                //		XPath <Sheets>
                //		            <Sheet id = '0' name = 'Data' ></ Sheet >
                //		            <Sheet id = '1' name = 'Sheet 2' ></ Sheet >
                //		            <Sheet id = '2' name = 'Sheet 3' ></ Sheet >
                //		        </ Sheets >
                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities referenced by
                // the string.
                doc.XmlResolver = null;
                doc.LoadXml(sheetListXml);
                XmlNode xmlTree = doc.DocumentElement;
                if (xmlTree != null)
                {
                    if (doc.DocumentElement.HasChildNodes)
                    {
                        XmlNodeList items = xmlTree.ChildNodes;
                        if (items != null)
                        {
                            XmlNode node;
                            string name = "";
                            int iId;
                            for (int i = 0; i < items.Count; i++)
                            {
                                node = xmlTree.ChildNodes[i];
                                if (node != null)
                                {
                                    // Children without an id are skipped. A non-numeric id makes
                                    // Convert.ToInt32 throw FormatException and stops the rebuild
                                    // with mInSetupWorkSheets still true.
                                    XmlAttribute attr = node.Attributes["id"];
                                    if (attr != null)
                                        iId = Convert.ToInt32(attr.Value);
                                    else
                                        continue; //should never happen
                                    WorksheetTabs type;
                                    // Only id 0 becomes the data tab, whose title comes from
                                    // resources rather than from the XML name attribute.
                                    if (iId == 0)
                                    {
                                        name = TabItemDataPad;
                                        type = WorksheetTabs.kMultiDataPadSheet;
                                    }
                                    else
                                    {
                                        attr = node.Attributes["name"];
                                        if (attr != null)
                                            name = attr.Value.Trim();
                                        else
                                            continue; //should never happen
                                        // Every sheet with a non-zero id, and a name attribute,
                                        // gets the same spreadsheet kind.
                                        type = WorksheetTabs.kFirstSpreadsheet;
                                    }
                                    mSheets.Add(new WorkSheetItem(name, "", type, ""));
                                }
                            }
                        }
                        // The insert tab has no header and uses the image and tooltip, so
                        // HasHeader is false and HasImageSource true.
                        mSheets.Add(new WorkSheetItem("", "ImageResources/NewSheet.png", WorksheetTabs.kSheetInsertTab, TipCreateWorksheet));
                    }
                }
            }
            // Cleared before the assignments below; while still set, the WorkSheet setter would
            // return at once.
            mInSetupWorkSheets = false;

            // An index at or past the insert tab's slot is clamped to the last real sheet.
            // Example: data, Sheet 2 and insert (Count 3) with host index 2 gives 1. With an empty
            // list Count - 1 is -1, so the index becomes -2, which the setter records but does not
            // dispatch.
            if (wksheet >= (mSheets.Count - 1))
            {
                wksheet = (mSheets.Count - 2);
                // Notifications are left as they are here, so this may queue a real selection of
                // the clamped sheet if it differs from mPreviousSheet.
                WorkSheet = wksheet;
            }
            else
            {
                // This will set selection to sheet 0, data sheet
                mCanNotifySheetChanged = false;
                WorkSheet = wksheet;
                OnPropertyChanged("WorkSheet");
                // From here on, WorkSheet assignments queue selections; this is the only place
                // that enables them.
                mCanNotifySheetChanged = true;
            }
        }

        /// <summary>
        /// Rebuilds the tabs whenever the list is empty, so with an empty host sheet list every
        /// read asks the host again.
        /// </summary>
        public ObservableCollection<WorkSheetItem> Sheets
        {
            get
            {
                if (mSheets.Count == 0)
                    this.SetupWorkSheets();
                return mSheets;
            }
            // Replaces the collection without a change notification; SetupWorkSheets then fills
            // this new collection.
            set { mSheets = value; }
        }

        public bool FinishedCreating
        {
            get { return mFinishedCreating; }
            set { mFinishedCreating = value; }
        }
        #endregion // Worksheet Management

        /// <summary>
        /// Passes the current sheet and the selection bounds from before the resize to the host;
        /// needs a host.
        /// </summary>
        public void OnEndResizeSelection(int oldStartRow, int oldEndRow, int oldStartColumn, int oldEndColumn)
        {
            mHost.OnResizeSelection(WorkSheet, oldStartRow, oldEndRow, oldStartColumn, oldEndColumn);
        }

        /// <summary>
        /// Runs the record-delete command only when its CanExecute allows, which excludes a
        /// whole-column selection that is not also whole rows.
        /// </summary>
        public void OnDelete()
        {
            if (DeleteCommand.CanExecute(null))
                DeleteCommand.Execute(null);
        }
        
        /// <summary>
        /// When the grid is editing, CanDeleteOrClear is false, and WPF's EditingCommands.Delete is
        /// run instead. With a null target it goes to the element that has keyboard focus.
        /// </summary>
        public void OnDeleteOrClear()
        {
            if (DeleteOrClearCommand.CanExecute(null))
                DeleteOrClearCommand.Execute(null);
            else
                EditingCommands.Delete.Execute(null, null);
        }

        /// <summary>
        /// Row mode never allows editing. In cell mode, row 0 of a column with a column calculation
        /// on can be edited only after the user agrees to switch that calculation off; with
        /// warnIfCannot false it simply refuses. Any other cell is decided by the host's
        /// CanUserEditCell.
        /// </summary>
        public bool CanBeginCellEdit(bool warnIfCannot)
        {
            if (CellMode == false)
                return false;

            if (mHost.IsColumnCalcOn(WorkSheet, CurrentGrid.CellSelection.FocusRow, CurrentGrid.CellSelection.FocusCol) &&
                CurrentGrid.CellSelection.FocusRow == 0)
            {
                if (warnIfCannot == false)
                    return false;

                // The message resource is formatted with the focused column's header text as its
                // first argument.
                string msgStr = String.Format(MsgBoxRemoveColumnCalc, GetColumnHeaderText(CurrentGrid.CellSelection.FocusCol, ""));
                int iRes = mHost.CallMessageBox(MsgBoxDataPadTitle,
                                                 msgStr,
                                                 MessageBoxFlags.kStyleYesNo | MessageBoxFlags.kStyleInfo,
                                                 0);
                // After the calculation is switched off it returns true at once, without asking
                // CanUserEditCell.
                if (iRes == (int)MessageBoxFlags.kIDYes)
                {
                    mHost.SetColumnCalcOff(CurrentGrid.CellSelection.FocusCol);
                    return true;
                }

                return false;
            }

            return mHost.CanUserEditCell(WorkSheet, CurrentGrid.CellSelection.FocusRow, CurrentGrid.CellSelection.FocusCol);
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so in row mode the host is not asked and the result is
        /// false.
        /// </summary>
        public bool IsCellEditable(int r, int c)
        {
            // Differs from CanBeginCellEdit in that it won't do any other confirmation, even if cell is a column calc cell.
            return CellMode && mHost.CanUserEditCell(WorkSheet, r, c);
        }

        #region StringResource Properties.

        #region ButtonTipText

        /// <summary>
        /// Each tooltip and label property below looks up a fixed resource id on every read;
        /// nothing is cached, and all of them need DataPadInterop to be set first.
        /// </summary>
        public string TipBtnFormulaEnter
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnFormulaEnter");
            }
        }

        public string TipBtnFormulaCancel
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnFormulaCancel");
            }
        }

        public string TipBtnFormulaMenu
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnFormulaMenu");
            }
        }

        public string TipImgFeedback
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipImgFeedback");
            }
        }

        public string TipBtnHelp
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnHelp");
            }
        }

        public string TipTabIDataPad
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipTabIDataPad");
            }
        }

        public string TipTabIAddNew
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipTabIAddNew");
            }
        }

        public string TipBtnReselectData
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnReselectData");
            }
        }

        public string TipBtnRecalculate
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnRecalculate");
            }
        }

        public string TipBtnReplaceRow
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnReplaceRow");
            }
        }

        public string TipBtnAddTitles
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnAddTitles");
            }
        }

        public string TipBtnAddBlankRow
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnAddBlankRow");
            }
        }

        public string TipBtnOptions
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnOptions");
            }
        }

        public string TipBtnRowMode
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnRowMode");
            }
        }
        
        public string TipBtnCellMode
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnCellMode");
            }
        }

        public string TipBtnAdd
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnAdd");
            }
        }

        public string TipBtnUpdate
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnUpdate");
            }
        }

        public string TipBtnCellFormat
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipBtnCellFormat");
            }
        }

        public string TipMnuICellFormatGeneral
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipMnuICellFormatGeneral");
            }
        }

        public string TipMnuICellFormatNumber
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipMnuICellFormatNumber");
            }
        }

        public string TipMnuICellFormatShortDate
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipMnuICellFormatShortDate");
            }
        }

        public string TipMnuICellFormatLongDate
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipMnuICellFormatLongDate");
            }
        }

        public string TipMnuICellFormatTime
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipMnuICellFormatTime");
            }
        }

        public string TipMnuICellFormatPercentage
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipMnuICellFormatPercentage");
            }
        }

        public string TipMnuICellFormatFraction
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipMnuICellFormatFraction");
            }
        }

        public string TipMnuICellFormatScientific
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipMnuICellFormatScientific");
            }
        }

        public string TipMnuICellFormatText
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TipMnuICellFormatText");
            }
        }

        /// <summary>
        /// Used as the insert tab's tooltip when SetupWorkSheets builds the tab list; its resource
        /// id name differs from the property name.
        /// </summary>
        public string TipCreateWorksheet
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_InsertSheetToolTip");
            }
        }

        /// <summary>
        /// Asks the host for the formula setting on each read and gives the hide text while
        /// formulas are shown, the show text otherwise.
        /// </summary>
        public string TipBtnShowFormulae
        {
            get
            {
                if (ShowFormulae)
                    return mStringResources.GetStringFromResource("IDS_TipBtnHideFormulae");
                else
                    return mStringResources.GetStringFromResource("IDS_TipBtnShowFormulae");
            }
        }
        #endregion //Button Tool tips

        #region Column Header Menu Items

        /// <summary>
        /// Labels for the column header menu items that open support dialogs.
        /// </summary>
        public string MenuItemShowMiniwindow
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIShowMiniwindow");

            }
        }

        public string MenuItemShowColSetupDlg
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIShowColSetupDlg");

            }
        }

        /// <summary>
        /// Reads the same resource id as MenuItemFormatCells, so both menus show the same label.
        /// </summary>
        public string MenuItemFormatCellsDlg
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIFormatCells");

            }
        }
        #endregion

        #region Worksheet tab context menu
        /// <summary>
        /// Labels for the worksheet tab context menu.
        /// </summary>
        public string MenuItemSheetInsert
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuISheetInsert");
            }
        }

        public string MenuItemSheetDelete
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuISheetDelete");

            }
        }

        public string MenuItemSheetRename
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuISheetRename");
            }
        }

        public string MenuItemSheetMoveCopy
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuISheetMoveCopy");
            }
        }
        #endregion

        #region FunctionContextMenu
        /// <summary>
        /// Fills the function list from the host on first read; once filled, later reads return the
        /// same items without asking again.
        /// </summary>
        public List<IADIMenuItemViewModel> FormulaContextMenuItems
        {
            get
            {
                PopulateFunctionComboBox();
                return mFormulaItems;
            }
        }
        #endregion

        #region DataPadContextMenu
        /// <summary>
        /// Labels for the toolbar's update and auto-add menus.
        /// </summary>
        public string MenuItemUpdateSelectedCells
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIUpdateSelectedCells");
            }
        }

        public string MenuItemUpdateAllCells
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIUpdateAllCells");
            }
        }

        /// <summary>
        /// The value is also the key RefreshMenuItems and DoAutoAddTitles use to find the auto-add
        /// item, by string equality with its Header.
        /// </summary>
        public string MenuItemAutoAddTitles
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIAutoAddTitles");
            }
        }

        #endregion

        #region DataPad cell context menu

        /// <summary>
        /// Labels for the clipboard, row and format items used by the grid context menus.
        /// </summary>
        public string MenuItemCut
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuICut");
            }
        }

        public string MenuItemCopy
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuICopy");
            }
        }

        public string MenuItemPaste
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIPaste");
            }
        }

        public string MenuItemInsertRow
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIInsertRow");
            }
        }

        /// <summary>
        /// Above one row, the plural resource is used as a format string with the count as its
        /// first argument. Example: 4 gives the plural text formatted with 4. If the plural
        /// resource is null, null is returned. Counts of 1 or less use the singular text.
        /// </summary>
        public string GetMenuItemInsertRows(int rows)
        {
            if (rows > 1)
            {
                var formatStr = mStringResources.GetStringFromResource("IDS_MnuIInsertRows");
                if (formatStr != null)
                    return String.Format(formatStr, rows);
                else
                    return formatStr;
            }
            else
                return mStringResources.GetStringFromResource("IDS_MnuIInsertRow");
        }

        public string MenuItemDeleteRow
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIDeleteRow");
            }
        }

        /// <summary>
        /// Same choice as GetMenuItemInsertRows, but the plural text goes to String.Format without
        /// a null test, and a null format string makes String.Format throw ArgumentNullException.
        /// </summary>
        public string GetMenuItemDeleteRows(int rows)
        {
            if (rows > 1)
            {
                var formatStr = mStringResources.GetStringFromResource("IDS_MnuIDeleteRows");
                return String.Format(formatStr, rows);
            }
            else
                return mStringResources.GetStringFromResource("IDS_MnuIDeleteRow");
        }

        public string MenuItemClearContents
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIClearContents");
            }
        }

        /// <summary>
        /// Shares its resource id with MenuItemFormatCellsDlg.
        /// </summary>
        public string MenuItemFormatCells
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIFormatCells");
            }
        }

        public string MenuItemFreezeRows
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIFreezeRows");

            }
        }

        public string MenuItemReselectChartData
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIReselectChartData");
            }
        }

        public string MenuItemReplaceRowWithChartSelection
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIReplaceRowWithChartSelection");

            }
        }

        public string MenuItemAddTitles
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIAddTitles");

            }
        }

        public string MenuItemAddBlankRow
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIAddBlankRow");
            }
        }

        public string MenuItemRenameColumnDlg
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuIRenameColumnDlg");
            }
        }

        /// <summary>
        /// Labels for the cell format toolbar menu; each pairs with a Tip property above and a
        /// format command below.
        /// </summary>
        public string MenuItemCellFormatGeneral
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuICellFormatGeneral");

            }
        }

        public string MenuItemCellFormatNumber
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuICellFormatNumber");

            }
        }

        public string MenuItemCellFormatShortDate
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuICellFormatShortDate");

            }
        }

        public string MenuItemCellFormatLongDate
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuICellFormatLongDate");

            }
        }

        public string MenuItemCellFormatTime
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuICellFormatTime");

            }
        }

        public string MenuItemCellFormatPercentage
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuICellFormatPercentage");

            }
        }

        public string MenuItemCellFormatFraction
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuICellFormatFraction");

            }
        }

        public string MenuItemCellFormatScientific
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuICellFormatScientific");

            }
        }

        public string MenuItemCellFormatText
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuICellFormatText");

            }
        }

        public string MenuItemCellFormatDialog
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MnuICellFormatDialog");

            }
        }

        #endregion

        #region TabItem
        /// <summary>
        /// Title of the tab built for sheet id 0; the XML's name for that sheet is not used.
        /// </summary>
        public string TabItemDataPad
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_TabIDataPad");

            }
        }
        #endregion // TabItem

        #region MsgBox
        /// <summary>
        /// Caption used by every confirmation box this class shows.
        /// </summary>
        public string MsgBoxDataPadTitle
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MsgBoxDPTitle");

            }
        }

        /// <summary>
        /// Format string; DoSheetDelete passes the current tab's header as its first argument.
        /// </summary>
        public string MsgBoxDeleteWorksheet
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MsgBoxDeleteWorksheetMsg");
            }
        }

        public string MsgBoxUpdateSelCells
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MsgBoxUpdateSelCellsMsg");
            }
        }

        public string MsgBoxUpdateAllCells
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MsgBoxUpdateAllCellsMsg");
            }
        }

        public string MsgBoxReplaceRow
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MsgBoxReplaceRow");
            }
        }

        /// <summary>
        /// Format string; CanBeginCellEdit passes the focused column's header text as its first
        /// argument.
        /// </summary>
        public string MsgBoxRemoveColumnCalc
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_MsgBoxRemoveColumnCalc");
            }
        }
        #endregion //MsgBox
        #endregion //String Resource Properties.

        #region Implementation of Functions Menu

        /// <summary>
        /// Builds the function menu once from the host's XML. Nodes missing name, id or categoryid
        /// are skipped. Only the name is used in the menu item, as both the header and the command
        /// parameter passed to InsertFunctionString. A non-numeric id or categoryid makes
        /// Convert.ToInt32 throw.
        /// </summary>
        private void PopulateFunctionComboBox()
        {
            // Returns early once any item exists, so the list reflects the host's functions only
            // as they were on the first successful read.
            if (mFormulaItems.Count > 0)
                return;

            // Empty or null XML leaves the list empty, so the next read of FormulaContextMenuItems
            // asks the host again.
            string functionXml = mHost.GetFunctionListXML();
            if (String.IsNullOrEmpty(functionXml))
                return;

            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            doc.LoadXml(functionXml);

            XmlNode xmlTree = doc.DocumentElement;
            if (xmlTree == null)
                return;

            if (doc.DocumentElement.HasChildNodes)
            {
                XmlNodeList items = xmlTree.ChildNodes;
                if (items == null)
                    return;

                XmlNode childNode;
                string functionName = "";
                int id;
                int iCategoryId;

                for (int i = 0; i < items.Count; i++)
                {
                    childNode = xmlTree.ChildNodes[i];
                    if (childNode == null)
                        continue;

                    // Names are trimmed, so surrounding spaces in the XML do not reach the menu
                    // header or the inserted text.
                    XmlAttribute attrib = childNode.Attributes["name"];
                    if (attrib != null)
                        functionName = attrib.Value.Trim();
                    else
                        continue; //should never happen

                    attrib = childNode.Attributes["id"];
                    if (attrib != null)
                        id = Convert.ToInt32(attrib.Value);
                    else
                        continue; //should never happen

                    attrib = childNode.Attributes["categoryid"];
                    if (attrib != null)
                        iCategoryId = Convert.ToInt32(attrib.Value);
                    else
                        continue; //should never happen
                    
                    mFormulaItems.Add(new MenuItemViewModel(functionName, InsertFunctionCommand, functionName));
                }
            }
        }

        /// <summary>
        /// Builds a new string helper on each call and maps a category id to its label; any id not
        /// listed gives "".
        /// </summary>
        public string GetCategoryName(uint id)
        {
            WPFControls.StringResources.DataPadFunctionStringSupport sf = new WPFControls.StringResources.DataPadFunctionStringSupport(mStringResources);

            if (sf == null)
                return "";

            switch(id)
            {
                case FormulaCategoryId.DateTime: return sf.FormulaCategoryDateTime;
                case FormulaCategoryId.Information: return sf.FormulaCategoryInformation;
                case FormulaCategoryId.Logical: return sf.FormulaCategoryLogical;
                case FormulaCategoryId.Lookup: return sf.FormulaCategoryLookup;
                case FormulaCategoryId.MathAndTrig: return sf.FormulaCategoryMathAndTrig;
                case FormulaCategoryId.Statistical: return sf.FormulaCategoryStatistical;
                case FormulaCategoryId.Text: return sf.FormulaCategoryText;
            }
            // Also reached for ids outside the listed categories.
            return "";
        }

        /// <summary>
        /// Maps a function tip id to its hint text through a new string helper built on each call.
        /// </summary>
        public string GetFormulaHintText(uint formulaId)
        {
            WPFControls.StringResources.DataPadFunctionStringSupport sf = new WPFControls.StringResources.DataPadFunctionStringSupport(mStringResources);

            if (sf == null)
                return "";

            switch (formulaId)
            {
                // The None id breaks out of the switch and, like any unlisted id, returns "".
                case FormulaTipId.None: break;
                case FormulaTipId.FALSE: return sf.FormulaTipFALSE;
                case FormulaTipId.TRUE: return sf.FormulaTipTRUE;
                case FormulaTipId.PI: return sf.FormulaTipPI;
                case FormulaTipId.RAND: return sf.FormulaTipRAND;
                case FormulaTipId.ABS: return sf.FormulaTipABS;
                case FormulaTipId.ACOS: return sf.FormulaTipACOS;
                case FormulaTipId.ACOSH: return sf.FormulaTipACOSH;
                case FormulaTipId.ASIN: return sf.FormulaTipASIN;
                case FormulaTipId.ASINH: return sf.FormulaTipASINH;
                case FormulaTipId.ATAN: return sf.FormulaTipATAN;
                case FormulaTipId.ATANH: return sf.FormulaTipATANH;
                case FormulaTipId.COS: return sf.FormulaTipCOS;
                case FormulaTipId.EVEN: return sf.FormulaTipEVEN;
                case FormulaTipId.EXP: return sf.FormulaTipEXP;
                case FormulaTipId.FACT: return sf.FormulaTipFACT;
                case FormulaTipId.INT: return sf.FormulaTipINT;
                case FormulaTipId.LN: return sf.FormulaTipLN;
                case FormulaTipId.LOG10: return sf.FormulaTipLOG10;
                case FormulaTipId.ODD: return sf.FormulaTipODD;
                case FormulaTipId.SIGN: return sf.FormulaTipSIGN;
                case FormulaTipId.SIN: return sf.FormulaTipSIN;
                case FormulaTipId.SINH: return sf.FormulaTipSINH;
                case FormulaTipId.SQRT: return sf.FormulaTipSQRT;
                case FormulaTipId.TAN: return sf.FormulaTipTAN;
                case FormulaTipId.TANH: return sf.FormulaTipTANH;
                case FormulaTipId.ATAN2: return sf.FormulaTipATAN2;
                case FormulaTipId.FLOOR: return sf.FormulaTipFLOOR;
                case FormulaTipId.MOD: return sf.FormulaTipMOD;
                case FormulaTipId.LOG: return sf.FormulaTipLOG;
                case FormulaTipId.ROUND: return sf.FormulaTipROUND;
                case FormulaTipId.ROUNDDOWN: return sf.FormulaTipROUNDDOWN;
                case FormulaTipId.ROUNDUP: return sf.FormulaTipROUNDUP;
                case FormulaTipId.COLUMN: return sf.FormulaTipCOLUMN;
                case FormulaTipId.COLUMNS: return sf.FormulaTipCOLUMNS;
                case FormulaTipId.ISBLANK: return sf.FormulaTipISBLANK;
                case FormulaTipId.ROW: return sf.FormulaTipROW;
                case FormulaTipId.ROWS: return sf.FormulaTipROWS;
                case FormulaTipId.LEN: return sf.FormulaTipLEN;
                case FormulaTipId.LOWER: return sf.FormulaTipLOWER;
                case FormulaTipId.PROPER: return sf.FormulaTipPROPER;
                case FormulaTipId.TRIM: return sf.FormulaTipTRIM;
                case FormulaTipId.UPPER: return sf.FormulaTipUPPER;
                case FormulaTipId.VALUE: return sf.FormulaTipVALUE;
                case FormulaTipId.AND: return sf.FormulaTipAND;
                case FormulaTipId.AVERAGE: return sf.FormulaTipAVERAGE;
                case FormulaTipId.COUNT: return sf.FormulaTipCOUNT;
                case FormulaTipId.COUNTA: return sf.FormulaTipCOUNTA;
                case FormulaTipId.MAX: return sf.FormulaTipMAX;
                case FormulaTipId.MIN: return sf.FormulaTipMIN;
                case FormulaTipId.OR: return sf.FormulaTipOR;
                case FormulaTipId.PRODUCT: return sf.FormulaTipPRODUCT;
                case FormulaTipId.STDEV: return sf.FormulaTipSTDEV;
                case FormulaTipId.STDEVP: return sf.FormulaTipSTDEVP;
                case FormulaTipId.SUM: return sf.FormulaTipSUM;
                case FormulaTipId.SUMSQ: return sf.FormulaTipSUMSQ;
                case FormulaTipId.VAR: return sf.FormulaTipVAR;
                case FormulaTipId.VARP: return sf.FormulaTipVARP;
                case FormulaTipId.ISERR: return sf.FormulaTipISERR;
                case FormulaTipId.ISERROR: return sf.FormulaTipISERROR;
                case FormulaTipId.ISNA: return sf.FormulaTipISNA;
                case FormulaTipId.ISLOGICAL: return sf.FormulaTipISLOGICAL;
                case FormulaTipId.ISNONTEXT: return sf.FormulaTipISNONTEXT;
                case FormulaTipId.ISNUMBER: return sf.FormulaTipISNUMBER;
                case FormulaTipId.ISREF: return sf.FormulaTipISREF;
                case FormulaTipId.TEXT: return sf.FormulaTipTEXT;
                case FormulaTipId.N: return sf.FormulaTipN;
                case FormulaTipId.T: return sf.FormulaTipT;
                case FormulaTipId.IF: return sf.FormulaTipIF;
                case FormulaTipId.NOT: return sf.FormulaTipNOT;
                case FormulaTipId.COUNTIF: return sf.FormulaTipCOUNTIF;
                case FormulaTipId.SUMIF: return sf.FormulaTipSUMIF;
                case FormulaTipId.CONCATENATE: return sf.FormulaTipCONCATENATE;
                case FormulaTipId.FIND: return sf.FormulaTipFIND;
                case FormulaTipId.LEFT: return sf.FormulaTipLEFT;
                case FormulaTipId.MID: return sf.FormulaTipMID;
                case FormulaTipId.REPLACE: return sf.FormulaTipREPLACE;
                case FormulaTipId.REPT: return sf.FormulaTipREPT;
                case FormulaTipId.RIGHT: return sf.FormulaTipRIGHT;
                case FormulaTipId.SEARCH: return sf.FormulaTipSEARCH;
                case FormulaTipId.SUBSTITUTE: return sf.FormulaTipSUBSTITUTE;
                case FormulaTipId.DATE: return sf.FormulaTipDATE;
                case FormulaTipId.DAY: return sf.FormulaTipDAY;
                case FormulaTipId.HOUR: return sf.FormulaTipHOUR;
                case FormulaTipId.MINUTE: return sf.FormulaTipMINUTE;
                case FormulaTipId.MONTH: return sf.FormulaTipMONTH;
                case FormulaTipId.SECOND: return sf.FormulaTipSECOND;
                case FormulaTipId.TIME: return sf.FormulaTipTIME;
                case FormulaTipId.WEEKDAY: return sf.FormulaTipWEEKDAY;
                case FormulaTipId.YEAR: return sf.FormulaTipYEAR;
                case FormulaTipId.EXACT: return sf.FormulaTipEXACT;
                case FormulaTipId.COSH: return sf.FormulaTipCOSH;
                case FormulaTipId.CEILING: return sf.FormulaTipCEILING;
            }
            return "";
        }
        #endregion // Implementation of Functions Menu

        /// <summary>
        /// Forwards only to the current sheet's grid; grids of other sheets are not notified here.
        /// </summary>
        public void ColumnHeaderTextChanged()
        {
            this.CurrentGrid.ColumnHeaderTextChanged();
        }

		/// <summary>
        /// Returns the string representing the current active cell reference.
        /// For example, this would return "A1" for row 0, column 0.
        /// </summary>
        /// <value>The active cell reference.</value>
        public String ActiveCellReference
        {
            get
            {
                if (CurrentGrid != null)
                    return RALDARENGridUtil.GetCellAsReference(CurrentGrid.CellSelection.FocusRow, 
                                                          CurrentGrid.CellSelection.FocusCol);

                return "";
            }
        }

        #region Commands

        
        /// <summary>
        /// Gets the ClearErrorInfoCommand
        /// </summary>
        /// <value>The ClearErrorInfoCommand.</value>
        public virtual ICommand ClearErrorInfoCommand
        {
            // Each command getter follows this pattern: create on first read, add to mCommands for
            // DetachCommands, then return the same instance. The getters are virtual; a command
            // created by an override is in mCommands only if the override adds it.
            get
            {
                if (mClearErrorInfoCommand == null)
                {
                    mClearErrorInfoCommand = new RelayCommand((param) => this.DoClearErrorInfo(), (param) => this.CanClearErrorInfo());
                    mCommands.Add(mClearErrorInfoCommand);
                }

                return mClearErrorInfoCommand;
            }
        }

        /// <summary>
        /// Clears the host's error and hides the info bar; needs a host.
        /// </summary>
        protected virtual void DoClearErrorInfo()
        {
            ClearAnyErrors();
        }
        
        /// <summary>
        /// Always enabled; a host is still needed when it runs.
        /// </summary>
        protected virtual bool CanClearErrorInfo()
        {
            return true;
        }
        #region InsertFuncion command

        /// <summary>
        /// Gets the InsertFunctionCommand
        /// </summary>
        /// <value>The InsertFunctionCommand.</value>
        public virtual ICommand InsertFunctionCommand
        {
            get
            {
                if (mInsertFunctionCommand == null)
                {
                    // The parameter is the function name that PopulateFunctionComboBox set on the
                    // menu item.
                    mInsertFunctionCommand = new RelayCommand((param) => this.DoInsertFunctionCommand(param), (param) => this.CanInsertFunctionCommand());
                    mCommands.Add(mInsertFunctionCommand);
                }

                return mInsertFunctionCommand;
            }
        }
        
        /// <summary>
        /// A parameter that is not a string reaches the view as null through the as cast; View must
        /// be set.
        /// </summary>
        protected virtual void DoInsertFunctionCommand(object param)
        {
            View.InsertFunctionString(param as string);
        }
        
        protected virtual bool CanInsertFunctionCommand()
        {
            return true;
        }
        #endregion
        
        #region SheetInsert command
        
        /// <summary>
        /// Gets the SheetInsertCommand
        /// </summary>
        /// <value>The SheetInsertCommand.</value>
        public virtual ICommand SheetInsertCommand
        {
            get
            {
                if (mSheetInsertCommand == null)
                {
                    mSheetInsertCommand = new RelayCommand((param) => this.DoSheetInsert(), (param) => this.CanSheetInsert());
                    mCommands.Add(mSheetInsertCommand);
                }

                return mSheetInsertCommand;
            }
        }
        
        /// <summary>
        /// The host is told first. A grid is then inserted at the current index and the tabs are
        /// rebuilt from the host's list. Insert-tab clicks take another route through
        /// DispatchHandlerSelectWorksheet, which adds no grid; CurrentGrid then grows mSheetGrids
        /// on demand.
        /// </summary>
        protected virtual void DoSheetInsert()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandInsertSheet, WorkSheet);
            InsertSheet(WorkSheet);    // could be fragile, because maybe not triggered through this command...
            // Announced so that bindings read the host's current sheet against the rebuilt tab
            // list.
            OnPropertyChanged("WorkSheet");
        }
        
        /// <summary>
        /// Enabled only on sheets past the data sheet's index, so the data sheet offers no insert,
        /// delete, rename or move.
        /// </summary>
        protected virtual bool CanSheetInsert()
        {
            return WorkSheet > WPFControlsIConstants.kDPDataPadSheetIdx;
        }
        #endregion
        
        #region SheetDelete command
        
        /// <summary>
        /// Gets the SheetDeleteCommand
        /// </summary>
        /// <value>The SheetDeleteCommand.</value>
        public virtual ICommand SheetDeleteCommand
        {
            get
            {
                if (mSheetDeleteCommand == null)
                {
                    mSheetDeleteCommand = new RelayCommand((param) => this.DoSheetDelete(), (param) => this.CanSheetDelete());
                    mCommands.Add(mSheetDeleteCommand);
                }

                return mSheetDeleteCommand;
            }
        }
        
        /// <summary>
        /// Asks for confirmation naming the current tab and sends the delete to the host only on
        /// Yes. This method changes neither mSheets nor mSheetGrids.
        /// </summary>
        protected virtual void DoSheetDelete()
        {
            string str = MsgBoxDeleteWorksheet;
            // The current tab's header is the first format argument; mSheets must cover the host's
            // current index.
            str = string.Format(str, mSheets[WorkSheet].Header);
            int mesRes = mHost.CallMessageBox(MsgBoxDataPadTitle,
                                  str,
                                  MessageBoxFlags.kStyleYesNo | MessageBoxFlags.kStyleInfo,
                                  0);

            if (mesRes == (int)MessageBoxFlags.kIDYes)
            {
                mHost.OnExecuteCommand(DataPadCommands.kCommandDeleteSheet, WorkSheet);
            }
            // Focus returns to the grid whether or not the user confirmed.
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        protected virtual bool CanSheetDelete()
        {
            return WorkSheet > WPFControlsIConstants.kDPDataPadSheetIdx;
        }
        #endregion
        
        #region SheetRename command
        
        /// <summary>
        /// Gets the SheetRenameCommand
        /// </summary>
        /// <value>The SheetRenameCommand.</value>
        public virtual ICommand SheetRenameCommand
        {
            get
            {
                if (mSheetRenameCommand == null)
                {
                    mSheetRenameCommand = new RelayCommand((param) => this.DoSheetRename(), (param) => this.CanSheetRename());
                    mCommands.Add(mSheetRenameCommand);
                }

                return mSheetRenameCommand;
            }
        }
        
        /// <summary>
        /// The host receives the rename command for the current sheet; the tab header here is not
        /// changed by this method.
        /// </summary>
        protected virtual void DoSheetRename()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandRenameSheet, WorkSheet);
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        /// <summary>
        /// Same rule as insert and delete: only sheets past the data sheet.
        /// </summary>
        protected virtual bool CanSheetRename()
        {
            return WorkSheet > WPFControlsIConstants.kDPDataPadSheetIdx;
        }
        #endregion
        
        #region SheetMove command
        
        /// <summary>
        /// Gets the SheetMoveCommand
        /// </summary>
        /// <value>The SheetMoveCommand.</value>
        public virtual ICommand SheetMoveCommand
        {
            get
            {
                if (mSheetMoveCommand == null)
                {
                    mSheetMoveCommand = new RelayCommand((param) => this.DoSheetMove(), (param) => this.CanSheetMove());
                    mCommands.Add(mSheetMoveCommand);
                }

                return mSheetMoveCommand;
            }
        }
        
        /// <summary>
        /// Sends the move command for the current sheet to the host, then refocuses the grid.
        /// </summary>
        protected virtual void DoSheetMove()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandMoveSheet, WorkSheet);
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        protected virtual bool CanSheetMove()
        {
            return WorkSheet > WPFControlsIConstants.kDPDataPadSheetIdx;
        }
        #endregion
        
        #region ClearContents command
        
        /// <summary>
        /// Gets the ClearContentsCommand
        /// </summary>
        /// <value>The ClearContentsCommand.</value>
        public virtual ICommand ClearContentsCommand
        {
            get
            {
                if (mClearContentsCommand == null)
                {
                    mClearContentsCommand = new RelayCommand((param) => this.DoClearContents(), (param) => this.CanClearContents());
                    mCommands.Add(mClearContentsCommand);
                }

                return mClearContentsCommand;
            }
        }
        
        /// <summary>
        /// The host clears the selected cells' data; the grid is refocused afterwards.
        /// </summary>
        protected virtual void DoClearContents()
        {
            mHost.OnDeleteCellSelectionData();
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        /// <summary>
        /// Disabled while a cell is being edited.
        /// </summary>
        protected virtual bool CanClearContents()
        {
            return !CurrentGrid.Editing;
        }
        #endregion
        
        #region ShowMiniwindow command
        
        /// <summary>
        /// Gets the ShowMiniwindowCommand
        /// </summary>
        /// <value>The ShowMiniwindowCommand.</value>
        public virtual ICommand ShowMiniwindowCommand
        {
            get
            {
                if (mShowMiniwindowCommand == null)
                {
                    // Opens at the selection's first column, with -1 for both position arguments
                    // and dragging false.
                    mShowMiniwindowCommand = new RelayCommand((param) => this.DoShowMiniwindow(CurrentGrid.CellSelection.StartColumn, -1, -1, false),
                                    (param) => this.CanShowMiniwindow());
                    mCommands.Add(mShowMiniwindowCommand);
                }

                return mShowMiniwindowCommand;
            }
        }
        
        /// <summary>
        /// Public so that the view can open the mini window with its own column and position; the
        /// dragging flag is not used here.
        /// </summary>
        public virtual void DoShowMiniwindow(int col, int middle, int top, bool dragging)
        {
            mHost.OnShowSupportDialog(SupportDialogs.kMiniwindow, col, middle, top);
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        /// <summary>
        /// Only forwards while dragging; a call with dragging false does nothing.
        /// </summary>
        public virtual void DoMoveMiniwindow(int col, int middle, int top, bool dragging)
        {
            if (dragging)
                mHost.OnMoveDragMiniwindow(col, middle, top);
        }
        
        /// <summary>
        /// Enabled only on the data sheet; the column setup dialog uses the same rule.
        /// </summary>
        protected virtual bool CanShowMiniwindow()
        {
            return WorkSheet == WPFControlsIConstants.kDPDataPadSheetIdx;
        }
        #endregion
        
        #region ShowColSetupDlg command
        
        /// <summary>
        /// Gets the ShowColSetupDlgCommand
        /// </summary>
        /// <value>The ShowColSetupDlgCommand.</value>
        public virtual ICommand ShowColSetupDlgCommand
        {
            get
            {
                if (mShowColSetupDlgCommand == null)
                {
                    // Opens for the selection's first column with -1 for both position arguments.
                    mShowColSetupDlgCommand = new RelayCommand((param) => this.DoShowColSetupDlg(CurrentGrid.CellSelection.StartColumn, -1, -1), (param) => this.CanShowColSetupDlg());
                    mCommands.Add(mShowColSetupDlgCommand);
                }

                return mShowColSetupDlgCommand;
            }
        }
        
        /// <summary>
        /// Public so that the view can open the dialog for a given column and position; the grid is
        /// refocused afterwards.
        /// </summary>
        public virtual void DoShowColSetupDlg(int col, int middle, int top)
        {
            mHost.OnShowSupportDialog(SupportDialogs.kColumnSetupDlg, col, middle, top);
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        protected virtual bool CanShowColSetupDlg()
        {
            return WorkSheet == WPFControlsIConstants.kDPDataPadSheetIdx;
        }
        #endregion
        
        #region RenameColumnDlg command
        
        /// <summary>
        /// Gets the RenameColumnDlgCommand
        /// </summary>
        /// <value>The RenameColumnDlgCommand.</value>
        public virtual ICommand RenameColumnDlgCommand
        {
            get
            {
                if (mRenameColumnDlgCommand == null)
                {
                    mRenameColumnDlgCommand = new RelayCommand((param) => this.DoRenameColumnDlg(), (param) => this.CanShowRenameColumnDlg());
                    mCommands.Add(mRenameColumnDlgCommand);
                }

                return mRenameColumnDlgCommand;
            }
        }
        
        /// <summary>
        /// Opens the rename dialog for the selection's first column; unlike the other column
        /// dialogs it is allowed on every sheet.
        /// </summary>
        protected virtual void DoRenameColumnDlg()
        {
            mHost.OnShowSupportDialog(SupportDialogs.kRenameColumnHeaderDlg,
                CurrentGrid.CellSelection.StartColumn, -1, -1);
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        protected virtual bool CanShowRenameColumnDlg()
        {
            return true;
        }
        #endregion
        
        #region Cut command
        
        /// <summary>
        /// Gets the CutCommand
        /// </summary>
        /// <value>The CutCommand.</value>
        public virtual ICommand CutCommand
        {
            get
            {
                if (mCutCommand == null)
                {
                    mCutCommand = new RelayCommand((param) => this.DoCut(), (param) => this.CanCut());
                    mCommands.Add(mCutCommand);
                }

                return mCutCommand;
            }
        }
        
        /// <summary>
        /// Cut, copy and paste each send their command with the current sheet index and are always
        /// enabled, leaving the decision to the host.
        /// </summary>
        protected virtual void DoCut()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandCut, WorkSheet);
        }
        
        protected virtual bool CanCut()
        {
            return true;
        }
        #endregion
        
        #region Copy command
        
        /// <summary>
        /// Gets the CopyCommand
        /// </summary>
        /// <value>The CopyCommand.</value>
        public virtual ICommand CopyCommand
        {
            get
            {
                if (mCopyCommand == null)
                {
                    mCopyCommand = new RelayCommand((param) => this.DoCopy(), (param) => this.CanCopy());
                    mCommands.Add(mCopyCommand);
                }

                return mCopyCommand;
            }
        }
        
        protected virtual void DoCopy()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandCopy, WorkSheet);
        }
        
        protected virtual bool CanCopy()
        {
            return true;
        }
        #endregion
        
        #region Paste command
        
        /// <summary>
        /// Gets the PasteCommand
        /// </summary>
        /// <value>The PasteCommand.</value>
        public virtual ICommand PasteCommand
        {
            get
            {
                if (mPasteCommand == null)
                {
                    mPasteCommand = new RelayCommand((param) => this.DoPaste(), (param) => this.CanPaste());
                    mCommands.Add(mPasteCommand);
                }

                return mPasteCommand;
            }
        }
        
        protected virtual void DoPaste()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandPaste, WorkSheet);
        }
        
        protected virtual bool CanPaste()
        {
            return true;
        }
        #endregion
        
        #region InsertRow command
        
        /// <summary>
        /// Gets the InsertRowCommand
        /// </summary>
        /// <value>The InsertRowCommand.</value>
        public virtual ICommand InsertRowCommand
        {
            get
            {
                if (mInsertRowCommand == null)
                {
                    mInsertRowCommand = new RelayCommand((param) => this.DoInsertRow(), (param) => this.CanInsertRow());
                    mCommands.Add(mInsertRowCommand);
                }

                return mInsertRowCommand;
            }
        }
        
        /// <summary>
        /// Inserts rows at the selection through the host, then grows and scrolls the grid if the
        /// selection, moved down by its own height, would end past the grid's last row.
        /// </summary>
        protected virtual void DoInsertRow()
        {
            // A raw end row of -1 is first replaced by the sheet's row count from the data source.
            if (CurrentGrid.CellSelection.EndRow_Raw == -1)
            {

                CurrentGrid.CellSelection.EndRow = this.NumberOfRows;
            }
            mHost.OnExecuteCommand(DataPadCommands.kCommandInsertRow, WorkSheet);
            // Example: EndRow 9 and Height 2 give 11; in a 10-row grid, rows are added up to 11
            // and row 11 is scrolled into view.
            int newEndRow = CurrentGrid.CellSelection.EndRow + CurrentGrid.CellSelection.Height;

            if (newEndRow > CurrentGrid.NumberOfRows)
            {
                CurrentGrid.AddRowsUpTo(CurrentGrid.CellSelection.EndRow + CurrentGrid.CellSelection.Height);
                CurrentGrid.EnsureRowVisible(newEndRow);
            }
        }
        
        /// <summary>
        /// Disabled only for whole columns that are not also whole rows; a selection that is both
        /// stays enabled.
        /// </summary>
        protected virtual bool CanInsertRow()
        {
            return !(CurrentGrid.CellSelection.IsWholeColumn &&
                !CurrentGrid.CellSelection.IsWholeRow);
        }
        #endregion
        
        #region Delete command
        
        /// <summary>
        /// Gets the DeleteCommand
        /// </summary>
        /// <value>The DeleteCommand.</value>
        public virtual ICommand DeleteCommand
        {
            get
            {
                if (mDeleteCommand == null)
                {
                    mDeleteCommand = new RelayCommand((param) => this.DoDelete(), (param) => this.CanDelete());
                    mCommands.Add(mDeleteCommand);
                }

                return mDeleteCommand;
            }
        }
        
        /// <summary>
        /// Sends the record-delete command for the current sheet; OnDelete calls it only when
        /// CanDelete allows.
        /// </summary>
        protected virtual void DoDelete()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandDeleteRecord, WorkSheet);
        }

        /// <summary>
        /// Same rule as CanInsertRow.
        /// </summary>
        protected virtual bool CanDelete()
        {
            return !(CurrentGrid.CellSelection.IsWholeColumn &&
                !CurrentGrid.CellSelection.IsWholeRow);
        }
        #endregion
        
        #region DeleteOrClear command
        
        /// <summary>
        /// Gets the DeleteOrClearCommand
        /// </summary>
        /// <value>The DeleteOrClearCommand.</value>
        public virtual ICommand DeleteOrClearCommand
        {
            get
            {
                if (mDeleteOrClearCommand == null)
                {
                    mDeleteOrClearCommand = new RelayCommand((param) => this.DoDeleteOrClear(), (param) => this.CanDeleteOrClear());
                    mCommands.Add(mDeleteOrClearCommand);
                }

                return mDeleteOrClearCommand;
            }
        }
        
        /// <summary>
        /// Sends the quick-delete command for the current sheet; OnDeleteOrClear falls back to the
        /// editing Delete command when this is disabled.
        /// </summary>
        protected virtual void DoDeleteOrClear()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandQuickDelete, WorkSheet);
        }
        
        /// <summary>
        /// Disabled while editing, so the Delete key then acts on the cell editor through
        /// OnDeleteOrClear.
        /// </summary>
        protected virtual bool CanDeleteOrClear()
        {
            return !IsGridEditing;
        }
        #endregion
        
        #region ShowFormatCellsDlg command
        
        /// <summary>
        /// Gets the ShowFormatCellsDlgCommand
        /// </summary>
        /// <value>The ShowFormatCellsDlgCommand.</value>
        public virtual ICommand ShowFormatCellsDlgCommand
        {
            get
            {
                if (mShowFormatCellsDlgCommand == null)
                {
                    mShowFormatCellsDlgCommand = new RelayCommand((param) => this.DoShowFormatCellsDlg(), (param) => this.CanFormatSelectedCells());
                    mCommands.Add(mShowFormatCellsDlgCommand);
                }

                return mShowFormatCellsDlgCommand;
            }
        }
        
        /// <summary>
        /// Uses the same host command as the format menu, with the dialog member of the format
        /// enumeration as its argument.
        /// </summary>
        protected virtual void DoShowFormatCellsDlg()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandFormatCellsCategory, (int)MenuCellFormats.kCellFormatIDS_CELLFRMT_DIALOG);
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        /// <summary>
        /// Needs a grid with an active selection; every cell format menu command uses this rule
        /// too.
        /// </summary>
        protected virtual bool CanFormatSelectedCells()
        {
            if (CurrentGrid == null)
                return false;

            return CurrentGrid.CellSelection.IsActive;
        }
        #endregion
        
        #region ReselectDataBtn command
        
        /// <summary>
        /// Gets the ReselectDataBtnCommand
        /// </summary>
        /// <value>The ReselectDataBtnCommand.</value>
        public virtual ICommand ReselectDataBtnCommand
        {
            // The button and menu commands are separate instances sharing DoReselectData and
            // CanReselectData, so each is registered and detached on its own.
            get
            {
                if (mReselectDataBtnCommand == null)
                {
                    mReselectDataBtnCommand = new RelayCommand((param) => this.DoReselectData(), (param) => this.CanReselectData());
                    mCommands.Add(mReselectDataBtnCommand);
                }

                return mReselectDataBtnCommand;
            }
        }
        #endregion
        #region ReselectDataMenu command
        
        /// <summary>
        /// Gets the ReselectDataMenuCommand
        /// </summary>
        /// <value>The ReselectDataMenuCommand.</value>
        public virtual ICommand ReselectDataMenuCommand
        {
            get
            {
                if (mReselectDataMenuCommand == null)
                {
                    mReselectDataMenuCommand = new RelayCommand((param) => this.DoReselectData(), (param) => this.CanReselectData());
                    mCommands.Add(mReselectDataMenuCommand);
                }

                return mReselectDataMenuCommand;
            }
        }
        
        /// <summary>
        /// Sends the selection's start row as the argument, not the sheet index.
        /// </summary>
        protected virtual void DoReselectData()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandReselectData, CurrentGrid.CellSelection.StartRow);
        }
        
        /// <summary>
        /// Disabled with no host; otherwise the host decides from the selection's start row.
        /// </summary>
        protected virtual bool CanReselectData()
        {
            if (mHost == null || CurrentGrid == null)
                return false;

            return mHost.IsDataRowWithSelection(CurrentGrid.CellSelection.StartRow);
        }
        #endregion
        #region *MnuCellFormats command

        /// <summary>
        /// The format enum value is cast to int and sent as the argument of the format-category
        /// command; each cell format command below passes a different value.
        /// </summary>
        protected virtual void DoApplyCellFormatFromMenu(MenuCellFormats format)
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandFormatCellsCategory, (int)format);
        }

        /// <summary>
        /// Same rule as the format dialog: a grid with an active selection.
        /// </summary>
        protected virtual bool CanApplyCellFomatFromMenu()
        {
            return CanFormatSelectedCells();
        }

        #region CellFormatGeneral command
        
        /// <summary>
        /// Gets the CellFormatGeneralCommand
        /// </summary>
        /// <value>The CellFormatGeneralCommand.</value>
        public virtual ICommand CellFormatGeneralCommand
        {
            get
            {
                if (mCellFormatGeneralCommand == null)
                {
                    mCellFormatGeneralCommand = new RelayCommand((param) => this.DoApplyCellFormatFromMenu(MenuCellFormats.kCellFormatIDS_CELLFRMTGENRL), (param) => this.CanApplyCellFomatFromMenu());
                    mCommands.Add(mCellFormatGeneralCommand);
                }

                return mCellFormatGeneralCommand;
            }
        }
        #endregion
        
        #region CellFormatNumber command
        
        /// <summary>
        /// Gets the CellFormatNumberCommand
        /// </summary>
        /// <value>The CellFormatNumberCommand.</value>
        public virtual ICommand CellFormatNumberCommand
        {
            get
            {
                if (mCellFormatNumberCommand == null)
                {
                    mCellFormatNumberCommand = new RelayCommand((param) => this.DoApplyCellFormatFromMenu(MenuCellFormats.kCellFormatIDS_CELLFRMTNMBR), (param) => this.CanApplyCellFomatFromMenu());
                    mCommands.Add(mCellFormatNumberCommand);
                }

                return mCellFormatNumberCommand;
            }
        }
        #endregion
        
        #region CellFormatShortDate command
        
        /// <summary>
        /// Gets the CellFormatShortDateCommand
        /// </summary>
        /// <value>The CellFormatShortDateCommand.</value>
        public virtual ICommand CellFormatShortDateCommand
        {
            get
            {
                if (mCellFormatShortDateCommand == null)
                {
                    mCellFormatShortDateCommand = new RelayCommand((param) => this.DoApplyCellFormatFromMenu(MenuCellFormats.kCellFormatIDS_CELLFRMTSHRTDT), (param) => this.CanApplyCellFomatFromMenu());
                    mCommands.Add(mCellFormatShortDateCommand);
                }

                return mCellFormatShortDateCommand;
            }
        }
        #endregion
        
        #region CellFormatLongDate command
        
        /// <summary>
        /// Gets the CellFormatLongDateCommand
        /// </summary>
        /// <value>The CellFormatLongDateCommand.</value>
        public virtual ICommand CellFormatLongDateCommand
        {
            get
            {
                if (mCellFormatLongDateCommand == null)
                {
                    mCellFormatLongDateCommand = new RelayCommand((param) => this.DoApplyCellFormatFromMenu(MenuCellFormats.kCellFormatIDS_CELLFRMTLONGDT), (param) => this.CanApplyCellFomatFromMenu());
                    mCommands.Add(mCellFormatLongDateCommand);
                }

                return mCellFormatLongDateCommand;
            }
        }
        #endregion
        #region CellFormatTime command
        
        /// <summary>
        /// Gets the CellFormatTimeCommand
        /// </summary>
        /// <value>The CellFormatTimeCommand.</value>
        public virtual ICommand CellFormatTimeCommand
        {
            get
            {
                if (mCellFormatTimeCommand == null)
                {
                    mCellFormatTimeCommand = new RelayCommand((param) => this.DoApplyCellFormatFromMenu(MenuCellFormats.kCellFormatIDS_CELLFRMTTIME), (param) => this.CanApplyCellFomatFromMenu());
                    mCommands.Add(mCellFormatTimeCommand);
                }

                return mCellFormatTimeCommand;
            }
        }
        #endregion
        
        #region CellFormatPercentage command
        
        /// <summary>
        /// Gets the CellFormatPercentageCommand
        /// </summary>
        /// <value>The CellFormatPercentageCommand.</value>
        public virtual ICommand CellFormatPercentageCommand
        {
            get
            {
                if (mCellFormatPercentageCommand == null)
                {
                    mCellFormatPercentageCommand = new RelayCommand((param) => this.DoApplyCellFormatFromMenu(MenuCellFormats.kCellFormatIDS_CELLFRMTPRCNT), (param) => this.CanApplyCellFomatFromMenu());
                    mCommands.Add(mCellFormatPercentageCommand);
                }

                return mCellFormatPercentageCommand;
            }
        }
        #endregion
        
        #region CellFormatFraction command
        
        /// <summary>
        /// Gets the CellFormatFractionCommand
        /// </summary>
        /// <value>The CellFormatFractionCommand.</value>
        public virtual ICommand CellFormatFractionCommand
        {
            get
            {
                if (mCellFormatFractionCommand == null)
                {
                    mCellFormatFractionCommand = new RelayCommand((param) => this.DoApplyCellFormatFromMenu(MenuCellFormats.kCellFormatIDS_CELLFRMTFRAC), (param) => this.CanApplyCellFomatFromMenu());
                    mCommands.Add(mCellFormatFractionCommand);
                }

                return mCellFormatFractionCommand;
            }
        }
        #endregion
        
        #region CellFormatScientific command
        
        /// <summary>
        /// Gets the CellFormatScientificCommand
        /// </summary>
        /// <value>The CellFormatScientificCommand.</value>
        public virtual ICommand CellFormatScientificCommand
        {
            get
            {
                if (mCellFormatScientificCommand == null)
                {
                    mCellFormatScientificCommand = new RelayCommand((param) => this.DoApplyCellFormatFromMenu(MenuCellFormats.kCellFormatIDS_CELLFRMTSCI), (param) => this.CanApplyCellFomatFromMenu());
                    mCommands.Add(mCellFormatScientificCommand);
                }

                return mCellFormatScientificCommand;
            }
        }
        #endregion
        
        #region CellFormatText command
        
        /// <summary>
        /// Gets the CellFormatTextCommand
        /// </summary>
        /// <value>The CellFormatTextCommand.</value>
        public virtual ICommand CellFormatTextCommand
        {
            get
            {
                if (mCellFormatTextCommand == null)
                {
                    mCellFormatTextCommand = new RelayCommand((param) => this.DoApplyCellFormatFromMenu(MenuCellFormats.kCellFormatIDS_CELLFRMTTEXT), (param) => this.CanApplyCellFomatFromMenu());
                    mCommands.Add(mCellFormatTextCommand);
                }

                return mCellFormatTextCommand;
            }
        }
        #endregion
        
        #endregion
        #region ReplaceRow command
        
        /// <summary>
        /// Gets the ReplaceRowCommand
        /// </summary>
        /// <value>The ReplaceRowCommand.</value>
        public virtual ICommand ReplaceRowCommand
        {
            get
            {
                if (mReplaceRowCommand == null)
                {
                    mReplaceRowCommand = new RelayCommand((param) => this.DoReplaceRow(), (param) => this.CanReplaceRow());
                    mCommands.Add(mReplaceRowCommand);
                }

                return mReplaceRowCommand;
            }
        }
        
        /// <summary>
        /// Asks for confirmation and on Yes sends the replace-row command with the selection's
        /// start row; the grid is refocused either way.
        /// </summary>
        protected virtual void DoReplaceRow()
        {
            int mesRes = mHost.CallMessageBox(MsgBoxDataPadTitle,
                                  MsgBoxReplaceRow,
                                  MessageBoxFlags.kStyleYesNo | MessageBoxFlags.kStyleInfo,
                                  0);

            if (mesRes == (int)MessageBoxFlags.kIDYes)
                mHost.OnExecuteCommand(DataPadCommands.kCommandReplaceRow, CurrentGrid.CellSelection.StartRow);
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        /// <summary>
        /// Needs a single-row selection with non-negative start row and start column, then asks the
        /// host. The &amp;&amp; short-circuits: StartRow 3 with EndRow 5 gives false without
        /// calling the host; StartRow 3 with EndRow 3 depends on the host's answer.
        /// </summary>
        protected virtual bool CanReplaceRow()
        {
            if ( CurrentGrid.CellSelection.StartRow >= 0
                && CurrentGrid.CellSelection.StartColumn >= 0
                && CurrentGrid.CellSelection.EndRow == CurrentGrid.CellSelection.StartRow
                && mHost.LabChartHasSelection())
                return true;
            else
                return false;
        }
        #endregion
        
        #region RecalculateSelection command
        
        /// <summary>
        /// Gets the RecalculateSelectionCommand
        /// </summary>
        /// <value>The RecalculateSelectionCommand.</value>
        public virtual ICommand RecalculateSelectionCommand
        {
            get
            {
                if (mRecalculateSelectionCommand == null)
                {
                    mRecalculateSelectionCommand = new RelayCommand((param) => this.DoRecalculateSelection(), (param) => this.CanRecalculateSelection());
                    mCommands.Add(mRecalculateSelectionCommand);
                }

                return mRecalculateSelectionCommand;
            }
        }
        
        /// <summary>
        /// Asks for confirmation and on Yes sends the recalculate-by-row command; only the
        /// selection's start row is sent.
        /// </summary>
        protected virtual void DoRecalculateSelection()
        {
            int mesRes = mHost.CallMessageBox(MsgBoxDataPadTitle,
                                  MsgBoxUpdateSelCells,
                                  MessageBoxFlags.kStyleYesNo | MessageBoxFlags.kStyleInfo,
                                  0);

            if (mesRes == (int)MessageBoxFlags.kIDYes)
                mHost.OnExecuteCommand(DataPadCommands.kCommandRecalcByRow, CurrentGrid.CellSelection.StartRow);
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        /// <summary>
        /// The host is asked only when a selection is active on the data sheet; otherwise false.
        /// </summary>
        protected virtual bool CanRecalculateSelection()
        {
            if (IsSelectionActive && WorkSheet == WPFControlsIConstants.kDPDataPadSheetIdx)
                return mHost.SelectionContainsLCSelInfo();

            return false;
        }
        #endregion
        
        #region RecalculateAll command
        
        /// <summary>
        /// Gets the RecalculateAllCommand
        /// </summary>
        /// <value>The RecalculateAllCommand.</value>
        public virtual ICommand RecalculateAllCommand
        {
            get
            {
                if (mRecalculateAllCommand == null)
                {
                    mRecalculateAllCommand = new RelayCommand((param) => this.DoRecalculateAll(), (param) => this.CanRecalculateAll());
                    mCommands.Add(mRecalculateAllCommand);
                }

                return mRecalculateAllCommand;
            }
        }
        
        /// <summary>
        /// Asks for confirmation and on Yes sends the recalculate-all command with -1 as its
        /// argument.
        /// </summary>
        protected virtual void DoRecalculateAll()
        {
            int mesRes = mHost.CallMessageBox(MsgBoxDataPadTitle,
                                  MsgBoxUpdateAllCells,
                                  MessageBoxFlags.kStyleYesNo | MessageBoxFlags.kStyleInfo,
                                  0);

            if (mesRes == (int)MessageBoxFlags.kIDYes)
                mHost.OnExecuteCommand(DataPadCommands.kCommandRecalcAll, -1);
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        /// <summary>
        /// Enabled only on the data sheet.
        /// </summary>
        protected virtual bool CanRecalculateAll()
        {
            return WorkSheet == WPFControlsIConstants.kDPDataPadSheetIdx;
        }
        #endregion
        
        #region AutoAddTitles command
        
        /// <summary>
        /// Gets the AutoAddTitlesCommand
        /// </summary>
        /// <value>The AutoAddTitlesCommand.</value>
        public virtual ICommand AutoAddTitlesCommand
        {
            get
            {
                if (mAutoAddTitlesCommand == null)
                {
                    mAutoAddTitlesCommand = new RelayCommand((param) => this.DoAutoAddTitles(), (param) => this.CanAutoAddTitles());
                    mCommands.Add(mAutoAddTitlesCommand);
                }

                return mAutoAddTitlesCommand;
            }
        }
        
        /// <summary>
        /// Finds the auto-add item the same way RefreshMenuItems does and sends its IsChecked value
        /// to the host as a set or clear command. The item's check state decides the outcome here,
        /// while RefreshMenuItems copies the host's value back into the item.
        /// </summary>
        protected virtual void DoAutoAddTitles()
        {
            MenuItemViewModel autoAddTitleMenuItem = null;
            //Find the one menu item we had to tweak for auto add titles.
            for (int i = 0; i < DataPadToolbarAddBtnContextMenuItems.Count(); i++)
            {
                autoAddTitleMenuItem = DataPadToolbarAddBtnContextMenuItems[i] as MenuItemViewModel;
                if (autoAddTitleMenuItem != null && autoAddTitleMenuItem.Header == MenuItemAutoAddTitles)
                    break;
            }

            if (autoAddTitleMenuItem == null)
                return;

            // Checked sends the set command and unchecked the clear command, both with -1 as the
            // argument.
            if (autoAddTitleMenuItem.IsChecked)
                mHost.OnExecuteCommand(DataPadCommands.kCommandSetAutoAddTitleCheck, -1);
            else
                mHost.OnExecuteCommand(DataPadCommands.kCommandClearAutoAddTitleCheck, -1);
        }
        
        protected virtual bool CanAutoAddTitles()
        {
            return true;
        }
        #endregion
        
        #region AddTitles command
        
        /// <summary>
        /// Gets the AddTitlesCommand
        /// </summary>
        /// <value>The AddTitlesCommand.</value>
        public virtual ICommand AddTitlesCommand
        {
            get
            {
                if (mAddTitlesCommand == null)
                {
                    mAddTitlesCommand = new RelayCommand((param) => this.DoAddTitles(), (param) => this.CanAddTitles());
                    mCommands.Add(mAddTitlesCommand);
                }

                return mAddTitlesCommand;
            }
        }
        
        /// <summary>
        /// Sends add-titles with the selection's start row, then refocuses the grid.
        /// </summary>
        protected virtual void DoAddTitles()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandAddTitles, CurrentGrid.CellSelection.StartRow);
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        /// <summary>
        /// Adding titles and adding a blank row are both limited to the data sheet.
        /// </summary>
        protected virtual bool CanAddTitles()
        {
            return WorkSheet == WPFControlsIConstants.kDPDataPadSheetIdx;
        }
        #endregion
        
        #region AddBlankRow command
        
        /// <summary>
        /// Gets the AddBlankRowCommand
        /// </summary>
        /// <value>The AddBlankRowCommand.</value>
        public virtual ICommand AddBlankRowCommand
        {
            get
            {
                if (mAddBlankRowCommand == null)
                {
                    mAddBlankRowCommand = new RelayCommand((param) => this.DoAddBlankRow(), (param) => this.CanAddBlankRow());
                    mCommands.Add(mAddBlankRowCommand);
                }

                return mAddBlankRowCommand;
            }
        }
        
        /// <summary>
        /// Sends add-blank-row with the selection's start row, then refocuses the grid.
        /// </summary>
        protected virtual void DoAddBlankRow()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandAddBlankRow, CurrentGrid.CellSelection.StartRow);
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        protected virtual bool CanAddBlankRow()
        {
            return WorkSheet == WPFControlsIConstants.kDPDataPadSheetIdx;
        }
        #endregion
        
        #region ShowHelp command
        
        /// <summary>
        /// Gets the ShowHelpCommand
        /// </summary>
        /// <value>The ShowHelpCommand.</value>
        public virtual ICommand ShowHelpCommand
        {
            get
            {
                if (mShowHelpCommand == null)
                {
                    mShowHelpCommand = new RelayCommand((param) => this.DoShowHelp(), (param) => this.CanShowHelp());
                    mCommands.Add(mShowHelpCommand);
                }

                return mShowHelpCommand;
            }
        }
        
        /// <summary>
        /// Sends the help command with -1 as its argument and refocuses the grid.
        /// </summary>
        protected virtual void DoShowHelp()
        {
            mHost.OnExecuteCommand(DataPadCommands.kCommandShowHelp, -1);
            if (CurrentGrid != null) CurrentGrid.View.FocusGrid();
        }
        
        protected virtual bool CanShowHelp()
        {
            return true;
        }
        #endregion
        
        #region CommitEdit command
        
        /// <summary>
        /// Gets the CommitEditCommand
        /// </summary>
        /// <value>The CommitEditCommand.</value>
        public virtual ICommand CommitEditCommand
        {
            get
            {
                if (mCommitEditCommand == null)
                {
                    mCommitEditCommand = new RelayCommand((param) => this.DoCommitEdit(), (param) => this.CanCommitEdit());
                    mCommands.Add(mCommitEditCommand);
                }

                return mCommitEditCommand;
            }
        }
        
        /// <summary>
        /// Does nothing unless the current grid is editing; after committing, focus goes back to
        /// the grid.
        /// </summary>
        protected virtual void DoCommitEdit()
        {
            if ((CurrentGrid != null) && CurrentGrid.Editing)
            {
                CurrentGrid.CommitEdit();
                CurrentGrid.View.FocusGrid();
            }
        }
        
        /// <summary>
        /// Always enabled; the editing check is made inside DoCommitEdit.
        /// </summary>
        protected virtual bool CanCommitEdit()
        {
            return true;
        }
        #endregion
        
        #region CancelEdit command
        
        /// <summary>
        /// Gets the CancelEditCommand
        /// </summary>
        /// <value>The CancelEditCommand.</value>
        public virtual ICommand CancelEditCommand
        {
            get
            {
                if (mCancelEditCommand == null)
                {
                    mCancelEditCommand = new RelayCommand((param) => this.DoCancelEdit(), (param) => this.CanCancelEdit());
                    mCommands.Add(mCancelEditCommand);
                }

                return mCancelEditCommand;
            }
        }
        
        /// <summary>
        /// Discards the pending edit through AbortEdit, only while editing, and refocuses the grid.
        /// </summary>
        protected virtual void DoCancelEdit()
        {
            if ((CurrentGrid != null) && CurrentGrid.Editing)
            {
                CurrentGrid.AbortEdit();
                CurrentGrid.View.FocusGrid();
            }
        }
        
        protected virtual bool CanCancelEdit()
        {
            return true;
        }
        #endregion
        #endregion // Commands
    }
}
