/*
 * Packs rectangles into a fixed area with a shelf scheme. Rectangles are placed left to right in
 * rows, and a row that cannot take the next one is left behind while a new row opens below it.
 * Rows live inside a current block. When the block runs out of height, the block moves to the
 * unused column on the right, and failing that to the strip below the lowest row. Insert returns
 * the placed rectangle, or Rectangle.Empty when nothing fits.
 */
using System.Collections.Generic;
using System.Drawing;

namespace IxlaRel.OpenGL.UI
{
    public class FNMaxRects
    {
        private class Row
        {
            public Size MaxSize;
            public Rectangle Frame = Rectangle.Empty;

            public Row(Size maxSize)
            {
                MaxSize = maxSize;
            }

            public void Add(Rectangle rect)
            {
                Frame = (Frame.Width == 0 ? rect : Rectangle.Union(Frame, rect));
            }

            public bool HasRoomFor(int width, int height)
            {
                // The comparisons are strict, so a rectangle that would exactly fill the remaining
                // width or the row height is refused. Height is checked against the row's limit
                // rather than its current frame, so a taller rectangle grows the row.
                return (width < MaxSize.Width - Frame.Width && height < MaxSize.Height);
            }
        }

        private class Rows : List<Row> { }

        public Size Size { get; set; }
        public int Width { get { return Size.Width; } }
        public int Height { get { return Size.Height; } }

        private Rectangle block;
        private Rows rows = new Rows();

        // constructor
        public FNMaxRects(int width, int height)
        {
            this.Size = new Size(width, height);
            this.block = new Rectangle(0, 0, width, height);
        }

        // add a rectangle of the specified size and return its location or empty
        public Rectangle Insert(int width, int height)
        {
			// In a 100x100 packer, a 30x20 rectangle lands at (0,0) in a new row. Next, 40x25 goes
			// at (30,0) because 40 < 70, and the row frame becomes 70x25. Then another 40x10 fails
			// 40 < 30, so a new row opens at y=25.
			int y = this.block.Y;

			// check if there's still room in the last row
			if (rows.Count > 0)
			{
                Row row = rows[rows.Count - 1];
                y = row.Frame.Bottom;
                if (row.HasRoomFor(width, height))
                {
                    Rectangle rect = new Rectangle(row.Frame.Right, row.Frame.Y, width, height);
                    row.Add(rect);
                    return rect;
                }
			}

            // check if we have room for another row
            if (height > this.block.Bottom - y)
            {
                // do we have room to the right?
                if (this.Size.Width > this.block.Right)
                    this.block = new Rectangle(this.block.Right, 0, this.Size.Width - this.block.Right, this.block.Bottom);

                // do we have room below?
                else if (this.Size.Height > this.block.Bottom && height < this.Size.Height - this.block.Bottom)
                {
                    // find maximum bottom
                    y = 0;
                    foreach (Row row in rows)
                    	if (row.Frame.Bottom > y)
                    		y = row.Frame.Bottom;

                    this.block = new Rectangle(0, y, this.Size.Width, this.Size.Height - this.block.Bottom);
                }

                // otherwise, nope
                else
                    return Rectangle.Empty;
                    
                y = this.block.Y;
            }

            // add a new row
           	Row newRow = new Row(new Size(this.block.Width, this.block.Bottom - y));
            rows.Add(newRow);
            Rectangle newRect = new Rectangle(this.block.X, y, width, height);
            newRow.Add(newRect);
            return newRect;
        }
    }
}
