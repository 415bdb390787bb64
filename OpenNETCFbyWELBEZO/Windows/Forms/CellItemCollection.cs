using System;
using System.Collections.Generic;
using System.Drawing;

namespace OpenNETCFbyWELBEZO.Windows.Forms
{
    public class CellItemCollection : System.Collections.CollectionBase
    {
        private ListGrid parent;

        public CellItemCollection(ListGrid parent)
        {
            this.parent = parent;
        } // end CellItemCollection

        // Adds a CellItem to the list
        public CellItem Add(string text, Font font, Color foreColor, int imageIndex)
        {
            // Each overload delegates to the next shorter one, so all Add paths end in the
            // single-argument Add that creates and stores the cell.
            CellItem myCell = Add(text, font, foreColor);

            myCell.ImageIndex = imageIndex;

            return myCell;
        }

        // Adds a CellItem to the list
        public CellItem Add(string text, Font font, Color foreColor)
        {
            CellItem myCell = Add(text, font);

            myCell.ForeColor = foreColor;

            return myCell;
        }

        // Adds a CellItem to the list
        public CellItem Add(string text, Font font)
        {
            CellItem myCell = Add(text);

            myCell.Font = font;

            return myCell;
        }

        // Adds a CellItem to the list
        public CellItem Add(string text)
        {
            // Every new cell is bound to the owning grid, so cells added here always share this
            // collection's parent.
            CellItem myCell = new CellItem(text, parent);
            // Add does not call RefreshItems, unlike Remove and Insert, so the grid is not redrawn
            // when cells are appended.
            List.Add(myCell);
            return myCell;
        }// end Add

        // Removes a CellItem from the list
        public void Remove(CellItem value)
        {
            List.Remove(value);
            parent.RefreshItems();
        }

        // Adds (inserts) a CellItem to the list at the specified index
        public void Insert(int index, CellItem value)
        {
            List.Insert(index, value);
            parent.RefreshItems();
        }

        // Determines whether a specified CellItem is in the Collection
        public bool Contains(CellItem value)
        {
            return List.Contains(value);
        } // end Contains

        // Determines whether a CellItem with a specified index
        // is in this Collection
        public bool Contains(int index)
        {
            // True only for 0 through Count - 1; with an empty collection every index returns
            // false.
            if (index >= 0 && index < List.Count)
                return true;
            else
                return false;
        }// end Contains

        // Indexer method. Returns or sets a CellItem in the Collection 
        // based on its index
        public CellItem this[int index]
        {
            get
            {
                // Only an index at or past Count yields null; a negative index still reaches List
                // and throws.
                if (index + 1 > List.Count)
                    return null;
                return (CellItem)List[index];
            }
            set { List[index] = value; }
        } // end indexer

        // Indexer method. Returns a CellItem with a specific Text
        public CellItem this[string text]
        {
            get
            {
                foreach (CellItem c in List)
                {
                    // Returns the first cell whose Text matches; later duplicates are never
                    // reached, and null is returned when none match.
                    if (c.Text == text)
                        return c;
                }
                return null;
            }
        }// end indexer

        // Returns the index of a CellItem in this Collection
        public int IndexOf(CellItem value)
        {
            return List.IndexOf(value);
        } // end IndexOf
    }
}
