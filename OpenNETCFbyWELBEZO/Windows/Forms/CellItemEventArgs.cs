/*
 * Every value is fixed by the constructor and exposed only through getters. The handler receives
 * the cell and row bounds together, so it can draw across the whole row.
 */
using System;
using System.Drawing;

namespace OpenNETCFbyWELBEZO.Windows.Forms
{
    /// <summary>
    /// An owner-drawn cell of a ListGrid to draw: the cell's and the row's bounds.
    /// </summary>
    public class CellItemEventArgs : EventArgs
    {
        private readonly Graphics graphics;
        private readonly Rectangle cellBounds;
        private readonly Rectangle rowBounds;
        private readonly int column;
        private readonly int row;

        /// <summary>
        /// Column comes before row, and both are ints; a caller that swaps them still compiles.
        /// </summary>
        public CellItemEventArgs(Graphics g, Rectangle cellBounds, Rectangle rowBounds, int column, int row)
        {
            this.graphics = g;
            this.cellBounds = cellBounds;
            this.rowBounds = rowBounds;
            this.column = column;
            this.row = row;
        }

        public Graphics Graphics
        {
            get { return graphics; }
        }

        public Rectangle CellBounds
        {
            get { return cellBounds; }
        }

        public Rectangle RowBounds
        {
            get { return rowBounds; }
        }

        public int Column
        {
            get { return column; }
        }

        public int Row
        {
            get { return row; }
        }
    }
}
