/*
 * Subclasses supply the rows by overriding BaseItems and draw them by overriding OnDrawItem; by
 * default the list has no rows. RefreshItems recomputes the scroll bar's visibility, range and
 * page size from the item count and ItemHeight. It runs when ItemHeight, ShowScrollbar or the size
 * changes. OnPaint and OnMouseDown both count rows from the scroll bar's Value while it is shown,
 * else from row 0.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCFbyWELBEZO.Windows.Forms
{
    /// <summary>
    /// A list that draws its own rows: each visible item is handed to OnDrawItem with its bounds,
    /// one ItemHeight a row, from the first row the scroll bar shows. A tap selects a row.
    /// </summary>
    public class OwnerDrawnList : Control
    {
        private int itemHeight;
        private int selectedIndex = -1;
        private bool showScrollbar;
        private string displayMember;
        private readonly VScrollBar scrollBar = new VScrollBar();

        protected PropertyDescriptorCollection m_properties;

        public OwnerDrawnList()
        {
            scrollBar.Dock = DockStyle.Right;
            scrollBar.Visible = false;
            scrollBar.ValueChanged += delegate { Invalidate(); };
            Controls.Add(scrollBar);
        }

        /// <summary>
        /// RefreshItems, OnPaint and OnMouseDown each read this afresh, so an override should
        /// return the current list every time.
        /// </summary>
        protected virtual IList BaseItems
        {
            get { return new ArrayList(); }
        }

        public virtual int ItemHeight
        {
            get { return itemHeight; }
            set
            {
                itemHeight = value;
                RefreshItems();
            }
        }

        public bool ShowScrollbar
        {
            get { return showScrollbar; }
            set
            {
                showScrollbar = value;
                RefreshItems();
            }
        }

        public string DisplayMember
        {
            get { return displayMember; }
            set { displayMember = value; }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Shows the scroll bar when the rows do not fit, and draws the list again.
        /// </summary>
        public void RefreshItems()
        {
            int count = BaseItems.Count;
            // Height 100 with ItemHeight 30 gives 3 rows, and a list shorter than one row still
            // counts 1. With ItemHeight 0 every row counts as visible, so no scroll bar shows.
            int visibleRows = itemHeight > 0 ? Math.Max(1, ClientSize.Height / itemHeight) : count;

            scrollBar.Visible = showScrollbar && count > visibleRows;
            // With LargeChange set to the visible rows, Value stops at count minus visible rows.
            // For 10 items and 3 visible rows, Maximum is 9 and the last page shows rows 7 to 9.
            scrollBar.Maximum = Math.Max(0, count - 1);
            scrollBar.LargeChange = visibleRows;
            Invalidate();
        }

        protected virtual object BuildItemForRow(object row)
        {
            return row;
        }

        protected virtual void OnDrawItem(object sender, DrawItemEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            IList items = BaseItems;
            int first = scrollBar.Visible ? scrollBar.Value : 0;
            // Rows stop short of the docked scroll bar so it does not cover them.
            int width = ClientSize.Width - (scrollBar.Visible ? scrollBar.Width : 0);

            // Stops after the last item or at the bottom edge, drawing a partly visible last row.
            // It also stops at once when ItemHeight is 0, where y would never advance.
            for (int index = first, y = 0; index < items.Count && y < ClientSize.Height && itemHeight > 0; index++, y += itemHeight)
            {
                DrawItemState state = index == selectedIndex ? DrawItemState.Selected : DrawItemState.None;
                OnDrawItem(this, new DrawItemEventArgs(e.Graphics, new Rectangle(0, y, width, itemHeight), index, state, BackColor));
            }

            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Value 4, ItemHeight 20 and a tap at Y 45 give row 4 + 2 = 6. A tap below the last
            // item leaves the selection unchanged.
            int index = (scrollBar.Visible ? scrollBar.Value : 0) + (itemHeight > 0 ? e.Y / itemHeight : 0);
            if (index < BaseItems.Count)
                SelectedIndex = index;

            base.OnMouseDown(e);
        }

        protected override void OnResize(EventArgs e)
        {
            // The scroll bar is refitted to the new height before the base raises Resize.
            RefreshItems();
            base.OnResize(e);
        }
    }
}
