using System.Windows.Forms;
using System.Drawing;

namespace VALBERIO.DashUI.Controls
{
    /// <summary>
    /// Control horizontalny.
    /// </summary>
    internal sealed class Horizontal : Ruler
    {
        /// <summary>
        /// Oznacza grubość ramki zakreślającej obszar roboczy.
        /// </summary>
        public int BORDER_WIDTH = 26;

        #region Konstruktory

        /// <summary>
        /// Konstruktor kontrolki.
        /// </summary>
        public Horizontal(System.Drawing.Point areaLocation, Size areaSize)
        {
            // Width starts at zero and height is the reference height plus BORDER_WIDTH, so the
            // strip is sized by later layout before anything is drawn.
            Size = new System.Drawing.Size(0, areaSize.Height + BORDER_WIDTH);
            // The strip sits directly to the right of the reference area: its left edge is areaLocation.X
            // plus areaSize.Width.
            Location = new System.Drawing.Point(areaLocation.X + areaSize.Width, areaLocation.Y);
            BackColor = GetControlBackColor();
        }

        #endregion

        #region Fukcje

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Pen pen = new Pen(GetLineColor());
            SolidBrush brush = new SolidBrush(GetMarksColor());

            // Guide lines sit one pixel inside the border band; with BORDER_WIDTH 26 the margin is
            // 27.
            int margin = BORDER_WIDTH + 1;

            //Ramka:
            e.Graphics.DrawRectangle(pen, -1, 0, this.Width, this.Height - 1);

            //Linie odwzorowujące obszar roboczy:
            pen.Color = brush.Color;
            e.Graphics.DrawLine(pen, 0, margin, this.Width, margin);
            e.Graphics.DrawLine(pen, 0, this.Height - margin, this.Width, this.Height - margin);
            e.Graphics.DrawLine(pen, 0, this.Height / 2, this.Width, this.Height / 2);

            // X is margin halved, 13 for the default width, so marks start midway across the band.
            int X = (margin) / 2;
            int Y = margin / 2 - 1;

            //margines górny
            DrawMarks(X, Y, e.Graphics, pen, brush, 'U', true);

            // Paired offsets of -3 and +3 around the quarter point draw two mark rows six pixels
            // apart; with Height 100 and margin 27, both centre on 38.
            Y = ((this.Height / 2) + margin) / 2 - 3;

            //górna połowa
            DrawMarks(X, Y, e.Graphics, pen, brush, 'U', false);

            Y = ((this.Height / 2) + margin) / 2 + 3;

            //górna połowa
            DrawMarks(X, Y, e.Graphics, pen, brush, 'U', false);

            // Mirrors the upper-half rows from the bottom edge so the lower pair lies symmetric to
            // the upper pair.
            Y = this.Height - ((this.Height / 2) + margin) / 2 - 3;

            //dolna połowa
            DrawMarks(X, Y, e.Graphics, pen, brush, 'D', false);

            Y = this.Height - ((this.Height / 2) + margin) / 2 + 3;

            //dolna połowa
            DrawMarks(X, Y, e.Graphics, pen, brush, 'D', false);

            Y = this.Height - (margin / 2 + 1);

            //margines dolny
            DrawMarks(X, Y, e.Graphics, pen, brush, 'D', true);

            #region sprzątanie

            // Pen and brush are created on every paint, so they are disposed here to release GDI
            // handles.
            pen.Dispose();

            brush.Dispose();

            #endregion
        }

        #endregion
    }
}
