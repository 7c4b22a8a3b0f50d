using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using WPFControlInterop;
using System.Windows.Media;

namespace WPFControls
{
    #region Interfaces

    /// <summary>
    /// Contains all the fields and methods required to implement a scrollable grid view
    /// This does not include editing or selection, though it does provide methods related
    /// to these tasks.
    /// </summary>
    public interface IADIGrid
    {
        /// <summary>
        /// Access the grid's data source 
        /// </summary>
        IADIGridDataSource DataSource { get; }

        /// <summary>
        /// Access the interop interface (see WPFControlInterop.IADIGridControlInterop)
        /// </summary>
        IADIGridControlInterop Interop { get; }

        /// <summary>
        /// Index-to-pixel transforms for rows and columns.
        /// Encapsulates row/column height and width, offset etc.
        /// </summary>
        IADIGridDataPixMap RowPixMap { get; }

        /// <summary>
        /// Index-to-pixel transforms for rows and columns.
        /// Encapsulates row/column height and width, offset etc.
        /// </summary>
        IADIGridDataPixMap ColPixMap { get; }

        /// <summary>
        /// The number of all actual rows as the the grid contains them.
        /// (this includes fixed rows and excludes unfixed rows that haven't been materialized).
        /// </summary>
        int NumberOfRows { get; }

        /// <summary>
        /// The number of all actual columns as the grid contains them.
        /// (this includes fixed columns and excludes unfixed columns that haven't been materialized).
        /// </summary>
        int NumberOfColumns { get; }

        /// <summary>
        /// The first row that is potentially unfixed
        /// </summary>
        int FirstUnfixedRow { get; }

        /// <summary>
        /// The first column that is potentially unfixed
        /// </summary>
        int FirstUnfixedColumn { get; }

        /// <summary>
        /// Given the row/column index in terms of the grid row/columns(as they are in DataSource),
        /// get the formatted string result out of the underlying data source to display in the
        /// grid.
        /// </summary>
        string GetCellValue(int r, int c, bool formatted);

        /// <summary>
        /// Same as above but returns underlying formula instead of formatted value
        /// </summary>
        string GetCellFormula(int r, int c);

        /// <summary>
        /// The height of the whole grid equals the height of the fixed rows plus the height of the data rows.
        /// </summary>
        double DataHeightInPixels { get; } // relative to origin (- fixed heights and scrolling)

        /// <summary>
        /// Data width in pixels, see corresponding row property for further information
        /// </summary>
        double DataWidthInPixels { get; } // relative to origin (- fixed widths and scrolling)

        /// <summary>
        /// Should be derived from the underlying data model, indicates the row/column index
        /// where actual data cells start(i.e. after fixed row/columns).
        /// Is +ve if there are fixed rows.
        /// </summary>
        int FixedRowCount { get; } // should be derived from data model
        /// <summary>
        /// Should be derived from the underlying data model, indicates the row/column index
        /// where actual data cells start(i.e. after fixed row/columns).
        /// Is +ve if there are fixed columns.
        /// </summary>
        int FixedColumnCount { get; } // should be derived from data model

        /// <summary>
        /// If there are fixed rows, this property returns their total height in pixels.
        /// This includes the column header height.
        /// </summary>
        double HeightOfFixedRows { get; } // the stuff at the top and right of the cells

        /// <summary>
        /// Does the grid allow sheet changes and edits?
        /// </summary>
        bool IsReadOnly { get; }

        #region Column Headers

        /// <summary>
        /// Get the text to display above the column. This depends on the value 
        /// of that column if there is only one cell column, depending on its alignment
        /// and depending on whether there are cells above it.
        /// </summary>
        /// <param name="colIdx">column index in grid terms</param>
        /// <param name="smallerThan">allowable width to display</param>
        /// <returns>string to display in column header</returns>
        string GetColumnHeaderText(int colIdx, string smallerThan);

        /// <summary>
        /// Get the height of the column header. This depends on the number of cell rows for the given column
        /// and whether there are any values above the first cell row.
        /// </summary>
        double ColumnHeaderHeight { get; }
        #endregion

        #region Selection
        /// <summary>
        /// The current cell selection as a range(straightforward rectangle)
        /// </summary>
        IADIGridSelectionViewModel CellSelection { get; }

        /// <summary>
        /// Manipulating the formula editor's selection.
        /// </summary>
        IADIGridSelectionViewModel FormulaSelection { get; }

        /// <summary>
        /// Handle the mouse clicking on a/the cell at the specified point(mouse is already up).
        /// </summary>
        void CellSelected(int r, int c);

        /// <summary>
        /// The first currently visible row of the active selection.
        /// </summary>
        int CellSelectionVisibleX { get; }
        /// <summary>
        /// The first currently visible col of the active selection.
        /// </summary>
        int CellSelectionVisibleY { get; }

        /// <summary>
        /// The current row of the editable cell.
        /// </summary>
        int FocusCellVisibleX { get; }
        /// <summary>
        /// The current col of the editable cell.
        /// </summary>
        int FocusCellVisibleY { get; }
        #endregion

        #region Scrolling

        /// <summary>
        /// Whether the selection highlight displays covering all columns.
        /// </summary>
        bool RowSelect { get; }

        /// <summary>
        /// Current vertical offset between the data area (rows) and the view
        /// </summary>
        double ScrollVerticalOffset { get; set; }

        /// <summary>
        /// Current horizontal offset between the data area (columns) and the view
        /// </summary>
        double ScrollHorizontalOffset { get; set; }

        /// <summary>
        /// Size of the panel area in the scroller, see the corresponding ScrollViewer properties for more information.
        /// </summary>
        double ScrollerActualWidth { get; set; }

        /// <summary>
        /// Size of the panel area in the scroller, see the corresponding ScrollViewer properties for more information.
        /// </summary>
        double ScrollerActualHeight { get; set; }

        /// <summary>
        /// Size of the panel area in the scroller, see the corresponding ScrollViewer properties for more information.
        /// This property adjusts for the presence of fixed panels.
        /// </summary>
        double EffectivePaneWidth { get; } // the part of the grid view control (cells) that is visible

        /// <summary>
        /// Size of the panel area in the scroller, see the corresponding ScrollViewer properties for more information.
        /// This property adjusts for the presence of fixed panels.
        /// </summary>
        double EffectivePaneHeight { get; }

        /// <summary>
        /// In terms of the grid's indices, the first visible row in the scroller (such that its
        /// bottom edge is visible).
        /// </summary>
        int FirstVisibleRow { get; }
        /// <summary>
        /// In terms of the grid's indices, the last visible row in the scroller (such that its
        /// bottom edge is visible).
        /// </summary>
        int LastVisibleRow { get; }

        /// <summary>
        /// In terms of the grid's indices, the first visible column in the scroller (such that its
        /// left edge is visible).
        /// </summary>
        int FirstVisibleColumn { get; }
        /// <summary>
        /// In terms of the grid's indices, the last visible column in the scroller (such that its
        /// left edge is visible).
        /// </summary>
        int LastVisibleColumn { get; }


        /// <summary>
        /// Scroll offset by the given delta
        /// </summary>
        void DeltaScrollX(double delta);
        /// <summary>
        /// Scroll offset by the given delta
        /// </summary>
        void DeltaScrollY(double delta);

        /// <summary>
        /// Scroll if the given client position is above the editing area, this is used
        /// during drag selection.
        /// </summary>
        void ScrollUpIfPosOutsideScrollbar(Point clientPos);
        /// <summary>
        /// Scroll if the given client position is below the editing area, this is used
        /// during drag selection.
        /// </summary>
        void ScrollDownIfPosOutsideScrollbar(Point clientPos);

        /// <summary>
        /// Shows the cell at row r and column c by changing the current offset.
        /// </summary>
        void EnsureCellVisible(int r, int c);
        /// <summary>
        /// Right-align the given row at r 
        /// </summary>
        void EnsureRowVisible(int r);

        #endregion

        #region Context Menu

        /// <summary>
        /// The items shown in the column header's context menu.
        /// </summary>
        ObservableCollection<IADIMenuItemViewModel> ColumnHeaderContextMenuItems { get; }

        #endregion

        bool CanHighlightSelectedColumns { get; }
        /// <summary>
        /// The index of the column marked by IndicateSetupColumn.
        /// </summary>
        int SetupColumn { get; }
    }

    /// <summary>
    /// Contains all the column header fields for a single column header
    /// </summary>
    public interface IADIGridColumnHeaderViewModel
    {
        /// <summary>
        /// Reference to the parent 
        /// </summary>
        RALDARENGridColumnHeadersViewModel Parent { get; set; }
        /// <summary>
        /// 0 based grid index - used by column headers view model to 
        /// create columns as needed. Not to be confused with the visible
        /// index that is used to position column headers.
        /// </summary>
        int ColumnIndex { get; } // 0-based grid index - to distinguish from visible index used for positioning
        /// <summary>
        /// This changes when columns scroll or are virtualised, while ColumnIndex stays fixed.
        /// </summary>
        int VisibleIndex { get; set; } // 0-based visible index - not logical
        /// <summary>
        /// The width the header text was last fitted to. It is compared on refresh because a
        /// binding only updates when the value actually changes.
        /// </summary>
        double WidthForLastTextUpdate { get; set; } // Since wpf only updates bindings if value changes
        void RefreshText();
        void RefreshPosition();
        void RefreshWidth();
        void RefreshIsSelected();
    }

    public interface IADIGridColumnHeadersView
    {
        void VirtualizeExtraButtonsIfNeeded();
    }

    public interface IADIGridColumnHeadersViewModel
    {
        double ColumnHeaderHeight { get; }
        void RefreshText();
        void RefreshPositions();
        void OnDataScrolled();
        bool CanSelect { get; set; }
    }

    /// <summary>
    /// Mechanism for converting rows and columns into pixels and vice versa.
    /// </summary>
    public interface IADIGridDataPixMap
    {
        /// <summary>
        /// Converts a pixel offset along one axis into a cell index on that axis. The parameter
        /// name is the same for rows and columns.
        /// </summary>
        int PixToCell(double y);
        /// <summary>
        /// The pixel offset of the leading edge of cell i, measured with the same origin that
        /// PixToCell uses.
        /// </summary>
        double CellTopLeftToPix(int i);
        double GetCellExtent(int i);
        /// <summary>
        /// The total extent of cells 0 through n - 1.
        /// </summary>
        double GetSizeOfFirstNCells(int n);
        /// <summary>
        /// Returns whether the new size was applied.
        /// </summary>
        bool SetCellExtent(int i, double size);
    }

    /// <summary>
    /// Provides the observer interface so that the grid can request
    /// refreshes. Implementors also provide information defining the 
    /// grid.
    /// </summary>
    public interface IADIGridDataSource
    {
        int GetNumberOfColumns(int sheet);
        int GetNumberOfUsedColumns(int sheet);
        int GetNumberOfRows(int sheet);
        string GetCellValue(int sheet, int row, int column, bool formatted);
        string GetCellFormula(int sheet, int row, int column);

        // for dynamic grids - get data as it is requested
        void AddRowPastEnd();
        /// <summary>
        /// Unlike IADIGridViewModel.AddRowsUpTo, this version adds the given row as well, so the
        /// two differ by one.
        /// </summary>
        void AddRowsUpTo(int row); // includes row
        void AddColumnPastEnd();
        void AddColumnsUpTo(int col); // includes col
        /// <summary>
        /// These methods report whether any rows or columns were removed.
        /// </summary>
        bool RemoveUnusedRowsPast(int row);
        bool RemoveUnusedColsPast(int col);

        bool IsValidFormula(int sheet, string text);

        void OnViewClose();

        /// <summary>
        /// The grid that the data source asks to refresh.
        /// </summary>
        IRefreshable Grid { get; set; }
    }

    /// <summary>
    /// Editing interface is separated because not required for read-only grids
    /// </summary>
    public interface IADIGridEditing
    {
        void BeginEditing();
        /// <summary>
        /// Supply edit position coordinates (relative to visible edit control)
        /// relating to the mouse position that triggered edit start.
        /// Used by some controls to position caret under the cursor(eg: cells, selected contents are kept)
        /// </summary>
        void BeginEditing_CaretAtPos(Point posRelEdit, Typeface typeface, double fontSize);
        void CommitEdit();
        /// <summary>
        /// Commits the edit and moves the focus on, as the Tab and Return keys do.
        /// </summary>
        void CommitEditAndMoveToNextCell(); // where tab and return medium through
        void AbortEdit();
        bool Editing { get; set; }
        /// <summary>
        /// Are we editing the specified cell? If so we can get the text.
        /// </summary>
        bool IsEditingFocusCell(int r, int c, out string text);
        bool IsEditCell(int r, int c);
        /// <summary>
        /// Set while a selection handle is being dragged. The adorners read it together with their
        /// own flag to decide whether a drag is in progress.
        /// </summary>
        bool CornerDragging { get; set; } 
    }

    public interface IADIGridHostView
    {
        object InsertFunctionString(object param);
    }
    /// <summary>
    /// Provides the low level access to the embedding application used
    /// to service grid requests.
    /// </summary>
    public interface IADIGridHostViewModel
    {
        ObservableCollection<IADIMenuItemViewModel> ColumnHeaderContextMenuItems { get; set; }
        ObservableCollection<IADIMenuItemViewModel> RowHeaderContextMenuItems { get; }
        ObservableCollection<IADIMenuItemViewModel> FixedCellsPanelContextMenuItems { get; }
        int NumberOfRows { get; }
        int NumberOfColumns { get; }
        string GetCellValue(int r, int c, bool formatted);
        void SetCellValue(int r, int c, string val);
        string GetCellFormula(int r, int c);
        int FixedRowCount { get; }
        int FixedColumnCount { get; }
        double ColumnHeaderHeight { get; }
        bool RowSelect { get; }
        IADIGridViewModel CurrentGrid { get; }
        string GetColumnHeaderText(int colIdx, string smallerThan);
        void RefreshSheets();
        bool FinishedCreating { get; }
        int WorkSheet { get; }
        string GetStringFromResource(string resId);
        /// <summary>
        /// The arguments are the selection bounds from before the resize, in the order row start,
        /// row end, column start, column end.
        /// </summary>
        void OnEndResizeSelection(int oldStartRow, int oldEndRow, int oldStartColumn, int oldEndColumn);
        void OnDelete();
        void OnDeleteOrClear();
        void OnSelectionChanged();
        bool CanBeginCellEdit(bool warnIfCannot);
        /// <summary>
        /// For deciding whether to allow editing a particular cell(or alternatively a range).
        /// Used for entering cell edit mode.
        /// </summary>
        bool IsCellEditable(int r, int c);
        /// <summary>
        /// This returns true when creating a formula. We hide the active indication
        /// when no cell/range appears highlighted (only valid for cells editor).
        /// Paints traces (on the formula editor bits).
        /// </summary>
        bool CellMode { get; }
        void OnEditChanged();
        System.Globalization.CultureInfo DefaultCulture { get; }
        System.Globalization.CultureInfo UserCulture { get; }
        bool ShowFormulae { get; set; }
    }

    /// <summary>
    /// Let's us implement grid control as simply as possible.
    /// </summary>
    public interface IADIGridSelectionViewModel
    {
        IADIGridViewModel Parent { get; set; }
        bool IsActive { get; }
        int StartColumn { get; set; }
        int EndColumn { get; set; }
        int StartRow { get; set; }
        int EndRow { get; set; }
        /// <summary>
        /// The end values before any adjustment made by the EndColumn and EndRow getters.
        /// </summary>
        int EndColumn_Raw { get; }
        int EndRow_Raw { get; }
        int Width { get; }
        int Height { get; }
        // Focus cell indexes - these are the bits that are drawn with an editable overlay.
        int FocusRow { get; set; }
        int FocusCol { get; set; }

        // Selection render methods - returns the left pixel offset given the selection start & offset
        double LeftPixel { get; }
        // Selection render methods - returns the top pixel offset given the selection start & offset
        double TopPixel { get; }  // rel to selection row panel top
        // Selection render methods - returns the top pixel offset relative to the grid row
        double TopPixelRelGridRow { get; } // rel to grid row

        // Focus cell render methods - returns the left pixel offset given the selection start & offset
        double FocusLeft { get; } // rel to selection col panel left
        // Focus cell render methods - returns the top pixel offset given the selection start & offset
        double FocusTop { get; }  // rel to selection row panel top


        // Selection Drag status
        bool SelDragging { get; set; }

        void Reset();
        /// <summary>
        /// Sets the selection from left, top, width and height. SetSilent does not raise change
        /// notifications, while SetNotify does.
        /// </summary>
        void SetSilent(int l, int t, int w, int h);
        void SetNotify(int l, int t, int w, int h);
        void SelectRows(int s, int e);
        void SelectWholeRows(int s, int e);
        void SelectColumns(int s, int e);
        void SelectWholeColumns(int s, int e);
        void DragColumnSelectionTo(int targetCol);
        void DragRowSelectionTo(int targetRow);
        void SetEnd(int r, int c);
        bool IsWithin(int r, int c);
        void SelectAll();

        /// <summary>
        /// Fixes the anchor cell for a handle drag, and the later drag updates measure from it.
        /// </summary>
        void SetDragBeginCell(int r, int c);

        int Sheet { get; set; }
        bool IsWholeColumn { get; }
        bool IsWholeRow { get; }
    }

    /// <summary>
    /// Interface (view) that provides byte level control tasks required occasionally
    /// by the view model.
    /// Environmental switches.
    /// </summary>
    public interface IADIGridView
    {
        void FocusGrid();
        void FocusEdit(int caretIdx, int selectedLength);
        /// <summary>
        /// This element captures the mouse during drag selection, while
        /// IDragSelectionTarget.GetMouseCaptureElem is used when resizing.
        /// </summary>
        FrameworkElement GetDragSelectMouseCaptureElem(); // This is used during drag selection, whereas GetMouseCaptureElem is used when resizing
        void FinishedDragSelection(); // This is called at the end of drag selection to allow the view to finalize what was selected
        void SetColumnHeaderCursor(GridCursorType type);

        void OnColumnHeaderClicked(int colIdx);

        void OnColumnHeaderDragOffStarted(int colIdx, int x, int y);
        void OnColumnHeaderDragOffDragging(int colIdx, int x, int y);
        void OnColumnHeaderDragOffEnded(int colIdx, int x, int y);

        void OnColumnResize(int colIdx, double horizontalChange);
        void OnFinishedColumnResize(int colIdx);

        void OnColumnHeaderRightMouseButtonUp(int colIdx);

        void OnDataScrolled();

        void UpdateCellsPanels();

        void AddInputBinding(ICommand command, InputGesture gest);
        void RemoveInputBindings();
        void RegenerateInputBindings();
    }

    /// <summary>
    /// The full grid view model, combining display, focus movement and editing.
    /// </summary>
    public interface IADIGridViewModel : IADIGrid, IADIModifyGrid, IADIGridEditing
    {
        IADIGridColumnHeaderViewModel CreateColumnHeaderViewModel();
        void NotifyOverlayPropertiesChanged();

        void OnSelChanged();

        void RefreshSelection();
        void EnsureSelectionVisible();

        void IndicateSetupColumn(int colIdx);
        void OnColumnResized(int colIdx);

        IRefreshable Refreshable { get; set; }

        void AddRowPastEnd();
        /// <summary>
        /// Adds rows up to, but not including given row.
        /// </summary>
        void AddRowsUpTo(int idx);
        /// <summary>
        /// In GUI rows, not file rows
        /// </summary>
        void RemoveUnusedRowsPast(int idx);

        void AddColumnPastEnd();
        void AddColumnsUpTo(int idx);
        void RemoveUnusedColumnsPast(int idx);

        bool FinishedCreating { get; }

        IADIGridView View { get; set; }
        double GetColumnHeaderWidth(int colIdx);
        void ColumnHeaderTextChanged(); // Calls RefreshColumnHeaderText on all column header view models
        IADIGridHostViewModel Parent { get; set; }
        /// <summary>
        /// These two convert grid indices into indices in the worksheet.
        /// </summary>
        int GetAbsoluteColumn(int c);
        int GetAbsoluteRow(int r);
        IDragSelectionTarget ColumnHeadersDragSelectTarget { get; }

        System.Globalization.CultureInfo DefaultCulture { get; }
        bool ChoosingFormulaRange { get; }
        bool IsActiveGrid { get; }
        bool CaretOverRangeParam { get; }
        void CommitSelection();
        /// <summary>
        /// The selection that mouse and keyboard actions currently change, which may be either the
        /// cell selection or the formula selection.
        /// </summary>
        IADIGridSelectionViewModel ActiveSelection { get; }
        /// <summary>
        /// Receives drag updates from both the cells panel and the selection handles.
        /// </summary>
        IDragSelectionTarget CellsPanelDragSelectTarget { get; }
        MouseOverElemType MouseOverElem { get; set; }
        MouseActionType CurrentMouseAction { get; set; }
        IADIGridColumnHeadersViewModel ColumnHeaders { get; set; }
        /// <summary>
        /// This returns true if the in-place edit control contains a valid formula,
        /// and it also determines the render styles of the editable overlay(for mixed-mode editing,
        /// embedding select an in-place editable grid when any range or cell is hovered over).
        /// </summary>
        bool IsEditTextValid { get; }

        void OnEndResizeSelection(int oldStartRow, int oldEndRow, int oldStartColumn, int oldEndColumn);

        void CreateInputBindings();

        ObservableCollection<IADIMenuItemViewModel> CellsPanelContextMenuItems { get; }
        void SelectAllCells();
    }

    /// <summary>
    /// Wrapper for WPF MenuItem required for XamlReadonlyReader.cs
    /// (which can't interpret implicit conversions to WPF types)
    /// </summary>
    public interface IADIMenuItemViewModel
    {
        string Header { get; set; }
        ICommand Command { get; }
    }

    public interface IADIModifyGrid
    {
        void SetFocusCell(int r, int c); // grid coords
        void SetFocusCell_DontScroll(int r, int c); // grid coords
        void MoveFocusCell(MoveDir dir, MoveExtent extent);
    }

    /// <summary>
    /// Provides a selection mechanism
    /// </summary>
    public interface IDragSelectionTarget
    {
        bool CanBeginDragSelect(object originalSource);

        void OnBeginDragSelect(Point pos);
        void OnBeginRangeDragSelect(Point pos);

        void OnEndDragSelect();

        /// <summary>
        /// The second point is the drag origin. Selection handles may move it so the selection
        /// grows from the opposite edge.
        /// </summary>
        void OnDragSelect(Point pos, Point posRelDragStart);

        FrameworkElement GetMouseCaptureElem(); // The element we capture the mouse on

        /// <summary>
        /// The visible scroll region in cells-panel coordinates. Positions outside it cause
        /// auto-scrolling during a drag.
        /// </summary>
        Rect ScrollAreaRect { get; }

        double ScrollHorizontalOffset { get; set; }

        double ScrollVerticalOffset { get; set; }
    }

    /// <summary>
    /// Provides the observer interface so that the grid can request
    /// refreshes. Objects that hold an instance of IADIGridDataSource
    /// will also expose this interface.
    /// </summary>
    public interface IRefreshable
    {
        void Refresh();
    }
    #endregion

    #region Enums
    public enum CellSelectionMode
    {
        Begin,
        Dragging,
        Finished
    }

    public enum GridCursorType
    {
        kCursorHeaderDefault,
        kCursorHeaderRightArrow,
        kCursorHeaderDownArrow,
        kCursorHeaderCross,
        kCursorHeaderHand,
        kCursorNone = kCursorHeaderDefault,
        BeginGridSelect = kCursorHeaderDownArrow,
        ClickableHeader = kCursorHeaderHand,
    };

    public enum MouseActionType
    {
        kMouseActionNone,
        kMouseActionDragRowSel,
        /// <summary>
        /// Set while a selection handle is being dragged, and reset to none when the mouse button
        /// is released.
        /// </summary>
        kMouseActionDragResizeSel
    }

    public enum MouseOverElemType
    {
        kMouseOverCells,
        /// <summary>
        /// Set whenever the pointer passes over a selection handle, even when no drag is in
        /// progress.
        /// </summary>
        kMouseOverSelectionAdorner,
        kMouseOverNone
    }

    public enum MoveDir
    {
        Left,
        Right,
        Up,
        Down
    }

    public enum MoveExtent // How far to move
    {
        Single, // Move 1 cell
        Page, // Move a page up/down
        Full  // Move to the far extent
    }

    public enum ScrolledEventType
    {
        ScrolledPastLastRow,
        ScrolledPastLastColumn
    }
    #endregion
}
