/*
 * Draws a dashboard tile button whose face shows two filled bars, each with a half arrowhead. The
 * upper one points right and the lower one points left, and both are sized from the control's
 * current width and height. The private licence flag is the only state: PaintUplinkArrows and
 * GetFontColor both read it. When set, the arrows are lime green and red and the text keeps the
 * base font color; when clear, arrows and text are gray. The IControl and IBase members expose the
 * inherited control properties and events under those interface types by forwarding each one to
 * the base class.
 */
namespace VALBERIO.DashUI
{
    using VALBERIO.Common;
    using System.Drawing;
    using System.Windows.Forms;

    public class AppButtonDCUplink : CntrlAppButton, IDCUplinkTile, 
        IControl, IAppTile, IBase
    {
        /// <summary>
        /// Defaults to false, so a new button paints gray until Licensed is set.
        /// </summary>
        private bool isLicensed;

        public AppButtonDCUplink()
        {
        }

        protected override Color GetFontColor()
        {
            // An unlicensed tile dims its caption to match its gray arrows; otherwise the base
            // class picks the color.
            if (!this.isLicensed)
            {
                return Color.Gray;
            }
            return base.GetFontColor();
        }

        protected override void PaintDesign(Graphics g)
        {
            this.PaintUplinkArrows(g, 2);
        }

        private void PaintUplinkArrows(Graphics graphics, int variant)
        {
            SolidBrush brush;
            // The starting color follows the licence state, and the finally block disposes the
            // brush even if a fill call throws.
            if (this.isLicensed)
            {
                brush = new SolidBrush(Color.LimeGreen);
            }
            else
            {
                brush = new SolidBrush(Color.Gray);
            }
            try
            {
                int x = 14; // horizontal offset of top line
                int y = 17; // vertial offset of the top line.
                int w = 3;
                int h = 9;
                int bottomY = y + w; // bottom of the top line.
                // Simplifies to Width - 14, leaving the same 14-pixel margin on the right as on
                // the left; with Width 60 this is 46.
                int rightX = x + base.Width - x - x; // right of top line.
                int rightSideBottom = rightX - h;
                int rightSideTop = bottomY - h;
                // Bar length is Width - 37. With Width 60 the top bar spans x 14 to 37, and the
                // arrowhead spans x 37 to 46, rising from y 20 up to y 11.
                int width = rightSideBottom - x;

                // top line
                Rectangle rect = new Rectangle(x, y, width, w);
                graphics.FillRectangle(brush, rect);

                // A right triangle with its corner at the bar's right end and bottom edge, so it
                // reads as a half arrowhead pointing right.
                Point[] points = new Point[3];
                points[0] = new Point(rightX, bottomY);
                points[1] = new Point(rightSideBottom, bottomY);
                points[2] = new Point(rightSideBottom, rightSideTop);
                graphics.FillPolygon(brush, points);

                // bottom line
                rightSideBottom = x;
                x = x + h;
                // The bottom shape mirrors the top one: its bar starts at x 23 with the same
                // length, and it sits 17 pixels above the lower edge. With Height 60 the bar
                // covers y 40 to 43, and its arrowhead at x 14 to 23 drops to y 49, pointing left.
                y = base.Height - y - w;

                rightSideTop = y;
                rightX = rightSideBottom + h;
                bottomY = rightSideTop + h;
                // Only a licensed tile switches the second shape to red; an unlicensed one keeps
                // the gray brush for both shapes.
                if (this.isLicensed)
                {
                    brush.Color = Color.Red;
                }

                rect = new Rectangle(x, y, width, w);
                graphics.FillRectangle(brush, rect);

                points[0] = new Point(rightSideBottom, rightSideTop);
                points[1] = new Point(rightX, rightSideTop);
                points[2] = new Point(rightX, bottomY);
                graphics.FillPolygon(brush, points);
            }
            finally
            {
                // Dispose the SolidBrush when we are done.
                brush.Dispose();
            }
        }

        /// <summary>
        /// The setter only stores the flag and requests no repaint, so a change shows on the next
        /// paint of the button.
        /// </summary>
        public bool Licensed
        {
            get { return isLicensed; }
            set { isLicensed = value; }
        }

        #region IControl Members
        /// <summary>
        /// Each explicit IControl member routes to the inherited Control member, so reading or
        /// writing through the interface changes the same control state.
        /// </summary>
        bool IControl.Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }
        int IControl.Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }
        int IControl.Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }
        Point IControl.Location
        {
            get { return base.Location; }
            set { base.Location = value; }
        }
        Size IControl.Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }
        int IControl.TabIndex
        {
            get { return base.TabIndex; }
            set { base.TabIndex = value; }
        }
        bool IControl.TabStop
        {
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }
        bool IControl.Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        /// <summary>
        /// Handlers added through the interface join the control's own event, so removing one needs
        /// the same delegate instance that was added.
        /// </summary>
        event System.EventHandler IControl.Click
        {
            add { base.Click += value; }
            remove { base.Click -= value; }
        }

        event System.EventHandler IControl.DoubleClick
        {
            add { base.DoubleClick += value; }
            remove { base.DoubleClick -= value; }
        }

        event System.EventHandler IControl.GotFocus
        {
            add { base.GotFocus += value; }
            remove { base.GotFocus -= value; }
        }

        event System.EventHandler IControl.LostFocus
        {
            add { base.LostFocus += value; }
            remove { base.LostFocus -= value; }
        }

        event KeyPressEventHandler IControl.KeyPress
        {
            add { base.KeyPress += value; }
            remove { base.KeyPress -= value; }
        }

        event KeyEventHandler IControl.KeyUp
        {
            add { base.KeyUp += value; }
            remove { base.KeyUp -= value; }
        }

        event MouseEventHandler IControl.MouseMove
        {
            add { base.MouseMove += value; }
            remove { base.MouseMove -= value; }
        }
        event MouseEventHandler IControl.MouseUp
        {
            add { base.MouseUp += value; }
            remove { base.MouseUp -= value; }
        }

        #endregion

        #region IBase

        /// <summary>
        /// Shares the control's own Tag, so a value set through IBase is also seen through
        /// Control.Tag.
        /// </summary>
        object IBase.Tag
        {
            get { return base.Tag; }
            set { base.Tag = value; }
        }

        #endregion
    }
}
