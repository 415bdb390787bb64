/*
 * Holds the text, font, color and image index that describe one entry of a ListBoxEx. Each public
 * setter stores the new value and, when a parent list box is attached, invalidates it so the
 * change gets repainted; a detached item just keeps the value. The parent link and the image list
 * are assigned through internal members, so only code in this assembly can attach an item or give
 * it images.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace OpenNETCFbyWELBEZO.Windows.Forms
{
    public class ListItem : System.ComponentModel.Component
    {
        string text = "";

        //**************************
        // Item appearance settings
        //**************************
        private Font font;
        private Color foreColor;

        internal ImageList imageList;
        /// <summary>
        /// Stays -1 unless a constructor or the setter supplies an index.
        /// </summary>
        int imageIndex = -1;

        private ListBoxEx parent;

        public ListItem ()
        {
            // Every constructor chains here, so each item starts with 9-point regular Tahoma and
            // black text.
            font = new Font("Tahoma", 9, FontStyle.Regular);
            foreColor = Color.Black;
        }

        public ListItem(string text) 
            : this ()
        {
            this.text = text;
        }
        
        public ListItem(string text, int imageIndex) 
            : this ()
        {
            this.text = text;
            this.imageIndex = imageIndex;
        }
        
        public override string ToString()
        {
            // Returns the item text, so an item shown as a string reads as its Text.
            return this.text;
        }
        
        public string Text
        {
            get { return text; }
            set 
            {
                text = value;
                // Nothing is repainted while the item has no parent.
                if (parent != null)
                {
                    parent.Invalidate();
                }
            }
        }

        public Font Font
        {
            get { return font; }
            set 
            {
                font = value;
                if (parent != null)
                {
                    parent.Invalidate();
                }
            }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set 
            {
                foreColor = value;
                if (parent != null)
                {
                    parent.Invalidate();
                }
            }
        }

        internal ListBoxEx Parent
        {
            get { return parent; }
            // Setting this invalidates nothing; it only records which list box the other setters
            // repaint.
            set { parent = value; }
        }

        public ImageList ImageList
        {
            get { return imageList; }
        }

        public int ImageIndex
        {
            get { return imageIndex; }
            set 
            { 
                imageIndex = value;
                if (parent != null)
                {
                    parent.Invalidate();
                }
            }
        }
    }
}
