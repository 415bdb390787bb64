using System.Collections;
using System.Drawing;

namespace OpenNETCFbyWELBEZO.Windows.Forms
{
    /// <summary>
    /// One column of a ListGrid: its width, and a text colour over the rows' own.
    /// </summary>
    public class ColumnItem
    {
        private int width;
        private Color foreColor = Color.Empty;
        private bool ownerDrawn;

        public ColumnItem(int width)
        {
            this.width = width;
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        /// <summary>
        /// The column's cells are drawn by the grid's OnDrawCellItem handler.
        /// </summary>
        public bool OwnerDrawn
        {
            get { return ownerDrawn; }
            set { ownerDrawn = value; }
        }
    }

    public class ColumnCollection : CollectionBase
    {
        private ListGrid parent;

        public ColumnCollection(ListGrid parent)
        {
            this.parent = parent;
        }

        public ColumnItem Add(ColumnItem value)
        {
            List.Add(value);
            parent.RefreshItems();
            return value;
        }

        public ColumnItem this[int index]
        {
            get { return (ColumnItem)List[index]; }
        }
    }
}
