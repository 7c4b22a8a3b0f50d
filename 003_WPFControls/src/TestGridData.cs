namespace WPFControls
{
    /// <summary>
    /// Data for the test table view: a fixed 400 x 200 sheet whose cells show their own
    /// coordinates; it neither grows nor shrinks and has no formulas.
    /// </summary>
    class TestGridData : IADIGridDataSource
    {
        private IRefreshable mGrid;

        public IRefreshable Grid
        {
            get { return mGrid; }
            set { mGrid = value; }
        }

        public int GetNumberOfColumns(int sheet) { return 200; }
        public int GetNumberOfUsedColumns(int sheet) { return 200; }
        public int GetNumberOfRows(int sheet) { return 400; }

        public string GetCellValue(int sheet, int row, int column, bool formatted)
        {
            return RALDARENGridUtil.GetCellAsReference(row, column);
        }

        public string GetCellFormula(int sheet, int row, int column) { return ""; }
        public void AddRowPastEnd() { }
        public void AddRowsUpTo(int row) { }
        public void AddColumnPastEnd() { }
        public void AddColumnsUpTo(int col) { }
        public bool RemoveUnusedRowsPast(int row) { return false; }
        public bool RemoveUnusedColsPast(int col) { return false; }
        public bool IsValidFormula(int sheet, string text) { return false; }
        public void OnViewClose() { mGrid = null; }
    }
}
