using System.Collections.Generic;
using System.Windows.Input;

namespace WPFControls
{
    /// <summary>
    /// View model of a grid's column header strip: one RALDARENGridColumnHeaderViewModel per
    /// header button, positioned from the first visible column. Sizes, text and selection come
    /// from the grid view model (Parent).
    /// </summary>
    public class RALDARENGridColumnHeadersViewModel : RALDARENViewModelBase, IADIGridColumnHeadersViewModel
    {
        private IADIGridViewModel mParent;
        private IADIGridColumnHeadersView mView;
        private List<IADIGridColumnHeaderViewModel> mColumns = new List<IADIGridColumnHeaderViewModel>();
        private bool mCanSelect = true;

        public IADIGridViewModel Parent
        {
            get { return mParent; }
            set { mParent = value; }
        }

        public IADIGridColumnHeadersView View
        {
            get { return mView; }
            set { mView = value; }
        }

        public List<IADIGridColumnHeaderViewModel> Columns
        {
            get { return mColumns; }
        }

        public int FirstVisibleColumn
        {
            get { return Parent.FirstVisibleColumn; }
        }

        public int FixedRowCount
        {
            get { return Parent.FixedRowCount; }
        }

        public double ScrollHorizontalOffset
        {
            get { return Parent.ScrollHorizontalOffset; }
        }

        public double ColumnHeaderHeight
        {
            get { return Parent.ColumnHeaderHeight; }
        }

        public bool RowSelect
        {
            get { return Parent.RowSelect; }
        }

        public int SelectionStartColumn
        {
            get { return Parent.CellSelection.StartColumn; }
        }

        public int SelectionEndColumn
        {
            get { return Parent.CellSelection.EndColumn; }
        }

        public bool CanHighlightSelectedColumns
        {
            get { return Parent.CanHighlightSelectedColumns; }
        }

        public int SetupColumn
        {
            get { return Parent.SetupColumn; }
        }

        /// <summary>
        /// False while a press lands on a part of a header that handles the click itself.
        /// </summary>
        public bool CanSelect
        {
            get { return mCanSelect; }
            set { mCanSelect = value; }
        }

        public Cursor HandCursor
        {
            get { return Cursors.Hand; }
        }

        public Cursor SelectCursor
        {
            get { return Cursors.ScrollS; }
        }

        public Cursor DragCursor
        {
            get { return Cursors.ScrollAll; }
        }

        public string GetColumnHeaderText(int colIdx, string shorterThan)
        {
            return Parent.GetColumnHeaderText(colIdx, shorterThan);
        }

        public double GetColumnHeaderWidth(int colIdx)
        {
            return Parent.GetColumnHeaderWidth(colIdx);
        }

        /// <summary>
        /// Takes a new header view model as the next button's, relaying this model's changes to it.
        /// </summary>
        public void ColumnAdded(IADIGridColumnHeaderViewModel column)
        {
            column.Parent = this;
            column.VisibleIndex = mColumns.Count;
            mColumns.Add(column);
            AddDependentViewModel((RALDARENViewModelBase)column);
        }

        /// <summary>
        /// Also forgets the column view models, so that the buttons rebound next get new ones,
        /// each relaying this model's changes again.
        /// </summary>
        public override void ClearDependentViewModels()
        {
            base.ClearDependentViewModels();
            mColumns.Clear();
        }

        public void RefreshText()
        {
            foreach (IADIGridColumnHeaderViewModel column in mColumns)
                column.RefreshText();
        }

        public void RefreshPositions()
        {
            foreach (IADIGridColumnHeaderViewModel column in mColumns)
                column.RefreshPosition();
        }

        public void RefreshWidths()
        {
            foreach (IADIGridColumnHeaderViewModel column in mColumns)
                column.RefreshWidth();
        }

        /// <summary>
        /// After a scroll the buttons show the columns from the new first visible one: each is
        /// re-indexed and moved, its text and selection refreshed, and buttons are added if more
        /// columns now show.
        /// </summary>
        public void OnDataScrolled()
        {
            for (int i = 0; i < mColumns.Count; ++i)
            {
                mColumns[i].VisibleIndex = i;
                mColumns[i].RefreshPosition();
                mColumns[i].RefreshWidth();
                mColumns[i].RefreshText();
                mColumns[i].RefreshIsSelected();
            }
            if (View != null)
                View.VirtualizeExtraButtonsIfNeeded();
        }
    }
}
