using System.Drawing;

namespace OpenNETCFbyWELBEZO.Windows.Forms
{
    /// <summary>
    /// One cell of a ListGrid row: its text, and an image of the grid's ImageList.
    /// </summary>
    public class CellItem
    {
        private readonly ListGrid parent;
        private string text;
        private Font font;
        private Color foreColor = Color.Empty;
        private int imageIndex = -1;
        private bool ownerDraw;

        public CellItem(string text, ListGrid parent)
        {
            this.text = text;
            this.parent = parent;
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                if (parent != null)
                {
                    parent.Invalidate();
                }
            }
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

        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; }
        }

        /// <summary>
        /// The cell is drawn by the grid's OnDrawCellItem handler.
        /// </summary>
        public bool OwnerDraw
        {
            get { return ownerDraw; }
            set { ownerDraw = value; }
        }
    }
}
