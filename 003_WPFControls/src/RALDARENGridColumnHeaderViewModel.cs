/*
 * View model for one column header cell. It holds only its slot among the shown headers and a
 * parent view model. Column index, text, size, selection flags and horizontal position are
 * computed from the parent (and the parent's parents) each time they are read. The Refresh methods
 * raise PropertyChanged so bindings read those values again after the parent scrolls, resizes or
 * changes selection. Parent must be set before any computed property is read.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace WPFControls
{
    public class RALDARENGridColumnHeaderViewModel : RALDARENViewModelBase, IADIGridColumnHeaderViewModel
    {

        //======================================================================
        //
        #region Properties

        public RALDARENGridColumnHeaderViewModel ()
        {
        }


        public virtual RALDARENGridColumnHeadersViewModel Parent 
        {
            get
            {
                return mParentVM;
            }

            set
            {
                mParentVM = value;
            }
        }

        
        /// <summary>
        /// This is the header's position counted from the first visible column, not the grid column
        /// index.
        /// </summary>
        public int VisibleIndex
        {
            get
            {
                return mVisibleIdx;
            }

            set
            {
                mVisibleIdx = value;
            }
        }

        public int ColumnIndex
        {
            get
            {
                // For example, FirstVisibleColumn 10 and VisibleIndex 3 give column 13. The result
                // changes when the parent scrolls, even though this object does not change.
                return Parent.FirstVisibleColumn + VisibleIndex;
            }
        }


        public string ColumnHeaderText
        {
            get
            {
                string text = Parent.GetColumnHeaderText(ColumnIndex, "");
                return text;
            }
        }

        public bool IsMultiLineHeader
        {
            get
            {
                // True only when the WorkSheet value three levels up is 0.
                return Parent.Parent.Parent.WorkSheet == 0;
            }
        }

        public double Width
        {
            get
            {
                return Parent.GetColumnHeaderWidth( ColumnIndex );
            }
        }

        public double Height
        {
            get
            {
                return Parent.ColumnHeaderHeight;
            }
        }

        /// <summary>
        /// The value -1, which is both the start value and the value RefreshText sets, marks that
        /// no width has been recorded for the current text.
        /// </summary>
        public double WidthForLastTextUpdate
        {
            get
            {
                return mWidthForLastTextUpdate;
            }

            set
            {
                mWidthForLastTextUpdate = value;
            }
        }

        public string TextFromLastUpdate
        {
            get
            {
                return mTextFromLastUpdate;
            }

            set
            {
                mTextFromLastUpdate = value;
            }
        }

        protected override void OnOtherViewModelPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            base.OnOtherViewModelPropertyChanged( sender, e );
        }

        public bool RowSelect
        {
            get
            {
                return mParentVM.RowSelect;
            }
        }

        public bool IsInCellSelection
        {
            get
            {
                // Min and Max order the range, so a selection from 7 back to 4 covers columns 4 to
                // 7.
                int selFirstCol = Math.Min( Parent.SelectionStartColumn, Parent.SelectionEndColumn );
                int selLastCol = Math.Max( Parent.SelectionStartColumn, Parent.SelectionEndColumn );
                return Parent.CanHighlightSelectedColumns && ColumnIndex >= selFirstCol && ColumnIndex <= selLastCol;
            }
        }

        public bool IsLastColumnInCellSelection
        {
            get
            {
                int selFirstCol = Math.Min( Parent.SelectionStartColumn, Parent.SelectionEndColumn );
                int selLastCol = Math.Max( Parent.SelectionStartColumn, Parent.SelectionEndColumn );
                // Unlike IsInCellSelection, this does not check CanHighlightSelectedColumns. It is
                // true for the right-most selected column, which is 7 in the example above.
                return selLastCol == ColumnIndex;
            }
        }

        public bool IsInColSetup
        {
            get
            {
                return ColumnIndex == Parent.SetupColumn;
            }
        }

        public double XTransform
        {
            get
            {
                // The column's left edge in content pixels minus the scroll offset gives its
                // position in the viewport. For example, 110 scrolled by 30 gives 80.
                double x = Parent.Parent.ColPixMap.CellTopLeftToPix( ColumnIndex );
                return x - Parent.Parent.ScrollHorizontalOffset;
            }
        }

        #endregion // Properties

        //======================================================================
        //
        #region Methods

        public void RefreshText()
        {
            // Clearing the recorded width makes the next text update treat the text as new.
            WidthForLastTextUpdate = -1;
            OnPropertyChanged( "ColumnHeaderText" );
        }

        public void RefreshPosition()
        {
            OnPropertyChanged( "XTransform" );
            // IsInCellSelection is raised here too, because scrolling changes which column this
            // header shows.
            OnPropertyChanged( "IsInCellSelection" );
        }

        public void RefreshWidth()
        {
            OnPropertyChanged( "Width" );
        }

        /// <summary>
        /// Call this after the parent's selection range or setup column changes.
        /// </summary>
        public void RefreshIsSelected()
        {
            OnPropertyChanged( "IsInCellSelection" );
            OnPropertyChanged( "IsLastColumnInCellSelection" );
            OnPropertyChanged( "IsInColSetup" );
        }

        #endregion // Methods

        //======================================================================
        //
        private RALDARENGridColumnHeadersViewModel mParentVM;
        
        private int mVisibleIdx;

        private string mTextFromLastUpdate;
        private double mWidthForLastTextUpdate = -1;
    }

}
