/*
 * Paints a vertical ruler strip below a reference area whose width it copies. Each paint draws a
 * frame and a left edge line in the line colour, then a centre line and two marks in the mark
 * colour, one in each half of the strip.
 */
using System.Windows.Forms;
using System.Drawing;


namespace VALBERIO.DashUI.Controls
{
    /// <summary>
    /// Control pionowy.
    /// </summary>
    internal sealed class Vertical : Ruler
    {

        #region Konstruktory

        /// <summary>
        /// Konstruktor kontrolki.
        /// </summary>
        public Vertical(System.Drawing.Point areaLocation, Size areaSize)
        {
            // Vertical position takes areaLocation.X but derives Y from areaSize.Height plus a fixed 25, not from
            // areaLocation.Y.
            this.Location = new System.Drawing.Point(areaLocation.X, areaSize.Height + 25);
            // Width matches the reference area; height is set to 0 here.
            this.Size = new System.Drawing.Size(areaSize.Width, 0);
            this.BackColor = GetControlBackColor();
        }

        #endregion

        #region funkcje

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Pen pen = new Pen(GetLineColor());
            SolidBrush brush = new SolidBrush(GetMarksColor());

            //Ramka:
            e.Graphics.DrawRectangle(pen, 0, -1, this.Width - 1, this.Height);

            //Linie odwzorowujące obszar roboczy:
            e.Graphics.DrawLine(pen, 1, 0, 1, this.Height);

            // From here on the pen uses the mark colour, so the centre line matches the marks.
            pen.Color = brush.Color;

            e.Graphics.DrawLine(pen, this.Width / 2, 0, this.Width / 2, this.Height);

            // With Width 40, the left mark sits at x 10 and the right mark at x 30, both at half
            // height.
            DrawMarks(this.Width / 2 / 2, this.Height / 2, e.Graphics, pen, brush, 'L', false);

            DrawMarks(this.Width / 2 + this.Width / 2 / 2, this.Height / 2, e.Graphics, pen, brush, 'R', false);

            #region sprzątanie
            // Disposing on every paint frees the GDI handles behind the brush and pen.
            brush.Dispose();
            pen.Dispose();
            #endregion

        }
        #endregion

    }

}
