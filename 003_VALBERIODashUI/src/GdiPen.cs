using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// The display classes of the devices.
    /// </summary>
    public enum CEType
    {
        QVGA,
        VGA,
        XGA
    }

    /// <summary>
    /// The device's display: its class and height, from the primary screen.
    /// </summary>
    public sealed class CEDevice
    {
        private static readonly CEDevice instance = new CEDevice();

        private CEDevice()
        {
        }

        public static CEDevice This
        {
            get { return instance; }
        }

        public int DisplayHeight
        {
            get { return Screen.PrimaryScreen.Bounds.Height; }
        }

        public CEType Type
        {
            get
            {
                Rectangle r = Screen.PrimaryScreen.Bounds;
                int longSide = Math.Max(r.Width, r.Height);
                if (longSide >= 1024)
                    return CEType.XGA;
                if (longSide >= 640)
                    return CEType.VGA;
                return CEType.QVGA;
            }
        }
    }

    public struct GdiPoint
    {
        public int X;
        public int Y;

        public GdiPoint(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// A line from one point to another, drawn width pixels wide in the pen's colour.
    /// </summary>
    public sealed class GdiPen : IDisposable
    {
        private readonly GdiPoint from;
        private readonly GdiPoint to;
        private Pen pen;

        public GdiPen(GdiPoint from, GdiPoint to, int width, Pen pen, Color backColor, object tag)
        {
            this.from = from;
            this.to = to;
            this.pen = new Pen(pen.Color, width);
        }

        public void Draw(Graphics g)
        {
            g.DrawLine(pen, from.X, from.Y, to.X, to.Y);
        }

        public void Dispose()
        {
            if (pen != null)
            {
                pen.Dispose();
                pen = null;
            }
        }
    }
}
