using System;
using System.Runtime.InteropServices;
using WPFControlInterop;

/// <summary>
/// What the host's grid side does for any grid view: cell edits and selection changes.
/// </summary>
public interface IADIGridHost
{
    void OnCallSetCellValue(string val, int row, int col);
    void OnResizeSelection(int sheet, int startRow, int endRow, int startCol, int endCol);
    void OnDeleteCellSelectionData();
}

/// <summary>
/// Native grid callback block: Host is a GCHandle, stored as int, to the host's IADIGridHost.
/// The DataPad and table view blocks start with the same slot, so a pointer to either is also a
/// pointer to this block, as a derived native class is to its base.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IADIGridControlCallback
{
    public int Host;

    private IADIGridHost Target
    {
        get { return (IADIGridHost)GCHandle.FromIntPtr(new IntPtr(Host)).Target; }
    }

    public void OnCallSetCellValue(string val, int row, int col) { Target.OnCallSetCellValue(val, row, col); }
    public void OnResizeSelection(int sheet, int startRow, int endRow, int startCol, int endCol) { Target.OnResizeSelection(sheet, startRow, endRow, startCol, endCol); }
    public void OnDeleteCellSelectionData() { Target.OnDeleteCellSelectionData(); }
}

/// <summary>
/// What the host does for a DataPad view.
/// </summary>
public interface IDataPadHost : IADIGridHost
{
    uint GetLCID();
    int GetCurrentWorksheet();
    int GetNumberOfColumns();
    void OnColumnResized(int col, double size);
    void OnRowInformationSelected(int row);
    string GetDefaultPrintDescription();
    string GetFunctionListXML();
    string GetWorksheetListXML();
    bool GetAutoAddTitles();
    bool IsColumnCalcOn(int sheet, int row, int col);
    void SetColumnCalcOff(int col);
    bool CanUserEditCell(int sheet, int row, int col);
    int CallMessageBox(string title, string text, MessageBoxFlags flags, int helpContext);
    void OnExecuteCommand(DataPadCommands command, int param);
    void OnShowSupportDialog(SupportDialogs dialog, int col, int middle, int top);
    void OnMoveDragMiniwindow(int col, int middle, int top);
    bool IsDataRowWithSelection(int row);
    bool LabChartHasSelection();
    bool SelectionContainsLCSelInfo();
    void OnWorksheetTabClick(WorksheetTabs tab, int index);
    bool GetIsEditMode();
    void OnEditModeBtnClick(bool editMode);
    bool GetShowFormulae();
    void OnShowFormulaeBtnClick(bool show);
    string GetAnyErrorText();
    string GetSelectionSummary();
    string GetColumnHeaderText(int col, string shorterThan);
    void ClearAnyErrors();
}

/// <summary>
/// Native DataPad callback block; Host is a GCHandle to the host's IDataPadHost.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IDataPadControlCallback
{
    public int Host;

    private IDataPadHost Target
    {
        get { return (IDataPadHost)GCHandle.FromIntPtr(new IntPtr(Host)).Target; }
    }

    public uint GetLCID() { return Target.GetLCID(); }
    public int GetCurrentWorksheet() { return Target.GetCurrentWorksheet(); }
    public int GetNumberOfColumns() { return Target.GetNumberOfColumns(); }
    public void OnColumnResized(int col, double size) { Target.OnColumnResized(col, size); }
    public void OnRowInformationSelected(int row) { Target.OnRowInformationSelected(row); }
    public string GetDefaultPrintDescription() { return Target.GetDefaultPrintDescription(); }
    public string GetFunctionListXML() { return Target.GetFunctionListXML(); }
    public string GetWorksheetListXML() { return Target.GetWorksheetListXML(); }
    public bool GetAutoAddTitles() { return Target.GetAutoAddTitles(); }
    public bool IsColumnCalcOn(int sheet, int row, int col) { return Target.IsColumnCalcOn(sheet, row, col); }
    public void SetColumnCalcOff(int col) { Target.SetColumnCalcOff(col); }
    public bool CanUserEditCell(int sheet, int row, int col) { return Target.CanUserEditCell(sheet, row, col); }
    public int CallMessageBox(string title, string text, MessageBoxFlags flags, int helpContext) { return Target.CallMessageBox(title, text, flags, helpContext); }
    public void OnExecuteCommand(DataPadCommands command, int param) { Target.OnExecuteCommand(command, param); }
    public void OnShowSupportDialog(SupportDialogs dialog, int col, int middle, int top) { Target.OnShowSupportDialog(dialog, col, middle, top); }
    public void OnMoveDragMiniwindow(int col, int middle, int top) { Target.OnMoveDragMiniwindow(col, middle, top); }
    public bool IsDataRowWithSelection(int row) { return Target.IsDataRowWithSelection(row); }
    public bool LabChartHasSelection() { return Target.LabChartHasSelection(); }
    public bool SelectionContainsLCSelInfo() { return Target.SelectionContainsLCSelInfo(); }
    public void OnWorksheetTabClick(WorksheetTabs tab, int index) { Target.OnWorksheetTabClick(tab, index); }
    public bool GetIsEditMode() { return Target.GetIsEditMode(); }
    public void OnEditModeBtnClick(bool editMode) { Target.OnEditModeBtnClick(editMode); }
    public bool GetShowFormulae() { return Target.GetShowFormulae(); }
    public void OnShowFormulaeBtnClick(bool show) { Target.OnShowFormulaeBtnClick(show); }
    public string GetAnyErrorText() { return Target.GetAnyErrorText(); }
    public string GetSelectionSummary() { return Target.GetSelectionSummary(); }
    public string GetColumnHeaderText(int col, string shorterThan) { return Target.GetColumnHeaderText(col, shorterThan); }
    public void ClearAnyErrors() { Target.ClearAnyErrors(); }
}

/// <summary>
/// What the host does for a table view.
/// </summary>
public interface IWPFTableViewHost : IADIGridHost
{
    uint GetLCID();
}

/// <summary>
/// Native table view callback block; Host is a GCHandle to the host's IWPFTableViewHost.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IWPFTableViewCallback
{
    public int Host;

    private IWPFTableViewHost Target
    {
        get { return (IWPFTableViewHost)GCHandle.FromIntPtr(new IntPtr(Host)).Target; }
    }

    public uint GetLCID() { return Target.GetLCID(); }
}

/// <summary>
/// Native observer block the engine calls on each change; Sink is a GCHandle to the managed
/// ISSObserver that takes the events.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct SSObserver
{
    public int Sink;

    public void OnSSEvent(int eventId, int flags, int startRow, int endRow)
    {
        ((ISSObserver)GCHandle.FromIntPtr(new IntPtr(Sink)).Target).OnSSEvent(eventId, flags, startRow, endRow);
    }
}

namespace SpreadsheetInterface
{
    /// <summary>
    /// What the host's spreadsheet engine does for a view: its observers, and each sheet's
    /// cells (rows and columns from 0).
    /// </summary>
    public unsafe interface ISpreadsheetEngineHost
    {
        void AddObserver(SSObserver* observer);
        void RemoveObserver(SSObserver* observer);
        int GetNumberOfUsedRows(int sheet);
        int GetNumberOfUsedColumns(int sheet);
        string GetCellText(int sheet, int row, int col, bool formatted);
        string GetCellFormula(int sheet, int row, int col);
        bool IsValidFormula(int sheet, string text);
    }

    /// <summary>
    /// Native spreadsheet engine block; Host is a GCHandle to the host's ISpreadsheetEngineHost.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct ISpreadsheetEngine
    {
        public int Host;

        private ISpreadsheetEngineHost Target
        {
            get { return (ISpreadsheetEngineHost)GCHandle.FromIntPtr(new IntPtr(Host)).Target; }
        }

        public void AddObserver(SSObserver* observer) { Target.AddObserver(observer); }
        public void RemoveObserver(SSObserver* observer) { Target.RemoveObserver(observer); }
        public int GetNumberOfUsedRows(int sheet) { return Target.GetNumberOfUsedRows(sheet); }
        public int GetNumberOfUsedColumns(int sheet) { return Target.GetNumberOfUsedColumns(sheet); }
        public string GetCellText(int sheet, int row, int col, bool formatted) { return Target.GetCellText(sheet, row, col, formatted); }
        public string GetCellFormula(int sheet, int row, int col) { return Target.GetCellFormula(sheet, row, col); }
        public bool IsValidFormula(int sheet, string text) { return Target.IsValidFormula(sheet, text); }
    }
}
