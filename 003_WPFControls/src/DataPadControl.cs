using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Automation;
using Microsoft.Win32;
using WPFControlInterop;
using System.Xml;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Printing;
using System.IO;

using System.Windows.Xps.Packaging;
using System.Windows.Xps;

namespace WPFControls
{
    /// <summary>
    /// Interaction logic for DataPadControl.xaml
    /// This is control for displaying the datapad grid and supporting controls
    /// It contains an embedded RALDARENGrid(gridDataPad) plus row selector to its left(rowselector).
    /// Different parts of the behavior are encapsulated in different places:
    /// 1. This class - handles the top level datapad UI: the formula, tabs, etc.
    /// 2. RALDARENGridOverlay - handles drawing the selector cell outline if that's on
    /// 3. GridDataSource - handles actual column management and data sources of rows (this can handle more than one data grid instance in the future)
    /// 4. RowSelectorDataSource - handles the axis display of row numbers
    /// 5. RALDARENGrid - is the actual grid, but all input events for the UI are routed here
    /// </summary>
    /// 
    public partial class DataPadControl : UserControl, INotifyPropertyChanged, IADIGridHostView, IDisposable
    {
        /// <summary>
        /// These are static so the XAML CommandBindings and KeyBindings can reach them through
        /// x:Static; all instances share them.
        /// </summary>
        public static RoutedCommand RoutedF1Cmd = new RoutedCommand();
        public static RoutedCommand RoutedF4Cmd = new RoutedCommand();
        public static RoutedCommand RoutedF6Cmd = new RoutedCommand();
        public static RoutedCommand RoutedCtrlACmd = new RoutedCommand();

        private WPFControlInterop.DataPadControlInterop mHostTmp;
        private DataPadViewModel mViewModel;
        private SSGridData mDataSource;

        public DataPadControl(ref WPFControlInterop.DataPadControlInterop host, ref SSGridData dataSource)
        {
            DataContextChanged += new DependencyPropertyChangedEventHandler(DataPadControl_DataContextChanged);
            Unloaded += new RoutedEventHandler(DataPadControl_Unloaded);

            // SystemEvents is static, so this subscription keeps the control reachable until
            // Unloaded removes it. It is added only here in the constructor, so after Unloaded the
            // control stops following locale changes even if it is loaded again.
            SystemEvents.UserPreferenceChanged += OnUserPreferenceChanged;

            // The host is held here until DataContextChanged can pass it to the view model.
            mHostTmp = host;    // have to init viewmodel in Kaxaml assigned datacontext before we can get to grid control instantiated by Kaxaml
            mDataSource = dataSource;

            InitializeComponent();

            // 2010-09-16 Bug #19536: Customer usage flow where customer using precedents tool which does a lot of cell selections
            // We weren't handling some batch cell selection change events so UI wasn't updated. Ideally I'd like to have the grid VM able
            // to call us directly to refresh the UI. So calls that are in flight must also be moved to grid VM eventually
            if (VM != null)
                VM.GridDataSource.Grid = xmDataGrid;

            PopulateFunctionComboBox();

            // kaxaml doesn't allow us to know when contents are loaded so we have to do some initalization now in ctor

            // can't avoid having event handlers called when tabbing since that's how dialog manager intended to work, so just hack around that
            txtFormulaEdit.PreviewGotKeyboardFocus += new KeyboardFocusChangedEventHandler(txtFormulaEdit_PreviewGotKeyboardFocus);
            txtFormulaEdit.PreviewLostKeyboardFocus += new KeyboardFocusChangedEventHandler(txtFormulaEdit_PreviewLostKeyboardFocus);
        }

        ~DataPadControl()
        {
        }

        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // Focus arriving on the control is passed on to the grid, except while editing, so the
            // formula bar keeps it.
            if (!VM.CurrentGrid.Editing && VM.CurrentGrid.View != null)
                VM.CurrentGrid.View.FocusGrid();
        }

        /// <summary>
        /// user changed windows preferences like :
        /// date separators
        /// language
        /// </summary>
        public void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Only locale changes are passed on. The culture used is the current thread's at the
            // time the event is handled.
            if (e.Category == UserPreferenceCategory.Locale)
                VM.UserCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// Got focus onto the formula bar
        /// </summary>
        void txtFormulaEdit_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focusing the formula bar puts the current grid into edit mode; losing focus does not
            // take it out.
            VM.CurrentGrid.Editing = true;
        }

        /// <summary>
        /// Lost focus from formula bar
        /// </summary>
        void txtFormulaEdit_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Kaxaml view causes a startup problem which causes this to be called when formula bar had not been focused and user selection created
        }

        void DataPadControl_Unloaded(object sender, RoutedEventArgs e)
        {
            VM.DetachCommands();
            SystemEvents.UserPreferenceChanged -= OnUserPreferenceChanged;
        }

        void DataPadControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The new DataContext must be a DataPadViewModel, because the following lines use it
            // directly.
            DataPadViewModel newDataContext = e.NewValue as DataPadViewModel;
            VM = newDataContext;
            VM.View = this;
            VM.GridDataSource = mDataSource;
            VM.DataPadInterop = mHostTmp;
            // Need to clear the temp variable after we hand off grid access to the VM or we'll receive events when the grid isn't created
            mHostTmp = null;

            // Get sheet asap and init some things
            VM.WorkSheet = VM.DataPadInterop.GetCurrentWorksheet();

            // Might need this to start receiving keyboard events to the view
            this.Focus();
        }

        /// <summary>
        /// post construct method called by Kaxaml with a startup hang workaround
        /// </summary>
        public bool FinishedCreating
        {
            set
            {
                // The view model must already be assigned through DataContext when this is set.
                VM.FinishedCreating = value;
            }
        }

        #region PRIVATE_PROPERTIES
        /// <summary>
        /// convenience method to get the grid ViewModel
        /// </summary>
        IADIGridViewModel GridVM { get { return VM.CurrentGrid; } }
        #endregion

        #region IADIGridHostView interface
        /// <summary>
        /// this interface mostly exists for communication of the RALDARENGridDataSource back to us
        /// basically anything RALDARENGridDataSource needs 'the host application' to do goes here
        /// </summary>
        #region RALDARENGridDataSource_CommandingWrappers

        protected DataPadViewModel VM
        {
               get { return mViewModel; }
               set { mViewModel = value; }
        }

        /// <summary>
        /// called by the ViewModel when the actual view is closed/disposed
        /// tell the datasource object to cleanup memory as well
        /// </summary>
        public void Dispose()
        {
            // Cleanup goes through the view model's data source, so nothing is released if no
            // DataContext was ever assigned.
            if (VM != null)
                DataSource.OnViewClose();
        }

        /// <summary>
        /// get the data source
        /// </summary>
        public IADIGridDataSource DataSource { get { return VM.GridDataSource; } }
        #endregion RALDARENGridDataSource_CommandingWrappers
        #endregion IADIGridHostView interface

        /// <summary>
        /// Hack to allow intercepting change event for framework element key value conversion
        /// </summary>
        /// <param name="o">dependency object</param>
        /// <param name="e">dependencyproperty callback data</param>
        private static void VisualPropertyChangedCallback ( DependencyObject o , DependencyPropertyChangedEventArgs e )
        {
            (o as RALDARENGrid).InvalidateVisual();
        }
        #region COMBOBOX_PROCESSING

        /// <summary>
        /// user selected a function insertion menu item
        /// get the string to insert for this function and send to editor and postprocess
        /// </summary>
        private void MenuClick_FormulaInserter(object sender, RoutedEventArgs e)
        {
            MenuItem clicked = (MenuItem)sender;
            if (clicked == null)
                return;
            // 2012-12-28: SR 8233 - Inserting additional parentheses within quotes
            // 2010-09-21 Bug #19548: Insert function drop down does not position cursor between parenthesis
            // When inserting function with format 1,2,"" the last " is at the end of the string not inside the parenthesis. fixed by inserting delegate to do insert at dispatcher process
            string insertstring = clicked.Header.ToString ();
            // Insertion is queued on the dispatcher instead of run inside the click, so it happens
            // after this handler has returned. The menu header is the string that gets inserted.
            Dispatcher.CurrentDispatcher.BeginInvoke ( (DispatcherOperationCallback)InsertFunctionString , new object[] { insertstring } );
        }

        private void mnuTabItem_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataPadViewModel.WorkSheetItem ws = (sender as FrameworkElement).DataContext as DataPadViewModel.WorkSheetItem;
            // Headers whose DataContext is not a WorkSheetItem leave the menu as it was last set.
            if (ws == null)
                return;
            // The context menu belongs to the whole TabControl, so its visibility is set each time
            // a tab header opens it. It is shown only for kNoPadSheetTab tabs and hidden for every
            // other sheet type.
            if (ws.SheetType == WorksheetTabs.kNoPadSheetTab)
                mnuTabItem.Visibility = Visibility.Visible;
            else
                mnuTabItem.Visibility = Visibility.Collapsed;
            if (ws.SheetType == WorksheetTabs.kNoPadSheetTab)
                VM.OnTabItemContextMenuOpening(ws);
        }

        /// <summary>
        /// Column setup UI hookup from grid event
        /// </summary>
        private void xmDataGrid_ColumnHeaderClickedEvent(object sender, RALDARENGridColumnHeaderEventArgs fe)
        {
            // 2012-04-30: #11089 - Columns where column highlighting is suppressed can be selected.
            if (VM.WorkSheet != WPFControlsIConstants.kDPDataPadSheetIdx)
                xmDataGrid.VM.CellSelection.SelectWholeColumns(fe.Column, fe.Column);

            // Only allow click on column header dialog if we're in the datapad sheet
            if (VM.IsDataPadSheetCurrent)
                VM.DoShowColSetupDlg(fe.Column, fe.X, fe.Y);
        }

        /// <summary>
        /// Column Drag UI hookup from grid event
        /// </summary>
        private void xmDataGrid_ColumnHeaderStartDragOffEvent(object sender, RALDARENGridColumnHeaderEventArgs fe)
        {
            if (VM.IsDataPadSheetCurrent)
            {
              VM.DoShowMiniwindow(fe.Column, fe.X, fe.Y, true);
            }
        }

        // it's also called when abandoning a start drag (since I don't know how to force an artificial tiny drag)
        private void xmDataGrid_ColumnHeaderDraggingDragOffEvent(object sender, RALDARENGridColumnHeaderEventArgs fe)
        {
            if (VM.IsDataPadSheetCurrent)
            {
              VM.DoMoveMiniwindow(fe.Column, fe.X, fe.Y, true);
            }
        }

        // it's also called after abandoning a start drag (since I don't know how to force an artificial tiny drag)
        private void xmDataGrid_ColumnHeaderEndDragOffEvent(object sender, RALDARENGridColumnHeaderEventArgs fe)
        {
        }

        private void xmDataGrid_ColumnResizedEvent(object sender, ColumnResizedEventArgs ce)
        {
            VM.DataPadInterop.OnColumnResized(ce.ColumnIdx, ce.Size);
        }


        #endregion COMBOBOX_PROCESSING

        private void xmDataGrid_CellSelectionChangedEvent(object sender, CellSelectionChangedEventArgs se)
        {
            // Raising EditCellText makes the formula bar re-read the text of the newly selected
            // cell.
            VM.OnPropertyChanged("EditCellText");   // used by caption title of a Pin
            VM.OnPropertyChanged("ActiveCellReference");
        }

        private void xmDataGrid_CellDoubleClickedEvent(object sender, CellEventArgs ce)
        {
            // Only the row is passed to the host on double-click.
            VM.DataPadInterop.OnRowInformationSelected(ce.Row);
        }

        #region FORMULA_INSERTARINO

        /// <summary>
        /// The text should always begin with "=" and be a valid formula before it can be allowed though
        /// </summary>
        bool TextIsFormula()
        {
            // Only a leading "=" is checked; empty text counts as not a formula.
            return txtFormulaEdit.Text.Length > 0 && txtFormulaEdit.Text[0] == '=';
        }

        /// <summary>
        /// users click on an item in the function box that needs to be inserted at the caret position
        /// this is synchronous by unmanaged code
        /// </summary>
        /// <param name="param">text to be inserted</param>
        /// <returns>Not used</returns>
        public object InsertFunctionString(object param)
        {
            string insertstring = param as String;
            // 2012-12-28: SR 8233 - Inserting additional parentheses within quotes
            // 2010-09-21 Bug #19548: Insert function drop down does not position cursor between parenthesis
            // We know all functions that can be inserted must have parenthesis so we can add some extra code to select the contents between the parenth
            int pos = txtFormulaEdit.SelectionStart; // save insert position
            // The insert position is read before Text is reassigned, because assigning Text
            // replaces the selection.
            StringBuilder sb = new StringBuilder(txtFormulaEdit.Text);

            // StringBuilder.Replace with a start index and count only touches that span, so only
            // the selected text is removed and not the same text elsewhere in the formula.
            if (txtFormulaEdit.SelectionLength > 0)
                sb.Replace(txtFormulaEdit.SelectedText, "", pos, txtFormulaEdit.SelectionLength);

            sb.Insert(pos, insertstring);

            // This tests the text still in the box, from before the insertion, so "=" is prepended
            // only when the old text did not start with "=" and nothing was selected. Example: an
            // empty bar plus "SUM()" becomes "=SUM()".
            if (txtFormulaEdit.SelectionLength == 0 && !TextIsFormula ()) 
                sb.Insert (0 , "=");

            txtFormulaEdit.Text = sb.ToString();

            // Both searches start at the saved insert position, so parentheses earlier in the text
            // are not picked up. Example: an empty bar plus "ROUND(1,2)" becomes "=ROUND(1,2)";
            // "(" is at 6 so start is 7, ")" is at 10, and the three characters "1,2" are
            // selected.
            int start = sb.ToString().IndexOf("(", pos) + 1; 
            int end = sb.ToString().IndexOf(")", pos);           

            // A function with empty parentheses gives end == start, and text with no "(" gives
            // start 0; in both cases nothing is selected and focus is not moved.
            if (end <= start || end > sb.Length) // insertion text might not have parenth 
                return null; 

            txtFormulaEdit.Focus();         // synchronization hack to get even display updated?
            txtFormulaEdit.Select(start, end - start); 
            return null;  // return value from operation callback can't be 'void'
        }
        #endregion FORMULA_INSERTARINO

        #region UTILITY_COMMON_FUNCTIONS

        /// <summary>
        /// Useful to tell if a menu item is the same as the one we have as an external reference
        /// but using different soure code!  Checks the name and the tag as a string name
        /// Tag is coming from WorksheetItem and menuItem value is a numeric string from static definitions
        /// </summary>
        private bool IsMenuItem(object item, string name)
        {
            MenuItem menuItem = item as MenuItem;
            if (menuItem == null)
                return false;
            // Matches on either the element Name or the Tag's string form. Formula menu items
            // carry their numeric command id as the Tag.
            if ((menuItem.Name == name) || (menuItem.Tag != null && (menuItem.Tag.ToString() == name)))
                return true;
            return false;
        }

        /// <summary>
        /// Useful to tell if a button is the same as the one we have as an external reference
        /// but using different soure code
        /// </summary>
        private bool IsButton(object item, string name)
        {
            Button button = item as Button;
            if (button == null)
                return false;
            if (button.Name == name)
                return true;
            return false;
        }

        /// <summary>
        /// Useful to tell if a toggle button is the same as the one we have as an external reference
        /// but using different soure code
        /// </summary>
        private bool IsToggleButton(object item, string name)
        {
            ToggleButton tbutton = item as ToggleButton;
            if (tbutton == null)
                return false;
            if (tbutton.Name == name)
                return true;
            return false;
        }
        #endregion

        #region INTERACTION_MANAGER_INTERFACE
        public void RefreshAllUI()
        {
            // manual refresh compared to datbinding
        }

        /// <summary>
        /// handles updating the UI outside of direct binding on the view model
        /// e.g. because it's not actually a bindable context or the UI needs to go visible/hidden
        /// </summary>
        public void RefreshPartialUI()
        {
            // These are the same steps as DoUpdateAndShowSelection, but run at once, without
            // scrolling the selection into view, and with a rebuild of the menu items.
            VM.OnPropertyChanged("InfoBarText");
            VM.OnPropertyChanged("ShowInfoBar");
            VM.OnPropertyChanged("SelectionSummaryText");
            VM.OnPropertyChanged("WorkSheet");
            VM.CurrentGrid.RefreshSelection();
            VM.CurrentGrid.NotifyOverlayPropertiesChanged();

            VM.RefreshMenuItems();
        }

        private bool mUpdatingAndShowSelection = false;
        private void DoUpdateAndShowSelection()
        {
            VM.OnPropertyChanged("InfoBarText");
            VM.OnPropertyChanged("ShowInfoBar");
            VM.OnPropertyChanged("SelectionSummaryText");
            VM.OnPropertyChanged("WorkSheet");
            VM.CurrentGrid.RefreshSelection();
            VM.CurrentGrid.NotifyOverlayPropertiesChanged();
            VM.CurrentGrid.EnsureSelectionVisible();

            mUpdatingAndShowSelection = false;
        }

        public void UpdateAndShowSelection()
        {
            if (mUpdatingAndShowSelection)
                return;
            mUpdatingAndShowSelection = true;
            // Calls that arrive while a refresh is queued return early, so a burst of selection
            // changes costs one refresh at Background priority. The flag is cleared only at the
            // end of DoUpdateAndShowSelection, so calls made during that work are dropped as well.
            Dispatcher.CurrentDispatcher.BeginInvoke (DispatcherPriority.Background , new Action (DoUpdateAndShowSelection));
        }

        public void IndicateSetupColumn(int col)
        {
            VM.CurrentGrid.IndicateSetupColumn(col);
        }

        public void EnsureSelectionVisible()
        {
            VM.CurrentGrid.EnsureSelectionVisible();
        }

        public void SetWorkSheet(int sheet)
        {
            // Calls made before a DataContext is assigned are ignored.
            if (VM == null) 
              return;
            // The selected sheet is refreshed first so the WorkSheet notification in
            // RefreshPartialUI reports the new one.
            VM.RefreshSelectedSheet();
            RefreshPartialUI();
        }

        public void SetEditMode(bool on)
        {
            VM.OnCellModeChanged();
        }

        /// <summary>
        /// called by BFD's GridSheetDataPad->_dpDisplayInterface->UpdateDPControl() when asked
        /// ...and when XGrid Notify command is executed
        /// This will rebuild the tab array and also checks if the tab array has become stale.
        /// Something like user deleting all tabs then all existing tabs become stale
        /// </summary>
        public void RefreshSheets()
        {
            // Exceptions from rebuilding the tabs are swallowed, so the caller cannot tell whether
            // it failed.
            try
            {
                VM.RefreshSheets();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// SSGridDataPad is destroying itself but DataPadViewModel is not
        /// </summary>
        public void OnViewClose()
        {
            VM.OnViewClose();
        }
        /// <summary>
        /// user pressed 'del' key
        /// </summary>
        public void OnDeleteKeyDown()
        {
            VM.OnDeleteOrClear();
        }

        public bool HandleCommand(int cmd)
        { 
          // Clipboard commands are taken here only while a cell is being edited. A RoutedCommand
          // executed with a null target goes to the element with keyboard focus. Returning false
          // leaves the command to the caller.
          switch ((CommandIds)cmd)
          {
            case CommandIds.ID_EDIT_COPY : 
              if (VM.CurrentGrid.Editing)
              {
                ApplicationCommands.Copy.Execute(null, null);
                return true;
              }
              break;
            case CommandIds.ID_EDIT_CUT : 
              if (VM.CurrentGrid.Editing)
              {
                ApplicationCommands.Cut.Execute(null, null);
                return true;
              }
              break;
            case CommandIds.ID_EDIT_PASTE : 
              if (VM.CurrentGrid.Editing)
              {
                ApplicationCommands.Paste.Execute(null, null);
                return true;
              }
              break;
          }

          return false;
        }

        public void SetShowFormulae(bool show)
        {
          VM.ShowFormulae = show;
        }

        public void ResizeColumn(int col, double size)
        {
            xmDataGrid.SetColumnExtent(col, size);
        }

        /// <summary>
        /// Top dog calls this so capability needs to be in interface APIs, but it may never need to do anything here
        /// since our focus actually goes here already
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public void SetFocusCell(int sheet, int row, int col) { 
            // RALDAREN Spreadsheet's Focus() call so QAs can validate KB support and also so the cursor shows up
            if (VM == null) return;
            VM.CurrentGrid.CellSelection.FocusRow = row;
            VM.CurrentGrid.CellSelection.FocusCol = col;
        }

        public void BumpColumnProgress(int col) {} // goes with rowselector progress icon

        // update the whole data pad as specified by the flags sent in
        /// <summary>
        /// I know this is way eager, but whatever.  It's better than being lazy and having to put the bit setting code
        /// at a thousand places
        /// </summary>
        private bool mUpdatingColumnHeaders = false;
        private void DoUpdateColumnHeaders()
        {
            VM.ColumnHeaderTextChanged();  // needs refetch from a bunch of columns
            mUpdatingColumnHeaders = false;
        }
        public void UpdateDP(DPUpdateType what) {
            // Only the ColumnHeaders flag is acted on; an update without it does nothing here.
            if (what.ColumnHeaders)
            {
                // The event is batched like the old atom grid did before so we don't get flooded with the same events all the time
                // (actually it's much worse in this case since we were doing it one at a time, but the principle is correct)
                if (mUpdatingColumnHeaders)
                    return;
                // This uses the same coalescing as UpdateAndShowSelection. The first request
                // queues one refresh at Background priority, and later ones return early until
                // DoUpdateColumnHeaders clears the flag.
                mUpdatingColumnHeaders = true;
                // Throw the actual task of updating the column headers into a lower priority so that any more events are received that would
                // otherwise cause us to call this method
                Dispatcher.CurrentDispatcher.BeginInvoke (DispatcherPriority.Background , new Action (DoUpdateColumnHeaders));
            }

            // At this point we have some dependency on the native file.cpp 'magazine' command setting up column headers
            // before requesting a DP recalc too.
            // In the past the wrapper code made sure both were sourced from the same load and implemented non-data-dependant for
            // views are subscriber only, so are handled in some extent in the native file.cpp side.
            // I may need a better handshake solution, but it seems to work so far.
            // The problem I had before wiring up this method was the columns displayed on the initial load, but they were not the
            // right set of columns - turns out the native side had not yet had a chance to setup the column headers then
            // but any user interaction (like changing tabs) would refresh things correctly.
            // This is something that was supposed to be in Native Grid before just by relying on recalc, but since it wasn't there, it's
            // here.  Recalcs are still supposed to recalc headers too.
        }
        #endregion  INTERACTION_MANAGER_INTERFACE

        #region Print
        /// <summary>
        /// stub to start looking into what it takes to print
        /// </summary>
        /// <param name="title"></param>
        public void Print(string title)
        {
            // We need to let user select which pages they want to print.
            PrintDialog dlg = new PrintDialog();
            // The margins are 60 left and right and 40 top and bottom, in device-independent units
            // of 1/96 inch, i.e. 0.625 in and about 0.42 in. The paginator is built before the
            // dialog opens, so pagination uses the printable area reported at that point.
            Size dialogSize = new Size(dlg.PrintableAreaWidth, dlg.PrintableAreaHeight);

            // Let the paginator know how many pages there are and which ones can be printed (first and last page).
            RALDARENGridPaginator paginator = new RALDARENGridPaginator(this.xmDataGrid, title, dialogSize, new Thickness(60, 40, 60, 40));
            // The range offered runs from 1 to the paginator's page count.
            dlg.MinPage = 1;
            dlg.MaxPage = Convert.ToUInt32(paginator.PageCount);
            dlg.UserPageRangeEnabled = true;
            dlg.PageRangeSelection = PageRangeSelection.AllPages;

            string description;

            if (dlg.ShowDialog() == true)
            {
                // Let the paginator know which page range the user selected; with all pages it
                // keeps its whole document.
                // Note that pageFrom and pageTo need to be converted to start from page 0.
                if (dlg.PageRangeSelection == PageRangeSelection.UserPages)
                {
                    paginator.FirstPage = dlg.PageRange.PageFrom - 1;
                    // The dialog numbers pages from 1 and the paginator from 0. Choosing pages 2
                    // to 3 of 5 gives FirstPage 1 and LastPage 2.
                    paginator.LastPage = dlg.PageRange.PageTo - 1;
                }

                // The description is the job name passed with the document to the print queue.
                description = VM.DataPadInterop.GetDefaultPrintDescription ();

                dlg.PrintDocument(paginator, description);
            }
        }

        /// <summary>
        /// stub to start looking into what it takes to print
        /// </summary>
        /// <param name="title"></param>
        public void PrintPreview(string title)
        {
            // We need to let user select which pages they want to print.
            PrintDialog dlg = new PrintDialog();
            Size dialogSize = new Size(dlg.PrintableAreaWidth, dlg.PrintableAreaHeight);

            // Let the paginator know how many pages there are and which ones can be printed (first and last page).
            RALDARENGridPaginator paginator = new RALDARENGridPaginator(this.xmDataGrid, title, dialogSize, new Thickness(60, 40, 60, 40));

            // Code below is to get access to a IDocumentPaginatorSource and connect to a suitable document viewer.
            string xpsFileName = System.IO.Path.GetRandomFileName();
            using (XpsDocument doc = new XpsDocument(xpsFileName, FileAccess.ReadWrite))
            {
                // The XPS file gets a random name with no directory, so it is created in the
                // current working directory, and deleted once the preview is closed. The preview
                // runs inside the using block because the fixed document sequence reads from this
                // package, which is closed when the block ends.
                XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);
                writer.Write(paginator);

                try
                {
                    // Any failure while building or showing the preview is told to the user
                    // through the host's message box.
                    RALDARENPrintPreview printPrevWindow = new RALDARENPrintPreview();
                    printPrevWindow.Document = doc.GetFixedDocumentSequence();
                    printPrevWindow.ShowDialog();
                }
                catch (Exception ex)
                {
                    VM.DataPadInterop.CallMessageBox(VM.MsgBoxDataPadTitle, ex.Message, MessageBoxFlags.kMB_OK | MessageBoxFlags.kMB_ICONERROR, 0);
                }
            }
            File.Delete(xpsFileName);
        }
        #endregion

        #region Selection

        /// <summary>
        /// exposed up the interop
        /// I may want to make grid wrapper class allow this so we don't have 'new' dependency exposure to control
        /// </summary>
        public void SelectAll()
        {
            VM.CurrentGrid.SelectAllCells ();
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// utility class to help find usefule visual children
        /// </summary>
        private static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default (T);
            int numVisuals = VisualTreeHelper.GetChildrenCount (parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild (parent , i);
                child = (v as T);
                if (child == null)
                {
                    // This is a depth-first search: a child's whole subtree is searched before its
                    // next sibling, and the first match ends the search. It returns null if
                    // nothing matches.
                    child = GetVisualChild<T> (v);
                }
                if (child != null)
                {
                    break;
                }
            }

            return child;
        }

        /// <summary>
        /// user pressed a key to enter text into formula bar
        /// kind of low transparency thing we need to clean up once we have some edithandlers
        /// 1.  key driven editing starts
        /// 2.  cursor IME needs to show
        /// 3.  native view tells us to fire up IME(1):  http://blogs.msdn.com/oldnewthing/archive/2007/09/17/4833180.aspx
        /// 4.  us telling view to actually go into 'editmode' data changes visually but the IME is focused on the formula bar control and enter key is how to move the edit text into the grid
        /// </summary>
        private void txtFormulaEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    VM.CurrentGrid.CommitEditAndMoveToNextCell();
                    // Marking Enter handled keeps the TextBox from also processing it after the
                    // commit.
                    e.Handled = true; // we don't want soft keyboard becoming default the navkey# response (TabletPC code blocks tab key default behavior)
                    break;
                case Key.Escape:
                    // Escape is not marked handled, so the key still reaches the TextBox after the
                    // edit is aborted.
                    VM.CurrentGrid.AbortEdit();
                    break;
                default:
                    // Every other key, including arrows and modifiers, switches the grid into edit
                    // mode.
                    VM.CurrentGrid.Editing = true;
                    break;
            }
        }

        /// <summary>
        /// click anywhere on the information row to dismiss errors..
        /// </summary>
        private void InfoBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ClearErrors();
        }

        private void ClearErrors()
        {
            VM.ClearAnyErrors();
        }

        #region COMBOBOX_SETUP

        /// <summary>
        /// instead of having moved all the logic from C datapad to C#, we just read it in XML and construct it
        /// someday we should read this easier from the data itself but XML was a smarter strategic method when we thought this would become something else
        /// </summary>
        private void PopulateFunctionComboBox()
        {
            // We only need to populate the list once
            if (mnuFormula.Items.Count > 0)
                return;

            // Add all of the category list items
            int item0 = mnuFormula.Items.Add(new MenuItem() { Header = VM.GetCategoryName(1), Name = "DateTime", HorizontalContentAlignment = HorizontalAlignment.Left, VerticalContentAlignment = VerticalAlignment.Stretch });
            int item1 = mnuFormula.Items.Add(new MenuItem() { Header = VM.GetCategoryName(2), Name = "Information", HorizontalContentAlignment = HorizontalAlignment.Left, VerticalContentAlignment = VerticalAlignment.Stretch });
            int item2 = mnuFormula.Items.Add(new MenuItem() { Header = VM.GetCategoryName(3), Name = "Logical", HorizontalContentAlignment = HorizontalAlignment.Left, VerticalContentAlignment = VerticalAlignment.Stretch });
            int item3 = mnuFormula.Items.Add(new MenuItem() { Header = VM.GetCategoryName(4), Name = "Lookup", HorizontalContentAlignment = HorizontalAlignment.Left, VerticalContentAlignment = VerticalAlignment.Stretch });
            int item4 = mnuFormula.Items.Add(new MenuItem() { Header = VM.GetCategoryName(5), Name = "MathTrig", HorizontalContentAlignment = HorizontalAlignment.Left, VerticalContentAlignment = VerticalAlignment.Stretch });
            int item5 = mnuFormula.Items.Add(new MenuItem() { Header = VM.GetCategoryName(6), Name = "Statistical", HorizontalContentAlignment = HorizontalAlignment.Left, VerticalContentAlignment = VerticalAlignment.Stretch });
            int item6 = mnuFormula.Items.Add(new MenuItem() { Header = VM.GetCategoryName(7), Name = "Text", HorizontalContentAlignment = HorizontalAlignment.Left, VerticalContentAlignment = VerticalAlignment.Stretch });

            // If the host returns no XML, the seven category items stay in the menu with nothing
            // under them.
            string functionsInXML = VM.DataPadInterop.GetFunctionListXML ();
            if (string.IsNullOrEmpty (functionsInXML))
                return;

            XmlDocument xmlDoc = new XmlDocument ();
            // With no resolver, external DTDs and entities referenced by the XML are not fetched
            // while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml (functionsInXML);

            // Get the top most node
            XmlNode node = xmlDoc.DocumentElement;
            if (node == null)
                return;

            // Determine if we have any children
            XmlNodeList nodeNames = null;
            if (xmlDoc.DocumentElement.HasChildNodes)
            {
                // Get the children nodes
                nodeNames = node.ChildNodes;

                // Loop through all child nodes and read them in
                string name = "";
                int cmdId = 0;
                for (int i = 0; i < nodeNames.Count; ++i)
                {
                    // Read in the child node
                    XmlNode nextNode = node.ChildNodes[i];
                    if (nextNode == null)
                        continue;

                    // Read in the 'name' attribute
                    string attr = "name";
                    // An element missing name, id or categoryid is skipped. Each of the three must
                    // be present, so no value carries over from the previous element.
                    XmlAttribute attribute = nextNode.Attributes[attr]; if (attribute != null) name = attribute.Value.Trim ();
                    else continue;

                    // Read in the 'id' attribute
                    attr = "id";
                    // Convert.ToInt32 throws FormatException on a non-numeric id or categoryid.
                    // Nothing here catches it, so the rest of the list is not built.
                    attribute = nextNode.Attributes[attr]; if (attribute != null) cmdId = Convert.ToInt32 (attribute.Value);
                    else continue;

                    // Read in the 'categoryid' attribute
                    int categoryId = 0;
                    attr = "categoryid";
                    attribute = nextNode.Attributes[attr]; if (attribute != null) categoryId = Convert.ToInt32 (attribute.Value);
                    else continue;

                    MenuItem menuItem = new MenuItem ();
                    if (menuItem == null)
                        continue;

                    menuItem.Header = name;
                    menuItem.IsChecked = false;
                    menuItem.IsCheckable = false;
                    // The command id is stored as the Tag so IsMenuItem can match the item by its
                    // numeric string, e.g. Tag 42 matches "42".
                    menuItem.Tag = cmdId;
                    // The prefix keeps Name a valid element name, since WPF rejects names that
                    // start with a digit.
                    menuItem.Name = "mnuFormulaMenuItem" + cmdId.ToString();
                    menuItem.HorizontalContentAlignment = HorizontalAlignment.Left;
                    menuItem.VerticalContentAlignment = VerticalAlignment.Stretch;
                    menuItem.Click += MenuClick_FormulaInserter;

                    ToolTip toolTip = new ToolTip ();
                    toolTip.Placement = PlacementMode.Right;
                    toolTip.PlacementTarget = menuItem;
                    toolTip.HorizontalOffset = 2;
                    toolTip.StaysOpen = true;

                    TextBlock toolTipText = new TextBlock ();
                    toolTipText.Text = VM.GetFormulaHintText (Convert.ToUInt32 (cmdId));
                    toolTip.Content = toolTipText;

                    // Functions with empty hint text get no tooltip rather than an empty one.
                    if (!string.IsNullOrEmpty (toolTipText.Text))
                        menuItem.ToolTip = toolTip;

                    // get the category menu item to add this into
                    MenuItem categoryMenu = mnuFormula.Items[categoryId - 1] as MenuItem;
                    if (categoryMenu == null)
                        continue;

                    // Actually add it to the category list
                    categoryMenu.Items.Add (menuItem);
                }
            }
        }

        #endregion COMBOBOX_SETUP

        #region F1_F4_F6_COMMANDS

        /// <summary>
        /// F1
        /// </summary>
        public void ExecutedF1Cmd(object sender,
                                   ExecutedRoutedEventArgs e)
        {
        }

        public void CanExecuteF1Cmd(object sender,
                                   CanExecuteRoutedEventArgs e)
        {
            // Because CanExecute is always true, the key bindings for these four commands mark a
            // matching key that reaches the control as handled, so it does not bubble further up.
            e.CanExecute = true;
        }

        /// <summary>
        /// F4
        /// </summary>
        public void ExecutedF4Cmd(object sender,
                                   ExecutedRoutedEventArgs e)
        {
        }

        public void CanExecuteF4Cmd(object sender,
                                   CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// F6
        /// </summary>
        public void ExecutedF6Cmd(object sender,
                                   ExecutedRoutedEventArgs e)
        {
        }

        public void CanExecuteF6Cmd(object sender,
                                   CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Ctrl-A
        /// </summary>
        public void ExecutedCtrlACmd(object sender,
                                   ExecutedRoutedEventArgs e)
        {
            SelectAll();
        }

        public void CanExecuteCtrlACmd(object sender,
                                   CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        #endregion F1_F4_F6_COMMANDS

    }  // OF CLASS

    #region COLOR_CONVERTERS

    /// <summary>
    /// compares a boolean value against the boolean given as converter parameter
    /// </summary>
    public class CellModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The parameter must be "True" or "False" in any case, or bool.Parse throws. The
            // result equals value == parameter. With CellMode true, the cell-mode button
            // (parameter True) is checked and the row-mode button (parameter False) is not.
            bool invert = bool.Parse(parameter.ToString());

            // null button
            if (value == null)
                return false;

            // A null value shows the button unchecked.
            return !((bool)value ^ invert);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            bool invert = bool.Parse(parameter.ToString());

            // The same equality applies on the way back. Checking the row-mode button (true,
            // parameter False) writes CellMode false, and checking the cell-mode button writes
            // true.
            return !((bool)value ^ invert);
        }
    }

    /// <summary>
    /// compares a boolean value against the boolean given as converter parameter
    /// </summary>
    public class ShowFormulaeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            bool invert = bool.Parse(parameter.ToString());

            // null button
            if (value == null)
                return false;

            // With the parameter True as bound in the XAML, the checkbox state equals
            // ShowFormulae.
            return !((bool)value ^ invert);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            bool invert = bool.Parse(parameter.ToString());

            return !((bool)value ^ invert);
        }
    }

    #endregion COLOR_CONVERTERS

    /// <summary>
    /// I think we should have some interface that backs ALL the commands individually
    /// i.e. update could delegate out to update(format), update(cell), update(pin), update(memo), etc
    /// this is wired up mostly to GridDataSource as the nice intermediary for all these.  In the future
     /// there will probably be calls out to update lots of these or even calls directly to RefreshSheets()?
/// </summary>
    public class DPUpdateType
      {
            public DPUpdateType(bool ch)
            {
                // The value is fixed at construction; ColumnHeaders cannot change afterwards.
                mCH = ch;
            }
          bool mCH;
          public bool ColumnHeaders { get { return mCH; } }
      }
}
