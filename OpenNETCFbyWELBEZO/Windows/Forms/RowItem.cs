using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCFbyWELBEZO.Windows.Forms
{
    /// <summary>
    /// One row of a ListGrid: its cells, and the font and colour they take unless they have their own.
    /// </summary>
    public class RowItem
    {
        private ListGrid parent;
        private CellItemCollection cellItems;
        private Font font;
        private Color foreColor = Color.Empty;

        internal ImageList imageList;

        public RowItem()
        {
        }

        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        public ListGrid Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// The cells, bound to the grid the row belongs to when they are first asked for.
        /// </summary>
        public CellItemCollection CellItems
        {
            get
            {
                if (cellItems == null)
                {
                    cellItems = new CellItemCollection(parent);
                }

                return cellItems;
            }
        }
    }
}
