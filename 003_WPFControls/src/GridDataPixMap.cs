/*
 * Converts between pixel offsets and cell indices along one axis of a grid. Every cell has
 * CellExtent pixels unless SetCellExtent recorded its own size. CellTopLeftToPix and
 * GetSizeOfFirstNCells add up default extents and put in the recorded size for each resized cell
 * below the target. PixToCell walks the same ascending table to reverse that sum. For example,
 * with extent 20 and cell 2 set to 50, cells 0–1 cover 0–40, cell 2 covers 40–90 and cell 3 starts
 * at 90.
 */
using System;
using System.Collections.Generic;

namespace WPFControls
{
    class GridDataPixMap : IADIGridDataPixMap
    {
        //======================================================================
        //
        private double mCellExtent;

        //======================================================================
        //
        private System.Collections.Generic.SortedDictionary<int,double> mResizedCells;

        //======================================================================
        //
        public GridDataPixMap ( double defaultExtent )
        {
            CellExtent = defaultExtent;
            // The key is the cell index and the value is its size. Because the dictionary is
            // sorted, every foreach sees the resized cells in ascending index order.
            mResizedCells = new SortedDictionary<int,double>();
        }

        //======================================================================
        //
        public int PixToCell( double y ) 
        {
            // Negative offsets use only the default extent. With extent 20, y = -5 gives -1.
            if( y < 0 )
                return -(int)Math.Ceiling(-y / CellExtent);
            // With no resized cells, the cell is plain division: y = 45 with extent 20 gives cell
            // 2.
            if( mResizedCells.Count == 0 )
                return (int)Math.Floor(y / CellExtent);

            // resizedCellsBeforeRow is the first index after the last resized cell passed so far.
            // totalSize is the pixel offset where that index starts.
            int row = 0, prevResizedCell = -1, resizedCellsBeforeRow = 0;
            double totalSize = 0;
            foreach( KeyValuePair<int, double> kvp in mResizedCells )
            {
                // This counts the default-sized cells between the previous resized cell and this
                // one.
                int numCells = kvp.Key - resizedCellsBeforeRow;
                double sizeInPixels = numCells * CellExtent;
                // If y lies past that run of default cells, this resized cell is added whole and
                // the search moves on.
                if( sizeInPixels + totalSize < y )
                {
                    // we need to search further up to see where we stop
                    prevResizedCell = kvp.Key;
                    resizedCellsBeforeRow = prevResizedCell + 1;
                    totalSize += (sizeInPixels + kvp.Value);
                    continue;
                }
                else
                {
                    // Here y falls before this resized cell ends. The count starts at the last
                    // resized cell passed, or at 0 if none was passed.
                    row = Math.Max( 0, prevResizedCell );
                    if( y > totalSize )
                    {
                        // After a resized cell, the row already sits on that cell, so Ceiling
                        // counts the default cells entered beyond it. For example, y = 100 with
                        // the table above gives 2 + ceil(10/20) = 3.
                        if( prevResizedCell > -1 )
                            row += (int)Math.Ceiling( ( y - totalSize ) / CellExtent );
                        else
                            row += (int)Math.Floor( ( y - totalSize ) / CellExtent );
                    }

                    return row;
                }
            }

            // y is beyond all resized cells. With the table above, y = 100 gives 3 + floor(10/20)
            // = 3, and y = 50 falls in cell 2.
            if( y > totalSize )
                row = resizedCellsBeforeRow + (int)Math.Floor( ( y - totalSize ) / CellExtent );
            else
                row = prevResizedCell;

            return row;
        }

        //======================================================================
        //
        public double CellTopLeftToPix ( int i )
        {
            // The sum starts as if all i cells had the default extent. Then one default extent is
            // swapped for the recorded size of each resized cell below i. With the table above, i
            // = 4 gives 80 - 20 + 50 = 110.
            double sizeInPixels = i * CellExtent;

            foreach( KeyValuePair<int, double> kvp in mResizedCells )
            {
                // The keys ascend, so the first key at or past i ends the loop.
                if( kvp.Key >= i )
                    break;
                sizeInPixels = sizeInPixels - CellExtent + kvp.Value;
            }

            return sizeInPixels;
        }

        //======================================================================
        //
        public double GetCellExtent ( int i )
        {
            // Negative indices always get the default extent, with no table lookup.
            if( i < 0 )
                return CellExtent;
            double extent = CellExtent;
            // TryGetValue overwrites extent even when the lookup misses, so the default is
            // returned explicitly below.
            if( mResizedCells.TryGetValue( i, out extent ) )
                return extent;
            return CellExtent;
        }

        //======================================================================
        //
        public bool SetCellExtent ( int i, double size )
        {
            // Sizes below 1 pixel are raised to 1.
            if( size < 1 )
                size = 1;

            // The method returns true only when the stored size changes. Setting a cell to the
            // default extent still records it as resized.
            if( !mResizedCells.ContainsKey( i )
                || mResizedCells[i] != size )
            {
                if( mResizedCells.ContainsKey( i ) )
                    mResizedCells.Remove( i );
                mResizedCells.Add( i, size );
                return true;
            }
            return false;
        }

        //======================================================================
        //
        public double GetSizeOfFirstNCells ( int n )
        {
            // This gives the same result as CellTopLeftToPix(n): the total size of cells 0 to n-1.
            double sizeInPixels = n * CellExtent;

            foreach( KeyValuePair<int, double> kvp in mResizedCells )
            {
                if( kvp.Key >= n )
                    break;
                sizeInPixels = sizeInPixels - CellExtent + kvp.Value;
            }

            return sizeInPixels;
        }

        //======================================================================
        //
        public double CellExtent
        {
            get
            {
                return mCellExtent;
            }

            // Changing the default extent moves every default-sized cell but leaves recorded sizes
            // as they are.
            set
            {
                mCellExtent = value;
            }
        }
    }
}
