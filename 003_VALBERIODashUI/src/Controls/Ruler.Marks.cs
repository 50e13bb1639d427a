using System.Drawing;

namespace VALBERIO.DashUI.Controls
{
    /// <summary>
    /// Colours, marks and button areas of the grid's scroll strips: Horizontal is the strip right
    /// of the grid (pages: T top band, U upper half, D lower half, B bottom band), Vertical the
    /// strip under it (L left half, R right half).
    /// </summary>
    internal partial class Ruler
    {
        private const int SCROLL_SIZE = 26;

        public int ScrollSize
        {
            get { return SCROLL_SIZE; }
        }

        protected Color GetControlBackColor()
        {
            return Color.WhiteSmoke;
        }

        protected Color GetLineColor()
        {
            return Color.Gray;
        }

        protected Color GetMarksColor()
        {
            return Color.Black;
        }

        /// <summary>
        /// Draws an arrow centred on (x, y) pointing to dir (U, D, L, R); an edge mark has a bar
        /// at its tip (to the first or last page).
        /// </summary>
        protected void DrawMarks(int x, int y, Graphics g, Pen p, SolidBrush b, char dir, bool edge)
        {
            Point[] pts;
            switch (dir)
            {
                case 'U': pts = new Point[] { new Point(x - 5, y + 3), new Point(x + 5, y + 3), new Point(x, y - 3) }; break;
                case 'D': pts = new Point[] { new Point(x - 5, y - 3), new Point(x + 5, y - 3), new Point(x, y + 3) }; break;
                case 'L': pts = new Point[] { new Point(x + 3, y - 5), new Point(x + 3, y + 5), new Point(x - 3, y) }; break;
                default: pts = new Point[] { new Point(x - 3, y - 5), new Point(x - 3, y + 5), new Point(x + 3, y) }; break;
            }
            g.FillPolygon(b, pts);
            if (edge)
            {
                if (dir == 'U' || dir == 'D')
                    g.DrawLine(p, x - 5, pts[2].Y, x + 5, pts[2].Y);
                else
                    g.DrawLine(p, pts[2].X, y - 5, pts[2].X, y + 5);
            }
        }

        /// <summary>
        /// The page button under (x, y): 'T' or 'B' in the end bands, else 'U' or 'D' by half.
        /// </summary>
        public char GetButtonAt(int x, int y)
        {
            int margin = SCROLL_SIZE + 1;
            if (y < margin)
                return 'T';
            if (y > Height - margin)
                return 'B';
            return y < Height / 2 ? 'U' : 'D';
        }

        public bool IsMouseOnLeftTopBtn(int x, int y)
        {
            return x < Width / 2;
        }

        public bool IsMouseOnRightBottomBtn(int x, int y)
        {
            return x >= Width / 2;
        }
    }
}
