/*
 * Carries one row from OwnerDrawnList.OnPaint to OnDrawItem. The list's back colour is kept
 * private and read only by the parameterless DrawBackground.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCFbyWELBEZO.Windows.Forms
{
    /// <summary>
    /// One row of an OwnerDrawnList to draw.
    /// </summary>
    public class DrawItemEventArgs : EventArgs
    {
        private readonly Graphics graphics;
        private readonly Rectangle bounds;
        private readonly int index;
        private readonly DrawItemState state;
        private readonly Color backColor;

        public DrawItemEventArgs(Graphics graphics, Rectangle bounds, int index, DrawItemState state, Color backColor)
        {
            this.graphics = graphics;
            this.bounds = bounds;
            this.index = index;
            this.state = state;
            this.backColor = backColor;
        }

        public Graphics Graphics
        {
            get { return graphics; }
        }

        public Rectangle Bounds
        {
            get { return bounds; }
        }

        public int Index
        {
            get { return index; }
        }

        public DrawItemState State
        {
            get { return state; }
        }

        /// <summary>
        /// Fills the row with the highlight colour when it is selected, else with the list's colour.
        /// </summary>
        public void DrawBackground()
        {
            // The state is tested as a flag, so a row whose state has Selected among other flags
            // still gets the highlight.
            DrawBackground((state & DrawItemState.Selected) != 0 ? SystemColors.Highlight : backColor);
        }

        public void DrawBackground(Color color)
        {
            // The brush is disposed as soon as the fill is done.
            using (SolidBrush brush = new SolidBrush(color))
            {
                // Only the row's rectangle is filled, for example (0, y, width, ItemHeight) as
                // OnPaint builds it.
                graphics.FillRectangle(brush, bounds);
            }
        }
    }
}
