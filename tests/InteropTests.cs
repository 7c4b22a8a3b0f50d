/*
 * Checks that the DataPad and table-view interop wrappers pass queries and notifications through
 * to a host reached by a callback block, and that they stop once the view closes. TestViewHost
 * implements the host interfaces: each notification appends a line to Calls and each query returns
 * a fixed answer. Tests compare the return values and the whole Calls sequence. Ui.Callback wraps
 * the host in a GCHandle block that the wrapper constructors take as a native pointer. The last
 * test attaches the host as an EngineHolder's SinkObserver.
 */
using System;
using System.Collections.Generic;
using SpreadsheetInterface;
using WPFControlInterop;
using Xunit;

namespace Tests
{
	// The host's side of a DataPad and a table view, recording what reaches it and answering
	// from its own state.
	internal unsafe class TestViewHost : IDataPadHost, IWPFTableViewHost, ISSObserver
	{
		/// <summary>
		/// Entries are kept in call order, and tests compare the whole list.
		/// </summary>
		public List<string> Calls = new List<string>();

		private bool Log(string call) { Calls.Add(call); return true; }

		public void OnCallSetCellValue(string val, int row, int col) { Log("set " + val + " " + row + "," + col); }
		public void OnResizeSelection(int sheet, int startRow, int endRow, int startCol, int endCol) { Log("resize " + sheet + ":" + startRow + "-" + endRow + "," + startCol + "-" + endCol); }
		public void OnDeleteCellSelectionData() { Log("delete"); }
		public uint GetLCID() { return 1033; }
		public int GetCurrentWorksheet() { return 2; }
		public int GetNumberOfColumns() { return 12; }
		public void OnColumnResized(int col, double size) { Log("column " + col + " " + size); }
		public void OnRowInformationSelected(int row) { Log("row " + row); }
		public string GetDefaultPrintDescription() { return "print"; }
		public string GetFunctionListXML() { return "<functions/>"; }
		public string GetWorksheetListXML() { return "<sheets/>"; }
		public bool GetAutoAddTitles() { return true; }
		/// <summary>
		/// Answers depend on the arguments so that tests can tell the forwarded values apart: calc
		/// is on only in column 3, editing is refused in row 0, and a selection exists only in row
		/// 4.
		/// </summary>
		public bool IsColumnCalcOn(int sheet, int row, int col) { return col == 3; }
		public void SetColumnCalcOff(int col) { Log("calc off " + col); }
		public bool CanUserEditCell(int sheet, int row, int col) { return row > 0; }
		public int CallMessageBox(string title, string text, MessageBoxFlags flags, int helpContext) { Log(title + ": " + text + " " + (uint)flags); return (int)MessageBoxReturnCodes.kMB_IDYES; }
		public void OnExecuteCommand(DataPadCommands command, int param) { Log("command " + command + " " + param); }
		public void OnShowSupportDialog(SupportDialogs dialog, int col, int middle, int top) { Log("dialog " + dialog + " " + col + "," + middle + "," + top); }
		public void OnMoveDragMiniwindow(int col, int middle, int top) { Log("move " + col + "," + middle + "," + top); }
		public bool IsDataRowWithSelection(int row) { return row == 4; }
		public bool LabChartHasSelection() { return true; }
		public bool SelectionContainsLCSelInfo() { return false; }
		public void OnWorksheetTabClick(WorksheetTabs tab, int index) { Log("tab " + tab + " " + index); }
		public bool GetIsEditMode() { return false; }
		public void OnEditModeBtnClick(bool editMode) { Log("edit mode " + editMode); }
		public bool GetShowFormulae() { return true; }
		public void OnShowFormulaeBtnClick(bool show) { Log("formulae " + show); }
		public string GetAnyErrorText() { return "error"; }
		public string GetSelectionSummary() { return "sum"; }
		public string GetColumnHeaderText(int col, string shorterThan) { return "col" + col + shorterThan; }
		public void ClearAnyErrors() { Log("clear errors"); }

		/// <summary>
		/// Logs the event id, the flags and the row span as start-end.
		/// </summary>
		public void OnSSEvent(int eventId, int flags, int startRow, int endRow) { Log("event " + eventId + " " + flags + " " + startRow + "-" + endRow); }
	}

	/// <summary>
	/// xUnit makes a new instance for each test, so Calls starts empty every time.
	/// </summary>
	public unsafe class InteropTests
	{
		private readonly TestViewHost mHost = new TestViewHost();
		private readonly DataPadControlInterop mDataPad;

		public InteropTests()
		{
			mDataPad = new DataPadControlInterop((IDataPadControlCallback*)Ui.Callback(mHost));
		}

		[Fact]
		public void QueriesReturnTheHostsAnswers()
		{
			Assert.True(mDataPad.IsValid());
			Assert.Equal(1033u, ((IADIGridControlInterop)mDataPad).GetLCID());
			Assert.Equal(2, mDataPad.GetCurrentWorksheet());
			Assert.Equal(12, mDataPad.GetNumberOfColumns());
			Assert.Equal(new[] { "print", "<functions/>", "<sheets/>", "error", "sum", "col3<" },
				new[] { mDataPad.GetDefaultPrintDescription(), mDataPad.GetFunctionListXML(), mDataPad.GetWorksheetListXML(), mDataPad.GetAnyErrorText(), mDataPad.GetSelectionSummary(), mDataPad.GetColumnHeaderText(3, "<") });
			// The pairs in order: auto titles true; calc in column 3 true and in column 2 false;
			// editing row 0 false and row 1 true; data row 4 true; LC selection info false; edit
			// mode false; show formulae true.
			Assert.Equal(new[] { true, true, false, false, true, true, false, false, true },
				new[] { mDataPad.GetAutoAddTitles(), mDataPad.IsColumnCalcOn(0, 1, 3), mDataPad.IsColumnCalcOn(0, 1, 2), mDataPad.CanUserEditCell(0, 0, 1), mDataPad.CanUserEditCell(0, 1, 1),
					mDataPad.IsDataRowWithSelection(4), mDataPad.SelectionContainsLCSelInfo(), mDataPad.GetIsEditMode(), mDataPad.GetShowFormulae() });
			Assert.True(mDataPad.LabChartHasSelection());
			// A second callback block for the same host feeds the table-view wrapper.
			Assert.Equal(1033u, new WPFTableViewInterop((IWPFTableViewCallback*)Ui.Callback(mHost)).GetLCID());
		}

		[Fact]
		public void CommandsAndButtonsReachTheHostByName()
		{
			mDataPad.OnExecuteCommand(DataPadCommands.kCommandQuickDelete, 1);
			mDataPad.OnExecuteCommand(DataPadCommands.kCommandFormatCellsCategory, (int)MenuCellFormats.kCellFormatIDS_CELLFRMT_DIALOG);
			mDataPad.OnWorksheetTabClick(WorksheetTabs.kSheetInsertTab, 3);
			mDataPad.OnEditModeBtnClick(true);
			mDataPad.OnShowFormulaeBtnClick(false);
			mDataPad.OnColumnResized(2, 1.5);
			mDataPad.OnRowInformationSelected(7);
			mDataPad.SetColumnCalcOff(3);
			mDataPad.ClearAnyErrors();
			// The enum names come from the host's ToString of the forwarded values, so
			// kCommandQuickDelete arrives as kDeleteOrClear and kSheetInsertTab as
			// kWorkSheetTabAddNew. The number 1.5 is written in the current culture, so the
			// expected text assumes a dot as the decimal separator.
			Assert.Equal(new[] { "command kDeleteOrClear 1", "command kFormatCells 10", "tab kWorkSheetTabAddNew 3", "edit mode True", "formulae False", "column 2 1.5", "row 7", "calc off 3", "clear errors" }, mHost.Calls);
		}

		[Fact]
		public void TheMessageBoxTakesTheFlagsAndAnswersYes()
		{
			int answer = mDataPad.CallMessageBox("DataPad", "Sure?", MessageBoxFlags.kStyleYesNo | MessageBoxFlags.kStyleInfo, 0);
			// The host answers kMB_IDYES, and the wrapper's result is expected to equal kIDYes.
			Assert.Equal((int)MessageBoxFlags.kIDYes, answer);
			// Flags are logged as their uint value.
			Assert.Equal(new[] { "DataPad: Sure? 68" }, mHost.Calls);
		}

		[Fact]
		public void SupportDialogsAndTheMiniwindowReachTheHost()
		{
			// The -1 coordinates pass through unchanged.
			mDataPad.OnShowSupportDialog(SupportDialogs.kMiniwindow, 2, -1, -1);
			mDataPad.OnShowSupportDialog(SupportDialogs.kRenameColumnHeaderDlg, 4, 10, 20);
			mDataPad.OnMoveDragMiniwindow(2, 30, 40);
			Assert.Equal(new[] { "dialog kSupportDlgMiniWindow 2,-1,-1", "dialog kSupportDlgRenameColumn 4,10,20", "move 2,30,40" }, mHost.Calls);
		}

		[Fact]
		public void CellEditsGoThroughTheGridCallback()
		{
			// Used as a RALDARENGridControlInterop, the DataPad reaches the host through the grid
			// methods.
			RALDARENGridControlInterop grid = mDataPad;
			grid.OnCallSetCellValue("=A1", 3, 4);
			grid.OnResizeSelection(1, 2, 5, 0, 3);
			grid.OnDeleteCellSelectionData();
			Assert.Equal(new[] { "set =A1 3,4", "resize 1:2-5,0-3", "delete" }, mHost.Calls);
		}

		[Fact]
		public void AfterViewCloseNothingReachesTheHost()
		{
			mDataPad.OnViewClose();
			Assert.False(mDataPad.IsValid());
			mDataPad.OnExecuteCommand(DataPadCommands.kCommandCopy, 0);
			mDataPad.OnCallSetCellValue("x", 0, 0);
			Assert.Equal(0, mDataPad.GetCurrentWorksheet());
			Assert.Null(mDataPad.GetFunctionListXML());
			Assert.False(mDataPad.GetAutoAddTitles());
			// Once the view is closed, queries give default values (0, null, false) and no call
			// reaches the host.
			Assert.Empty(mHost.Calls);
		}

		[Fact]
		public void EngineHolderHandsEventsToItsSinkAndDisposingClosesTheView()
		{
			Engine.SpreadsheetEngine engine = new Engine.SpreadsheetEngine();
			EngineHolder holder = new EngineHolder((ISpreadsheetEngine*)Ui.Callback(engine));
			// No sink is set yet, so this write reaches nobody.
			engine.SetCell(0, 2, 1, "x");
			holder.SinkObserver = mHost;
			engine.SetCell(1, 6, 0, "y");
			Assert.Equal(new[] { "event 1 0 6-6" }, mHost.Calls);
			holder.Dispose();
			// Disposing detaches the holder from the engine.
			Assert.Equal(0, engine.ObserverCount);
		}
	}
}
