/*
 * Checks the grid parts that need no WPF: SSGridData over an in-process SpreadsheetEngine, the
 * static cell-reference helpers and the pixel map. The test class is itself the IRefreshable grid
 * of each SSGridData, so mRefreshes counts the refreshes SSGridData asks for when the engine
 * changes. Data wraps the engine in a callback block for EngineHolder and hands the engine back,
 * so tests can write cells behind SSGridData.
 */
using System;
using SpreadsheetInterface;
using WPFControlInterop;
using WPFControls;
using Xunit;

namespace Tests
{
	// The grid parts that load without the WPF presentation assemblies (the grid and selection
	// view models hold WPF types, so they cannot load here).
	public unsafe class GridTests : IRefreshable
	{
		private int mRefreshes;

		public void Refresh() { ++mRefreshes; }

		private SSGridData Data(out Engine.SpreadsheetEngine engine)
		{
			engine = new Engine.SpreadsheetEngine();
			SSGridData data = new SSGridData(new EngineHolder((ISpreadsheetEngine*)Ui.Callback(engine)));
			data.Grid = this;
			return data;
		}

		[Fact]
		public void SSGridDataAnswersFromTheEngineAndRefreshesTheGridOnItsEvents()
		{
			Engine.SpreadsheetEngine engine;
			SSGridData data = Data(out engine);
			engine.SetCell(1, 2, 3, "42");
			engine.SetCell(1, 4, 0, "=SUM(A1:A3)");
			// One refresh is expected per engine write: two writes give 2 refreshes.
			Assert.Equal(2, mRefreshes);
			Assert.Equal("42", data.GetCellValue(1, 2, 3, true));
			Assert.Equal("", data.GetCellFormula(1, 2, 3));
			Assert.Equal("=SUM(A1:A3)", data.GetCellFormula(1, 4, 0));
			// Sheet 1 has cells in columns 0 and 3 and is counted through column 3, giving 4;
			// sheet 0 has no cells.
			Assert.Equal(4, data.GetNumberOfUsedColumns(1));
			Assert.Equal(0, data.GetNumberOfUsedColumns(0));
			Assert.True(data.IsValidFormula(1, "=MAX(A1,(B2))"));
			Assert.False(data.IsValidFormula(1, "=MAX(A1"));

			data.OnViewClose();
			engine.SetCell(1, 0, 0, "x");
			// After OnViewClose the engine write refreshes nothing, and no observer remains.
			Assert.Equal(2, mRefreshes);
			Assert.Equal(0, engine.ObserverCount);
		}

		[Fact]
		public void SSGridDataGrowsAsAskedAndTrimsBackToTheInitialSizeAndTheUsedCells()
		{
			Engine.SpreadsheetEngine engine;
			SSGridData data = Data(out engine);
			Assert.Equal(WPFControlsIConstants.kDPinitialGridRows, data.GetNumberOfRows(0));
			data.AddRowPastEnd();
			data.AddRowsUpTo(6000);
			// Rows count from 0, so growing up to row 6000 gives 6001 rows.
			Assert.Equal(6001, data.GetNumberOfRows(0));
			Assert.True(data.RemoveUnusedRowsPast(5500));
			Assert.Equal(5500, data.GetNumberOfRows(0));
			Assert.True(data.RemoveUnusedRowsPast(10));
			Assert.False(data.RemoveUnusedRowsPast(10));
			engine.SetCell(0, 7000, 0, "far");
			// A write at row 7000 grows the grid through the engine event to 7001 rows.
			Assert.Equal(7001, data.GetNumberOfRows(0));

			data.AddColumnsUpTo(500);
			data.AddColumnPastEnd();
			Assert.Equal(WPFControlsIConstants.kDPMaxGridCols, data.GetNumberOfColumns(0));
			Assert.False(data.RemoveUnusedColsPast(3));
		}

		[Fact]
		public void CellReferencesConvertBothWays()
		{
			// Indexes are zero-based: row 11 is 12, and column 27 is AB, since A to Z are 0 to 25.
			Assert.Equal("AB12", RALDARENGridUtil.GetCellAsReference(11, 27));
			Assert.Equal("B3:D7", RALDARENGridUtil.GetCellRangeAsReference(2, 1, 6, 3));
			Assert.Equal(27, RALDARENGridUtil.AlphaToInt("AB"));
			int sr, sc, er, ec;
			Assert.True(RALDARENGridUtil.ReferenceAsCellRange("b3:d7", out sr, out sc, out er, out ec));
			Assert.Equal(new[] { 2, 1, 6, 3 }, new[] { sr, sc, er, ec });
			Assert.True(RALDARENGridUtil.ReferenceAsCellRange("C4", out sr, out sc, out er, out ec));
			Assert.Equal(new[] { 3, 2, 3, 2 }, new[] { sr, sc, er, ec });
			Assert.False(RALDARENGridUtil.ReferenceAsCell("12", out sr, out sc));
		}

		[Fact]
		public void ThePixelMapCountsResizedCells()
		{
			IADIGridDataPixMap map = new GridDataPixMap(20);
			// Cells start 20 pixels high, so pixel 65 lies in cell 3, which covers 60 to 79.
			Assert.Equal(3, map.PixToCell(65));
			Assert.True(map.SetCellExtent(1, 50));
			Assert.False(map.SetCellExtent(1, 50));
			// With cell 1 at 50, cell 3 starts at 20 + 50 + 20 = 90, and pixel 75 falls in cell 2,
			// which covers 70 to 89.
			Assert.Equal(90, map.CellTopLeftToPix(3));
			Assert.Equal(2, map.PixToCell(75));
			Assert.Equal(3, map.PixToCell(95));
			Assert.Equal(90, map.GetSizeOfFirstNCells(3));
			Assert.Equal(-1, map.PixToCell(-5));
		}
	}
}
