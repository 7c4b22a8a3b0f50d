using System;
using WPFControlInterop;

namespace WPFControls
{
    /// <summary>
    /// The grid's data source over the host's spreadsheet engine: cell text and formulas come
    /// from the engine, the grid's extent grows and shrinks as the grid asks (never below the
    /// initial size or the engine's used cells), and each engine event refreshes the grid.
    /// </summary>
    public class SSGridData : IADIGridDataSource, ISSObserver
    {
        private EngineHolder mEngine;
        private IRefreshable mGrid;
        private int mRows = WPFControlsIConstants.kDPinitialGridRows;
        private int mColumns = WPFControlsIConstants.kDPinitialGridCols;

        public SSGridData(EngineHolder engine)
        {
            mEngine = engine;
            mEngine.SinkObserver = this;
        }

        public IRefreshable Grid
        {
            get { return mGrid; }
            set { mGrid = value; }
        }

        public unsafe int GetNumberOfColumns(int sheet)
        {
            return Math.Max(mColumns, mEngine.Engine->GetNumberOfUsedColumns(sheet));
        }

        public unsafe int GetNumberOfUsedColumns(int sheet)
        {
            return mEngine.Engine->GetNumberOfUsedColumns(sheet);
        }

        public unsafe int GetNumberOfRows(int sheet)
        {
            return Math.Max(mRows, mEngine.Engine->GetNumberOfUsedRows(sheet));
        }

        public unsafe string GetCellValue(int sheet, int row, int column, bool formatted)
        {
            return mEngine.Engine->GetCellText(sheet, row, column, formatted);
        }

        public unsafe string GetCellFormula(int sheet, int row, int column)
        {
            return mEngine.Engine->GetCellFormula(sheet, row, column);
        }

        public void AddRowPastEnd()
        {
            ++mRows;
        }

        public void AddRowsUpTo(int row)
        {
            mRows = Math.Max(mRows, row + 1);
        }

        public void AddColumnPastEnd()
        {
            mColumns = Math.Min(mColumns + 1, WPFControlsIConstants.kDPMaxGridCols);
        }

        public void AddColumnsUpTo(int col)
        {
            mColumns = Math.Max(mColumns, Math.Min(col + 1, WPFControlsIConstants.kDPMaxGridCols));
        }

        /// <summary>
        /// Drops the rows from row on, down to the initial count; rows the engine uses still show.
        /// </summary>
        public bool RemoveUnusedRowsPast(int row)
        {
            int rows = Math.Max(row, WPFControlsIConstants.kDPinitialGridRows);
            if (rows >= mRows)
                return false;
            mRows = rows;
            return true;
        }

        public bool RemoveUnusedColsPast(int col)
        {
            int columns = Math.Max(col, WPFControlsIConstants.kDPinitialGridCols);
            if (columns >= mColumns)
                return false;
            mColumns = columns;
            return true;
        }

        public unsafe bool IsValidFormula(int sheet, string text)
        {
            return mEngine.Engine->IsValidFormula(sheet, text);
        }

        /// <summary>
        /// The view is going: the engine stops sending events and the grid is let go.
        /// </summary>
        public void OnViewClose()
        {
            mEngine.Dispose();
            mGrid = null;
        }

        public void OnSSEvent(Int32 eventId, Int32 flags, Int32 startRow, Int32 endRow)
        {
            if (mGrid != null)
                mGrid.Refresh();
        }
    }
}
