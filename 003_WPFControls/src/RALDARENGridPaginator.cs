using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Security.Principal;

namespace WPFControls
{
    // Create a document paginator class for document printing and print preview.

    public class RALDARENGridPaginator : DocumentPaginator
    {
        #region member_fields

        // Source document to paginate.
        private RALDARENGrid _documentSource;

        // Collection of column definitions used to create the TableHeaderRow and TableRows.
        private System.Collections.ObjectModel.Collection<ColumnDefinition> _tableColumnDefinitions;

        /// <summary>
        /// Height of one data row, measured from the first data row of the sheet.
        /// </summary>
        private double _avgRowHeight;
        private double _availableHeight;
        private double _availableWidth;
        /// <summary>
        /// Data rows per printed page. This is one fewer than the number that fit in
        /// _availableHeight.
        /// </summary>
        private int _rowsPerPage;
        /// <summary>
        /// Row bands times column pages. It stays 0 when the sheet has no rows.
        /// </summary>
        private int _pageCount;

        /// <summary>
        /// -1 means no page range is set, and PageCount then reports the whole document.
        /// </summary>
        private int mLastPage = -1;
        /// <summary>
        /// How many pages wide the sheet is. Page p, shifted by FirstPage, prints row band p /
        /// mNumPagesForColumns and column strip p % mNumPagesForColumns.
        /// </summary>
        private int mNumPagesForColumns;

        private double mHeaderHeight;
        private double mFooterHeight;

        /// <summary>
        /// Offset added to every page number in GetPage, so a printed range starts at the right
        /// band and strip.
        /// </summary>
        private int mFirstPage;

        private Style mAlternatingRowBorderStyle;
        private Style mDocumentHeaderTextStyle;
        private Style mDocumentFooterTextStyle;
        private Style mTableCellTextStyle;
        private Style mTableHeaderTextStyle;
        private Style mTableHeaderBorderStyle;
        private Style mGridContainerStyle;

        private string mDocumentTitle;

        private Thickness mPageMargin;

        private Size mPageSize;
        #endregion

        #region ctor

        /// <summary>
        /// Initializes an instance of the <see cref="RALDARENGridPaginator" /> class.
        /// </summary>
        /// <param name="documentSource"></param>
        /// <param name="documentTitle"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageMargin"></param>
        public RALDARENGridPaginator(RALDARENGrid documentSource, string documentTitle, Size pageSize, Thickness pageMargin)
        {
            _tableColumnDefinitions = new System.Collections.ObjectModel.Collection<ColumnDefinition>();
            _documentSource = documentSource;
            _tableColumnDefinitions = new System.Collections.ObjectModel.Collection<ColumnDefinition>();

            _documentSource = documentSource;
            // Title, size and margin must be set before MeasureElements runs, because the header,
            // rows and available space are measured against them.
            DocumentTitle = documentTitle;
            PageSize = pageSize;
            PageMargin = pageMargin;

            // Calculates the values necessary to paginate the document.
            if (_documentSource != null)
                MeasureElements();
        }

        #endregion

        #region properties

        public Style AlternatingRowBorderStyle { get { return mAlternatingRowBorderStyle; } set { mAlternatingRowBorderStyle = value; } }
        public Style DocumentHeaderTextStyle { get { return mDocumentHeaderTextStyle; } set { mDocumentHeaderTextStyle = value; } }
        public Style DocumentFooterTextStyle { get { return mDocumentFooterTextStyle; } set { mDocumentFooterTextStyle = value; } }
        public Style TableCellTextStyle { get { return mTableCellTextStyle; } set { mTableCellTextStyle = value; } }
        public Style TableHeaderTextStyle { get { return mTableHeaderTextStyle; } set { mTableHeaderTextStyle = value; } }
        public Style TableHeaderBorderStyle { get { return mTableHeaderBorderStyle; } set { mTableHeaderBorderStyle = value; } }
        public Style GridContainerStyle { get { return mGridContainerStyle; } set { mGridContainerStyle = value; } }

        public string DocumentTitle { get { return mDocumentTitle; } set { mDocumentTitle = value; } }

        public Thickness PageMargin { get { return mPageMargin; } set { mPageMargin = value; } }

        public override Size PageSize { get { return mPageSize; } set { mPageSize = value; } }

        #endregion

        #region public_methods

        /// <summary>
        /// When overridden in a derived class, gets a value
        /// indicating whether <see cref="System.Windows.Documents.DocumentPaginator.PageCount" />
        /// is the total number of pages.
        /// </summary>
        /// <value></value>
        ///
        /// <returns>
        /// True if <see cref="System.Windows.Documents.DocumentPaginator.PageCount" />
        /// is the total number of pages, false if <see cref="System.Windows.Documents.DocumentPaginator.PageCount" />
        /// is only the number of pages currently formatted.
        /// </returns>
        public override bool IsPageCountValid
        {
            get
            {
                // All counting is done once in the constructor, so the count is final from the
                // start.
                return true;
            }
        }

        public int FirstPage
        {
            get { return (this.mFirstPage); }
            set { this.mFirstPage = value; }
        }

        public int LastPage
        {
            get { return (this.mLastPage); }
            set { this.mLastPage = value; }
        }

        /// <summary>
        /// When overridden in a derived class, gets a count of the number
        /// of pages currently formatted.
        /// </summary>
        /// <value></value>
        ///
        /// <returns>
        /// A count of the number of pages that have been formatted.
        /// </returns>
        public override int PageCount
        {
            get
            {
                // With a range set, the count covers it inclusively: FirstPage 2 and LastPage 4
                // give 3 pages.
                if (mLastPage == -1)
                    return this._pageCount;
                else
                    return ((1 + mLastPage) - mFirstPage);
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets the element being paginated.
        /// </summary>
        /// <value></value>
        ///
        /// <returns>
        /// The element that is being paginated.
        /// </returns>
        public override IDocumentPaginatorSource Source
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// When overridden in a derived class, returns the <see cref="System.Windows.Documents.DocumentPage" />
        /// for the specified page number.
        /// </summary>
        /// <param name="pageNumber">The zero-based page number of the document page that is needed.</param>
        /// <returns>
        /// The <see cref="System.Windows.Documents.DocumentPage" /> for the specified
        /// <paramref name="pageNumber" />, or <see cref="P:System.Windows.Documents.DocumentPage.Missing" />
        /// if there is no such <see cref="System.Windows.Documents.DocumentPage" />.
        /// </returns>
        public override DocumentPage GetPage(int pageNumber)
        {
            DocumentPage documentPage = null;

            IADIGridDataSource DataSource = _documentSource.VM.DataSource;
            int wksh = _documentSource.VM.Parent.WorkSheet;

            // A sheet shorter than one page still fills the first page; later row bands stop at
            // the sheet's last row.
            int numUserRows = Math.Max(DataSource.GetNumberOfRows(wksh), _rowsPerPage); // Atleast one page.

            int rowIdx;
            int startRow = 1;

            // Example: 2 column pages and 40 rows per page put page 3 in band 3 / 2 = 1, which is
            // rows 40 to 79, and in strip 3 % 2 = 1.
            int startRowofData = (((pageNumber + mFirstPage) / mNumPagesForColumns) * _rowsPerPage);
            int endRowofData = startRowofData + _rowsPerPage;

            int dispCol = (pageNumber + mFirstPage) % mNumPagesForColumns;

            // Each strip is _availableWidth pixels wide. With a width of 700, strip 1 covers
            // pixels 700 to 1400, and PixToCell turns these edges into a column range whose end is
            // excluded.
            double leftSide = _availableWidth * dispCol;
            int displayFirstColIdx = _documentSource.VM.ColPixMap.PixToCell(leftSide);
            int endColIdxExcl = _documentSource.VM.ColPixMap.PixToCell(leftSide + _availableWidth);

            // Grid row 0 holds the column headers, so data rows start at grid row 1.
            Grid tableHolder = CreateTable(true, displayFirstColIdx, endColIdxExcl) as Grid; // Top Grid that holds them build the columns.

            for (rowIdx = startRowofData; rowIdx < endRowofData && rowIdx < numUserRows; ++rowIdx)
            {
                if (startRow > 0)
                {
                    // Grid column 0 shows the 1-based sheet row number.
                    AddTableCell(tableHolder, (rowIdx + 1).ToString(), 0, startRow, displayFirstColIdx, 0, HorizontalAlignment.Center);

                    int colIdx;

                    for (colIdx = displayFirstColIdx; colIdx < endColIdxExcl; colIdx++)
                    {
                        // Data columns are shifted by one in the grid, because column 0 holds the
                        // row number.
                        AddTableCell(tableHolder, DataSource.GetCellValue(wksh, rowIdx, colIdx, true), colIdx, startRow, displayFirstColIdx, (colIdx - displayFirstColIdx + 1), HorizontalAlignment.Left);
                    }
                }

                ++startRow;
            }

            // Create the page that wraps all page elements.
            documentPage = ConstructPage(tableHolder, pageNumber);

            return documentPage;
        }

        #endregion

        #region private_methods

        /// <summary>
        /// Calculates the values necessary to perform document pagination.
        /// </summary>
        private void MeasureElements()
        {
            // The order matters. CreateTable fills _tableColumnDefinitions, which the temp header
            // row and temp data row copy when they are measured.
            double heightToSubtract = 0;

            // Measure & save header in document
            ContentControl header = new ContentControl();
            header.Content = CreateDocumentHeader();
            mHeaderHeight = MeasureHeight(header);
            heightToSubtract = mHeaderHeight;

            // Measure the footer.
            ContentControl footer = new ContentControl();
            footer.Content = CreateDocumentFooter(0);
            mFooterHeight = MeasureHeight(footer);
            heightToSubtract += mFooterHeight;

            // Measure the table (used to get the header height).
            ContentControl table = new ContentControl();
            // Columns 0 to 1 give the row-number column plus the first sheet column. Only the
            // header height is wanted here.
            table.Content = CreateTable(false, 0, 1);
            heightToSubtract += MeasureHeight(table);

            // Measure Temporary Table Header Row
            heightToSubtract += MeasureHeight(CreateTempHeaderRow());

            // Add the page margin to the heightToSubtract.
            heightToSubtract += (PageMargin.Bottom + PageMargin.Top);

            // Calculate the height available for data rows.
            _availableHeight = PageSize.Height - heightToSubtract;
            // This width is the page width inside the side margins, less the 30 below.
            _availableWidth = PageSize.Width - (PageMargin.Left + PageMargin.Right);

            // Subtract for grid rows that are fixed
            _availableWidth -= 30;

            // Measure a row to get an average row height.
            _avgRowHeight = MeasureHeight(CreateTempRow());

            // Calculate the number of rows per page.
            double rowsPerPage = Math.Floor(_availableHeight / _avgRowHeight) - 1;
            // A row height of 0 makes the quotient infinite. _rowsPerPage then keeps its value of
            // 0. Example: 900 available over 20 per row gives 45 - 1 = 44.
            if (!double.IsInfinity(rowsPerPage))
                _rowsPerPage = Convert.ToInt32(rowsPerPage);

            IADIGridDataSource DataSource = _documentSource.VM.DataSource;
            int wksh = _documentSource.VM.Parent.WorkSheet;

            int sheetNumRows = DataSource.GetNumberOfRows(wksh);
            int sheetNumCols = DataSource.GetNumberOfUsedColumns(wksh);

            // Calculate pages needed for columns
            mNumPagesForColumns = 1;
            // Total pixel width of the used columns divided by the strip width, rounded up. A
            // width of 2000 over 700 gives 3 column pages.
            if (sheetNumCols > 0)
                mNumPagesForColumns = Convert.ToInt32(Math.Ceiling(_documentSource.VM.ColPixMap.CellTopLeftToPix(sheetNumCols) / _availableWidth));

            // Example: 100 rows at 44 per page give 3 row bands, and with 3 column pages that
            // makes 9 pages.
            double docPageCount = sheetNumRows;

            // Calculate the number of pages in the document.
            if (docPageCount > 0)
                _pageCount = Convert.ToInt32(Math.Ceiling((double)docPageCount / rowsPerPage));

            _pageCount *= mNumPagesForColumns;
        }

        /// <summary>
        /// Creates a new DocumentPage to represent the passed in content, plus header and footer.
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private DocumentPage ConstructPage(Grid content, int pageNumber)
        {
            // Content is null only when there is no document source.
            if (content == null)
                return null;

            Grid page = new Grid();
            // Three auto-height rows hold the header, the table and the footer, from top to
            // bottom.
            this.AddGridRow(page, GridLength.Auto);
            this.AddGridRow(page, GridLength.Auto);
            this.AddGridRow(page, GridLength.Auto);

            ContentControl header = new ContentControl();

            // Create the document header
            header.Content = CreateDocumentHeader();
            page.Children.Add(header);

            // Add the data grid
            if (content != null)
            {
                content.SetValue(Grid.RowProperty, 1);
                page.Children.Add(content);
            }

            // Footer numbers are 1-based and count within the printed range, not from the sheet's
            // first page.
            ContentControl footer = new ContentControl();

            // Create the document footer
            footer.Content = CreateDocumentFooter(pageNumber + 1);
            footer.SetValue(Grid.RowProperty, 2);
            page.Children.Add(footer);

            // Measure & arrange the page parts.
            double pageWidth = PageSize.Width - (PageMargin.Left + PageMargin.Right);
            double pageHeight = PageSize.Height - (PageMargin.Top + PageMargin.Bottom);
            // The page is not in a visual tree, so it has to be measured and arranged here.
            // Otherwise the DocumentPage holds a visual with no layout. The top and left margins
            // become its offset.
            page.Measure(new Size(pageWidth, pageHeight));
            page.Arrange(new Rect(PageMargin.Left, PageMargin.Top, pageWidth, pageHeight));

            // Create the DocumentPage.
            return new DocumentPage(page);
        }

        private object CreateDocumentHeader()
        {
            Border headerArea = new Border();

            TextBlock header = new TextBlock();
            header.Style = DocumentHeaderTextStyle;
            header.TextTrimming = TextTrimming.CharacterEllipsis;
            header.Text = DocumentTitle;
            header.HorizontalAlignment = HorizontalAlignment.Center;
            // Set after Style, so these local values override any setters in the style.
            header.Height = 40;
            header.FontSize = 14;

            headerArea.Child = header;

            return headerArea;
        }

        /// <summary>
        /// Also called with 0 while measuring, before _pageCount is known. Only its height is used
        /// then.
        /// </summary>
        private object CreateDocumentFooter(int pageNumber)
        {
            Grid footerArea = new Grid();
            footerArea.Margin = new Thickness(0, 10, 0, 0);
            ColumnDefinition col = new ColumnDefinition();
            col.Width = new GridLength(0.5, GridUnitType.Star);

            TextBlock callOnPrint = new TextBlock();
            callOnPrint.Style = DocumentFooterTextStyle;
            // The date uses the current culture. The resource string takes {0} for the date and
            // time and {1} for the Windows account name.
            String datetime = DateTime.Now.ToString();
            String username = WindowsIdentity.GetCurrent().Name;
            String customtext = string.Format(_documentSource.VM.Parent.GetStringFromResource("IDS_PrintFooter"),
                datetime, username);
            callOnPrint.Text = customtext;
            footerArea.Children.Add(callOnPrint);

            TextBlock pagination = new TextBlock();
            pagination.Style = DocumentFooterTextStyle;
            pagination.Text = "Page " + pageNumber.ToString() + " of " + PageCount.ToString();
            // The two text blocks stand in two half-width columns, so long footer text cannot run
            // under the page number.
            footerArea.ColumnDefinitions.Add(col);
            footerArea.ColumnDefinitions.Add(new ColumnDefinition { Width = col.Width });
            pagination.SetValue(Grid.ColumnProperty, 1);
            pagination.HorizontalAlignment = HorizontalAlignment.Right;
            footerArea.Children.Add(pagination);

            return footerArea;
        }

        /// <summary>
        /// Creates a <see cref="System.Windows.Controls.Grid" /> suitable to measure a single tabular row of the first data row.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Windows.Controls.Grid" /> that is suitable for measuring a single row of the first data row.
        /// </returns>
        private Grid CreateTempRow()
        {
            Grid tempRow = new Grid();

            if (_documentSource != null)
            {
                foreach (ColumnDefinition cd in _tableColumnDefinitions)
                {
                    // A ColumnDefinition can belong to only one Grid. A XAML round-trip produces a
                    // detached copy instead of reusing the instance.
                    ColumnDefinition col = XamlReader.Parse(XamlWriter.Save(cd)) as ColumnDefinition;
                    tempRow.ColumnDefinitions.Add(col);
                }

                IADIGridDataSource DataSource = _documentSource.VM.DataSource;
                int wksh = _documentSource.VM.Parent.WorkSheet;

                int numUserRows = DataSource.GetNumberOfRows(wksh);
                int numUserCols = DataSource.GetNumberOfUsedColumns(wksh);

                // The row-number placeholder plus sheet row 0 give a typical row height.
                AddTableCell(tempRow, "1", 0, 0, 0, 0, HorizontalAlignment.Center);

                int idx;
                for (idx = 0; idx < numUserCols; idx++)
                {
                    AddTableCell(tempRow, DataSource.GetCellValue(wksh, 0, idx, true),
                        idx + 1, 0, 1, (idx + 1), HorizontalAlignment.Left);
                }
            }

            return tempRow;
        }

        /// <summary>
        /// Creates a <see cref="System.Windows.Controls.Grid" /> suitable to measure a single tabular row of the column headers.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Windows.Controls.Grid" /> that is suitable for measuring a single row of the column headers.
        /// </returns>
        private Grid CreateTempHeaderRow()
        {
            Grid tempRow = new Grid();

            if (_documentSource != null)
            {
                foreach (ColumnDefinition cd in _tableColumnDefinitions)
                {
                    ColumnDefinition col = XamlReader.Parse(XamlWriter.Save(cd)) as ColumnDefinition;
                    tempRow.ColumnDefinitions.Add(col);
                }

                IADIGridDataSource DataSource = _documentSource.VM.DataSource;
                int wksh = _documentSource.VM.Parent.WorkSheet;

                int numUserRows = DataSource.GetNumberOfRows(wksh);
                int numUserCols = DataSource.GetNumberOfUsedColumns(wksh);

                // Same layout as the temp data row, but with header text, so wrapped header lines
                // count toward the measured height.
                AddTableCell(tempRow, "1", 0, 0, 0, 0, HorizontalAlignment.Center);

                int idx;
                for (idx = 0; idx < numUserCols; idx++)
                {
                    AddTableCell(tempRow, _documentSource.VM.GetColumnHeaderText(idx, ""),
                        idx + 1, 0, 1, (idx + 1), HorizontalAlignment.Left);
                }
            }

            return tempRow;
        }
        /// <summary>
        /// Creates the table grid with its column headers.
        /// </summary>
        private object CreateTable(bool createRowDefinitions, int firstColumn, int lastColumn)
        {
            if (_documentSource == null)
                return null;

            Grid grid = new Grid();
            grid.Style = GridContainerStyle;

            Border border = new Border();
            // The negative right and bottom margin overlaps neighbouring borders, so lines are not
            // doubled. Grid clamps the MaxValue spans to its real size, so this border outlines
            // the whole table.
            border.Margin = new Thickness(0, 0, -1, -1);
            border.BorderThickness = new Thickness(1.0);
            border.BorderBrush = Brushes.Black;
            grid.Children.Add(border);
            Grid.SetColumnSpan(border, Int32.MaxValue);
            Grid.SetRowSpan(border, Int32.MaxValue);
            // Drawn above the header borders (10) and the cells (0).
            Panel.SetZIndex(border, 100);

            IADIGridDataSource DataSource = _documentSource.VM.DataSource;
            IADIGridDataPixMap ColPixMap = _documentSource.VM.ColPixMap;
            int wksh = _documentSource.VM.Parent.WorkSheet;

            int numUserRows = DataSource.GetNumberOfRows(wksh);

            int numCellCols = lastColumn - firstColumn;

            double totalHeaderWidth = ColPixMap.CellTopLeftToPix(numCellCols);

            // The row-number column has empty header text, which AddTableColumn treats as half the
            // width of firstColumn.
            AddTableColumn(grid, "", totalHeaderWidth, firstColumn, 0, 0);

            for (int colIdx = firstColumn; colIdx < lastColumn; ++colIdx)
            {
                AddTableColumn(grid, _documentSource.VM.GetColumnHeaderText(colIdx, ""), totalHeaderWidth, firstColumn, colIdx, (colIdx - firstColumn + 1));
            }

            if (createRowDefinitions)
            {
                int rowIdx;
                // The bound includes _rowsPerPage: row 0 for headers plus _rowsPerPage data rows.
                for (rowIdx = 0; rowIdx <= _rowsPerPage; rowIdx++)
                    grid.RowDefinitions.Add(new RowDefinition());
            }

            return grid;
        }

        /// <summary>
        /// Measures the height of a framework element.
        /// </summary>
        /// <param name="element">The element to measure.</param>
        /// <returns>The element's height in pixels.</returns>
        private double MeasureHeight(FrameworkElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            // Measured against the full page size, without the margins taken off.
            element.Measure(PageSize);
            return element.DesiredSize.Height;
        }

        /// <summary>
        /// Adds a column definition and a header item to the tabular area of the report.
        /// </summary>
        /// <param name="grid">The grid to which the column and table header is added.</param>
        /// <param name="headerText">The header text.</param>
        /// <param name="totalColumnWidth">The total width of the column in DIPs (calculated as a fxed width)</param>
        /// <param name="columnIndex">The index of the column.</param>
        private void AddTableColumn(Grid grid, string headerText, double totalColumnWidth, int firstColumn, int columnIndex, int displayColumnIndex)
        {
            IADIGridDataPixMap ColPixMap = _documentSource.VM.ColPixMap;

            // Calculate the width of the column in relative terms. We do this because
            // fixed-width columns shrink or stretch depending on the width of the document
            // and we want the column widths to be consistent in print preview and when printed.
            double eachColumnSize = ColPixMap.GetCellExtent(columnIndex);

            // Star width is the column's pixel width relative to the printable width, e.g. 100
            // over 700 gives 0.143*. Since every column is star-sized, only the ratios decide how
            // the table width is shared.
            double newWidth = eachColumnSize / (PageSize.Width - (PageMargin.Left + PageMargin.Right));

            // Header Name Columns width make half the regular
            if (headerText.Length == 0)
                newWidth *= 0.5;

            // Create and add the column definition.
            ColumnDefinition col = new ColumnDefinition();
            col.Width = new GridLength(newWidth, GridUnitType.Star);

            RowDefinition row = new RowDefinition();
            row.Height = new GridLength();

            // col is also recorded in _tableColumnDefinitions below, which grows with every
            // CreateTable call, the per-page ones included.
            grid.ColumnDefinitions.Add(col);
            grid.RowDefinitions.Add(row);

            // Create and add the table header item
            Border headerItemBorder = new Border();
            headerItemBorder.BorderThickness = new Thickness(1.0, 1.0, 1.0, 1.0);
            headerItemBorder.Margin = new Thickness(0, 0, -1, -1);
            headerItemBorder.BorderBrush = Brushes.Black;
            headerItemBorder.SetValue(Grid.ColumnProperty, (displayColumnIndex));
            headerItemBorder.SnapsToDevicePixels = true;
            // Above the cells but below the outer border.
            Panel.SetZIndex(headerItemBorder, 10);

            TextBlock header = new TextBlock();
            header.Style = TableHeaderTextStyle;
            header.TextTrimming = TextTrimming.CharacterEllipsis;
            header.Text = headerText;
            header.TextAlignment = TextAlignment.Center;
            header.TextWrapping = TextWrapping.WrapWithOverflow;
            header.Padding = new Thickness(0, 5, 0, 5);
            headerItemBorder.Child = header;

            grid.Children.Add(headerItemBorder);

            // This is only used when printing. Use the first row of the
            // matrix to build the temp table. This is the table
            // that shows the column header for print.
            _tableColumnDefinitions.Add(col);
        }

        /// <summary>
        /// Adds a cell definition and a text item to the tabular area of the report.
        /// </summary>
        /// <param name="grid">The grid to which the cell and text is added.</param>
        /// <param name="item">The text.</param>
        /// <param name="columnIndex">The index of the column.</param>
        /// <param name="rowIndex">The index of the row.</param>
        private void AddTableCell(Grid grid, object item, int columnIndex, int rowIndex, int firstColumn, int displayColumnIndex, HorizontalAlignment textAlignment)
        {
            Border borderHolder = new Border();

            double thicknessBorder = 1.0;

            // Cells draw only their left and top edges. The -1 margin makes neighbours share those
            // lines, and the outer border closes the right and bottom.
            borderHolder.BorderThickness = new Thickness(thicknessBorder, thicknessBorder, 0, 0);
            borderHolder.Margin = new Thickness(0, 0, -thicknessBorder, -thicknessBorder);

            borderHolder.BorderBrush = Brushes.LightGray;
            borderHolder.SetValue(Grid.ColumnProperty, (displayColumnIndex));
            borderHolder.SetValue(Grid.RowProperty, (rowIndex));
            borderHolder.SnapsToDevicePixels = true;

            TextBlock cell = new TextBlock();
            cell.Style = TableCellTextStyle;
            cell.TextTrimming = TextTrimming.CharacterEllipsis;
            // Only string values are shown. Any other object gives empty text.
            cell.Text = item as string;
            cell.HorizontalAlignment = textAlignment;
            borderHolder.Child = cell;

            grid.Children.Add(borderHolder);
        }

        /// <summary>
        /// Add a row definition to the grid.
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="rowHeight"></param>
        private void AddGridRow(Grid grid, GridLength rowHeight)
        {
            // A null grid is ignored rather than rejected.
            if (grid == null)
                return;

            RowDefinition row = new RowDefinition();

            row.Height = rowHeight;

            grid.RowDefinitions.Add(row);
        }

        #endregion // Methods
    }


}
