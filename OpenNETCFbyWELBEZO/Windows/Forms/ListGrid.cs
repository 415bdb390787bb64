/*
 * An owner-drawn list control that paints each row as a run of column cells, with alternating row
 * backgrounds, optional grid lines, per-cell images, fonts and colours, and text cut short with an
 * ellipsis. Rows live in a RowItemCollection and columns in a ColumnCollection, both created by
 * the time the constructor finishes. The base list calls OnDrawItem per row, which walks the
 * columns left to right with a running x offset that places each cell and its divider. Cells
 * marked owner-drawn go to OnDrawCellItem subscribers instead of being painted here. The brush and
 * pen used for even rows and lines are owned here and replaced whenever their colour changes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;


namespace OpenNETCFbyWELBEZO.Windows.Forms
{
    /// <summary>
    /// Represents the Windows list grid control.
    /// </summary>
    public class ListGrid : OwnerDrawnList
    {
        /// <summary>
        /// Pixel gap used as left padding of the first cell, as spacing after a cell image, and as
        /// the extra height added above an image's height.
        /// </summary>
        private const int DRAW_OFFSET = 2;

        /// <summary>
        /// Subscribers of OnDrawCellItem; while this is null, owner-drawn cells are left blank.
        /// </summary>
        DrawCellItem drawCellItemHandler = null;

        private ImageList imageList;

        private bool wrapText = false;

        /// <summary>
        /// Rebuilt before each cell image is drawn so its transparent colour key matches that
        /// image.
        /// </summary>
        private ImageAttributes imageAttr = new ImageAttributes();
        /// <summary>
        /// Created by whichever of BaseItems or the constructor runs first; both check for null, so
        /// only one instance ever exists.
        /// </summary>
        RowItemCollection itemList = null;

        private Color colorEvenItem;
        private Brush evenItemBrush;
        private Color lineColor;
        private Pen penLine;
        private bool showLines;
        private ColumnCollection columnItems;

        public event DrawCellItem OnDrawCellItem
        {
            add { drawCellItemHandler += value; }
            remove { drawCellItemHandler -= value; }
        }

        /// <summary>
        /// Hides the base member and hands out the same collection that BaseItems creates.
        /// </summary>
        public new RowItemCollection RowItems
        {
            get { return itemList; }
        }

        /// <summary>
        /// Creating the collection on first access means the base list never gets null here, even
        /// before the constructor body has run.
        /// </summary>
        protected override IList BaseItems
        {
            get
            {
                if (itemList == null)
                {
                    itemList = new RowItemCollection(this);
                }

                return itemList;
            }
        }

        public Color EvenItemColor
        {
            get { return colorEvenItem; }
            // Only a real change disposes the old brush, builds a new one and repaints; on the
            // first set the brush is still null, so nothing is disposed.
            set
            {
                if (colorEvenItem != value)
                {
                    colorEvenItem = value;

                    if (evenItemBrush != null)
                    {
                        evenItemBrush.Dispose();
                    }

                    evenItemBrush = new SolidBrush(value);

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// OnDrawItem iterates this collection by count, and each row's CellItems are read by the
        /// same column position.
        /// </summary>
        public ColumnCollection ColumnItems
        {
            get { return columnItems; }
        }

        public Color LineColor
        {
            get { return lineColor; }
            // penLine draws every divider and underline in OnDrawItem, so it has to exist before
            // the first paint; the constructor sets it through this setter.
            set
            {
                if (lineColor != value)
                {
                    lineColor = value;
                    
                    if (penLine != null)
                    {
                        penLine.Dispose();
                    }

                    penLine = new Pen(value);
                    
                    Invalidate();
                }
            }
        }

        public bool ShowLines
        {
            get { return showLines; }
            // No Invalidate here, so a change shows only on the next repaint.
            set { showLines = value; }
        }

        public bool WrapText
        {
            get { return wrapText; }
            // Read both by OnDrawItem and by GetItemHeight, which doubles the one-line height when
            // wrapping; this setter neither repaints nor recomputes the height.
            set { wrapText = value; }
        }

        public ImageList ImageList
        {
            get { return imageList; }
            set 
            { 
                // The reference is also pushed into every existing row, so each row sees the same
                // list.
                imageList = value;

                for (int i = 0; i < RowItems.Count; i++)
                {
                    RowItems[i].imageList = imageList;
                }
                
                // ItemHeight only grows here: 16-pixel images with an ItemHeight of 14 give
                // max(18, 14) = 18, and clearing the list never shrinks it because the current
                // height is part of the max.
                if (imageList != null)
                {
                    ItemHeight = Math.Max(imageList.ImageSize.Height + DRAW_OFFSET, ItemHeight);
                }
                else
                {
                    ItemHeight = Math.Max(GetItemHeight(), ItemHeight);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListGrid"/> class.
        /// </summary>
        public ListGrid()
        {
            ShowScrollbar = true;
            ForeColor = SystemColors.ControlText;
            // Going through the setters builds the brush and pen, since the colour fields start
            // empty and so always differ from these system colours.
            EvenItemColor = SystemColors.Control;
            LineColor = SystemColors.ControlText;
            BackColor = SystemColors.Window;

            showLines = true;

            this.Width = 100;
            this.Height = 100;

            using (Graphics cgfx = this.CreateGraphics())
            {
                // Rows are at least as tall as one line of text in the control's font.
                ItemHeight = Math.Max((int)cgfx.MeasureString("A", Font).Height, ItemHeight);
            }

            if (itemList == null)
            {
                itemList = new RowItemCollection(this);
            }

            if (columnItems == null)
            {
                columnItems = new ColumnCollection(this);
            }
        }

        /// <summary>
        /// Appends and repaints, then returns the same item so callers can keep using it.
        /// </summary>
        internal RowItem AddItem(RowItem item)
        {
            itemList.Add(item);
            Invalidate();

            return item;
        }

        /// <summary>
        /// Gets or sets the height of an item.
        /// </summary>
        /// <returns>The height, in pixels, of an item in the <see cref="ListGrid"/>.</returns>
        public override int ItemHeight
        {
            get
            {
                return base.ItemHeight;
            }
            set
            {
                base.ItemHeight = value;
            }
        }

        /// <summary>
        /// Paints one row; an index outside the row collection returns at once, without drawing or
        /// calling the base.
        /// </summary>
        protected override void OnDrawItem(object sender, DrawItemEventArgs e)
        {
            Brush textBrush;
            Font stringFont;
            RowItem rowItem;

            if (e.Index > -1 && e.Index < itemList.Count)
            {
                rowItem = itemList[e.Index];
            }
            else
            {
                return;
            }
            
            Rectangle itemBounds = e.Bounds;

            // Only a state of exactly Selected takes this branch; any combined state paints as an
            // unselected row.
            if (e.State == DrawItemState.Selected)
            {
                e.DrawBackground();
                textBrush = new SolidBrush(SystemColors.HighlightText);
            }
            else
            {
                // Rows 0, 2, 4 and so on get the even colour; odd rows get BackColor.
                if (e.Index % 2 == 0)
                {
                    e.DrawBackground(colorEvenItem);
                }
                else
                {
                    e.DrawBackground(BackColor);
                }

                // The background image is sampled at the row's own y position, so rows together
                // tile it; with lines on, the slice starts one pixel lower and is one pixel
                // shorter.
                if (this.BackgroundImage != null)
                {
                    Rectangle rect = Rectangle.Empty;

                    if (showLines)
                    {
                        rect = new Rectangle(0, itemBounds.Y + 1, this.Width, itemBounds.Height - 1);
                    }
                    else
                    {
                        rect = new Rectangle(0, itemBounds.Y, this.Width, itemBounds.Height);
                    }

                    e.Graphics.DrawImage(this.BackgroundImage, 0, itemBounds.Y + 1, rect, GraphicsUnit.Pixel);
                }

                textBrush = new SolidBrush(rowItem.ForeColor);
            }

            stringFont = rowItem.Font;
            int tmpX = 0;

            // The row-level brush, which this method owns and disposes after the loop; for a
            // selected row it is the highlight brush.
            Brush brushDefaultForeColor = textBrush;

            // Loop through the items and print each string along
            // the x-axis starting all items on the Y coordinate
            for (int i = 0; i < columnItems.Count; i++)
            {
                CellItem cellItem = rowItem.CellItems[i];
                // Font and brush are reset each column, so one cell's overrides never leak into
                // the next.
                textBrush = brushDefaultForeColor;
                stringFont = rowItem.Font;
                
                if (cellItem != null)
                {
                    if (cellItem.Font != null)
                    {
                        stringFont = cellItem.Font;
                    }

                    // Colour priority is cell, then column, then row; when the cell has its own
                    // colour this branch is skipped, so only one extra brush is made.
                    if (columnItems[i].ForeColor != Color.Empty && cellItem.ForeColor == Color.Empty)
                    {
                        textBrush = new SolidBrush(columnItems[i].ForeColor);
                    }

                    if (cellItem.ForeColor != Color.Empty)
                    {
                        textBrush = new SolidBrush(cellItem.ForeColor);
                    }

                    // Set the bounds, which for the first item
                    // is the same as the list box item
                    itemBounds = e.Bounds;

                    // tmpX sums the earlier column widths plus DRAW_OFFSET. With widths 50, 80, 60
                    // and a row at x 0: column 0 sits at 2 (tmpX 2), column 1 at 54 (tmpX 52),
                    // column 2 at 134 (tmpX 132).
                    if (i > 0)
                    {
                        itemBounds.Width = ColumnItems[i].Width;
                        tmpX += ColumnItems[i - 1].Width;
                        itemBounds.X += tmpX + DRAW_OFFSET;
                    }
                    else
                    {
                        itemBounds.Width = ColumnItems[i].Width;
                        tmpX += DRAW_OFFSET;
                        itemBounds.X += DRAW_OFFSET;
                    }

                    // The non-short-circuit or reads both flags; subscribers get the cell bounds,
                    // the whole row bounds, the column index and the row index.
                    if (ColumnItems[i].OwnerDrawn | cellItem.OwnerDraw)
                    {
                        if (drawCellItemHandler != null)
                        {
                            CellItemEventArgs cellItemEventArgs = new CellItemEventArgs(
                                e.Graphics, new Rectangle(itemBounds.X, itemBounds.Y, itemBounds.Width, itemBounds.Height),
                                new Rectangle(
                                    e.Bounds.X,
                                    e.Bounds.Y,
                                    e.Bounds.Width,
                                    e.Bounds.Height), i, e.Index);

                            drawCellItemHandler(this, cellItemEventArgs);
                        }
                    }
                    else if (rowItem.CellItems.Contains(i))
                    {
                        // First we need to check if there is an image in the image list
                        if (cellItem.ImageIndex > -1 && this.imageList != null)
                        {
                            // With no matching image, no space is reserved and the text starts at
                            // the cell's left edge.
                            Image image = imageList.Images[cellItem.ImageIndex];

                            if (image != null)
                            {
                                // The colour of the image's top-left pixel becomes transparent
                                // when the image is drawn.
                                this.imageAttr.Dispose();
                                this.imageAttr = new System.Drawing.Imaging.ImageAttributes();
                                this.imageAttr.SetColorKey(this.BackgroundImageColor(image), this.BackgroundImageColor(image));

                                int iWidth = image.Width;
                                int iHeight = image.Height;

                                // Images wider than the cell shrink to the cell width minus two
                                // offsets; taller ones are cut to the row height. A 16-pixel image
                                // in a 20-pixel row is centred at y + (20 - 16) / 2 = y + 2.
                                if (image.Width > (itemBounds.Width))
                                {
                                    iWidth = itemBounds.Width - DRAW_OFFSET - DRAW_OFFSET;
                                }

                                if (image.Height > (itemBounds.Height))
                                {
                                    iHeight = itemBounds.Height;
                                }

                                iWidth = iWidth < 0 ? 0 : iWidth;
                                iHeight = iHeight < 0 ? 0 : iHeight;

                                Rectangle rect = new Rectangle(itemBounds.X, itemBounds.Y + (itemBounds.Height - iHeight) / 2, iWidth, iHeight);

                                e.Graphics.DrawImage(
                                  image, 
                                  rect, 
                                  0,
                                  0,
                                  image.Width,
                                  image.Height,
                                  GraphicsUnit.Pixel,
                                  this.imageAttr);

                                // The text moves past the image's full width plus the offset, even
                                // when the image was drawn smaller.
                                itemBounds.X += image.Width + DRAW_OFFSET;
                                itemBounds.Width = itemBounds.Width - image.Width - DRAW_OFFSET;
                            }
                        }

                        SizeF textSize = e.Graphics.MeasureString(cellItem.Text, stringFont);

                        // A cell taller than ItemHeight changes the row's font to ItemHeight - 5
                        // points in the same style. This cell keeps drawing with stringFont, so
                        // the new font shows up on the next cells and later draws.
                        if (textSize.Height > this.ItemHeight)
                        {
                            rowItem.Font = new Font(stringFont.Name, this.ItemHeight - 5, rowItem.Font.Style);
                        }

                        string str = cellItem.Text;

                        // The last column is cut to the space left up to the control's right edge;
                        // the others are cut to their own cell width.
                        if (itemBounds.Width < (textSize.Width + itemBounds.X))
                        {
                            if (i == (columnItems.Count - 1))
                            {
                                str = this.TruncateString(e.Graphics, stringFont, str, this.Width - itemBounds.X, "...");
                            }
                            else
                            {
                                str = this.TruncateString(e.Graphics, stringFont, str, itemBounds.Width, "...");
                            }
                        }

                        // Drawing into the cell rectangle lets the text wrap inside the cell.
                        if (this.wrapText)
                        {
                            e.Graphics.DrawString(
                              str, 
                              stringFont, 
                              textBrush, 
                              itemBounds);
                        }
                        else
                        {
                            int iWidth;

                            // The last column gets the control width minus the running offset plus
                            // the offset: a 240-pixel control with tmpX 132 gives 110.
                            if (i == (columnItems.Count - 1))
                            {
                                iWidth = this.Width - tmpX + DRAW_OFFSET;
                            }
                            else
                            {
                                iWidth = itemBounds.Width;
                            }

                            // One line of text, centred vertically in the row.
                            Rectangle rect =  
                                new Rectangle(itemBounds.X, itemBounds.Y + (itemBounds.Height - (int)textSize.Height) / 2, iWidth, (int)textSize.Height);

                            e.Graphics.DrawString(
                              str, 
                              stringFont, 
                              textBrush, 
                              rect);
                        }
                    }
                }
                else
                {
                    // A column without a cell still moves the next columns and its divider along.
                    tmpX += i > 0 ? ColumnItems[i - 1].Width : DRAW_OFFSET;
                }

                // Per-cell brushes are made fresh each column, so any that differ from the row
                // brush are disposed here.
                if (textBrush != brushDefaultForeColor)
                {
                    textBrush.Dispose();
                }

                // No divider after the last column; each one runs from y 0 down to the row's
                // bottom, just right of its column.
                if (showLines && i != columnItems.Count - 1)
                {
                    e.Graphics.DrawLine(
                        penLine,
                        columnItems[i].Width + tmpX,
                        0,
                        columnItems[i].Width + tmpX,
                        e.Bounds.Bottom);
                }
            }

            // The row brush is disposed only after every cell has used it.
            brushDefaultForeColor.Dispose();

            // Draw the underline only if requested
            if (showLines)
            {
                e.Graphics.DrawLine(
                    penLine,
                    0,
                    e.Bounds.Bottom,
                    e.Bounds.Width,
                    e.Bounds.Bottom);
            }

            // The base runs after this row is fully painted.
            base.OnDrawItem(sender, e);
        }

        /// <summary>
        /// Returns the text unchanged when it fits. Otherwise it tries prefixes from the whole
        /// string down, each trimmed and given the suffix, and keeps the first that fits. If none
        /// fits, it retries with the suffix one character shorter ("..." then ".." then "."), and
        /// when even a one-character suffix fails it returns an empty string.
        /// </summary>
        private string TruncateString(
            Graphics g,
            Font font,
            string stringText,
            int maxLength,
            string appendString)
        {
            string newStr = stringText;
            int length;

            SizeF textSize = g.MeasureString(stringText, font);

            if (textSize.Width > maxLength)
            {
                // Starting at the full length means text only slightly too wide can keep every
                // character and just gain the suffix.
                for (length = stringText.Length; length != 0; length--)
                {
                    // Append any additional strings to the string to truncate
                    if (g.MeasureString(stringText.Substring(0, length).Trim() + appendString, font).Width <= maxLength)
                    {
                        newStr = stringText.Substring(0, length).Trim() + appendString;
                        break;
                    }
                }

                // Don't allow entire string to be removed, give at least a letter and the append string
                if (newStr.Equals(stringText))
                {
                    if (appendString.Length - 1 != 0)
                    {
                        newStr = TruncateString(g, font, stringText, maxLength, appendString.Substring(0, appendString.Length - 1));
                    }
                    else
                    {
                        newStr = "";
                    }
                }
            }

            return newStr;
        }

        /// <summary>
        /// Copies the image into a Bitmap to read its top-left pixel; the copy is disposed before
        /// returning.
        /// </summary>
        private Color BackgroundImageColor(Image image)
        {
            using (Bitmap bitMap = new Bitmap(image))
            {
                return bitMap.GetPixel(0, 0);
            }
        }

        /// <summary>
        /// One line of the control's font, or two when wrapping, and never less than the current
        /// ItemHeight.
        /// </summary>
        private int GetItemHeight()
        {
            int height;

            using (Graphics cgfx = this.CreateGraphics())
            {
                if (this.wrapText)
                {
                    height = Math.Max(2 * (int)cgfx.MeasureString("A", this.Font).Height, this.ItemHeight);
                }
                else
                {
                    height = Math.Max((int)cgfx.MeasureString("A", this.Font).Height, this.ItemHeight);
                }
            }

            return height;
        }

        /// <summary>
        /// Each data row is cast to RowItem and added to the collection, so a row of any other type
        /// throws InvalidCastException.
        /// </summary>
        protected override object BuildItemForRow(object row)
        {
            if (DisplayMember == null || DisplayMember == "")
            {
                row.ToString();
            }
            else
            {
                string text = m_properties[DisplayMember].GetValue(row).ToString();
            }

            return itemList.Add((RowItem)row); 
        }

        /// <summary>
        /// Signature every OnDrawCellItem handler must match.
        /// </summary>
        public delegate void DrawCellItem(object sender, CellItemEventArgs cellItemEventArgs);
    }
}
