// Stands in for the native application: the DataPad side that the WPF DataPad view calls back
// into, and the table view's, which asks part of it. Cell edits go into the spreadsheet engine
// stand-in; every other request is printed.
using System;
using WPFControlInterop;
using WPFControls;

namespace Host
{
	internal class DataPadHost : IDataPadHost, IWPFTableViewHost
	{
		private readonly Engine.SpreadsheetEngine mEngine;
		private int mSheet;
		private bool mEditMode = true;
		private bool mShowFormulae;
		private bool mAutoAddTitles;

		public DataPadHost(Engine.SpreadsheetEngine engine)
		{
			mEngine = engine;
		}

		public void OnCallSetCellValue(string val, int row, int col)
		{
			Console.WriteLine("set cell " + mSheet + ":" + row + "," + col + " to " + val);
			mEngine.SetCell(mSheet, row, col, val);
		}

		public void OnResizeSelection(int sheet, int startRow, int endRow, int startCol, int endCol) { Console.WriteLine("selection resized on sheet " + sheet); }
		public void OnDeleteCellSelectionData() { Console.WriteLine("delete selected cells"); }
		public uint GetLCID() { return 1033; }
		public int GetCurrentWorksheet() { return mSheet; }
		public int GetNumberOfColumns() { return Math.Max(4, mEngine.GetNumberOfUsedColumns(mSheet)); }
		public void OnColumnResized(int col, double size) { Console.WriteLine("column " + col + " resized to " + size); }
		public void OnRowInformationSelected(int row) { Console.WriteLine("row " + row + " information"); }
		public string GetDefaultPrintDescription() { return "DataPad"; }
		public string GetFunctionListXML()
		{
			return "<functions><function name=\"SUM(number1, number2)\" id=\"" + FormulaTipId.SUM + "\" categoryid=\"" + FormulaCategoryId.MathAndTrig + "\"/>"
				+ "<function name=\"AVERAGE(number1, number2)\" id=\"" + FormulaTipId.AVERAGE + "\" categoryid=\"" + FormulaCategoryId.Statistical + "\"/></functions>";
		}
		public string GetWorksheetListXML() { return "<sheets><sheet id=\"0\"/><sheet id=\"1\" name=\"Sheet1\"/></sheets>"; }
		public bool GetAutoAddTitles() { return mAutoAddTitles; }
		public bool IsColumnCalcOn(int sheet, int row, int col) { return false; }
		public void SetColumnCalcOff(int col) { Console.WriteLine("column " + col + " calculation off"); }
		public bool CanUserEditCell(int sheet, int row, int col) { return true; }

		public int CallMessageBox(string title, string text, MessageBoxFlags flags, int helpContext)
		{
			Console.WriteLine("message box " + title + ": " + text + " (answered yes)");
			return (int)MessageBoxReturnCodes.kMB_IDYES;
		}

		public void OnExecuteCommand(DataPadCommands command, int param)
		{
			Console.WriteLine("command " + command + " " + param);
			if (command == DataPadCommands.kAutoAddTitleChkd || command == DataPadCommands.kAutoAddTitleUnchkd)
				mAutoAddTitles = command == DataPadCommands.kAutoAddTitleChkd;
		}

		public void OnShowSupportDialog(SupportDialogs dialog, int col, int middle, int top) { Console.WriteLine("show " + dialog + " for column " + col); }
		public void OnMoveDragMiniwindow(int col, int middle, int top) { Console.WriteLine("move miniwindow to column " + col); }
		public bool IsDataRowWithSelection(int row) { return false; }
		public bool LabChartHasSelection() { return false; }
		public bool SelectionContainsLCSelInfo() { return false; }

		public void OnWorksheetTabClick(WorksheetTabs tab, int index)
		{
			Console.WriteLine("worksheet tab " + tab + " " + index);
			mSheet = index;
		}

		public bool GetIsEditMode() { return mEditMode; }
		public void OnEditModeBtnClick(bool editMode) { mEditMode = editMode; Console.WriteLine("cell mode " + editMode); }
		public bool GetShowFormulae() { return mShowFormulae; }
		public void OnShowFormulaeBtnClick(bool show) { mShowFormulae = show; Console.WriteLine("show formulae " + show); }
		public string GetAnyErrorText() { return ""; }
		public string GetSelectionSummary() { return ""; }
		public string GetColumnHeaderText(int col, string shorterThan) { return "Column " + (col + 1); }
		public void ClearAnyErrors() { }
	}
}
