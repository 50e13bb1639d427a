using System;
using System.Windows.Forms;
using System.Drawing;

namespace VALBERIO.Common
{
    public static class GHelper
    {
        /// <summary>
        /// For a view known by its interface: the action runs later if the view is a Control.
        /// </summary>
        public static void DoUIActionLater(object control, Action action, int delay)
        {
            DoUIActionLater(control as Control, action, delay);
        }

        public static void DoUIActionLater(Control control, Action action, int delay)
        {
            if (control == null || action == null) return;

            object[] args = new object[] { control, action, delay };

            System.Threading.ThreadPool.QueueUserWorkItem(DoUIActionLater, args);
        }
        static void DoUIActionLater(object state)
        {
            object[] args = state as object[];
            Control control = args[0] as Control;
            Action action = args[1] as Action;
            int delay = (int)args[2];

            // The wait happens on a pool thread, so the UI thread stays responsive during the
            // delay.
            if (delay > 0) System.Threading.Thread.Sleep(delay);

            // BeginInvoke needs the control's handle: a form that is still being shown gets it soon.
            while (control != null && !control.IsDisposed && !control.IsHandleCreated)
                System.Threading.Thread.Sleep(50);

            if (control != null && !control.IsDisposed)
            {
                // BeginInvoke still throws if the control is disposed (its handle gone) after the check.
                try { control.BeginInvoke(action); } catch (InvalidOperationException) { }
            }
        }

        public static Color HexRgbToColor(string hexColor)
        {
            if (hexColor != null)
            {
                int colorLength = hexColor.Length;

                if (colorLength > 5)
                {
                    if (colorLength > 6)
                    {
                        // Longer input keeps only its last six characters, so a prefix such as "#"
                        // or "0x" is dropped; "#FF8000" becomes "FF8000", giving red 255, green
                        // 128, blue 0.
                        hexColor = hexColor.Substring(colorLength - 6, 6);
                    }

                    // Non-hex characters make Convert.ToByte throw instead of returning
                    // Color.Empty.
                    return Color.FromArgb(Convert.ToByte(hexColor.Substring(0, 2), 16),
                        Convert.ToByte(hexColor.Substring(2, 2), 16),
                        Convert.ToByte(hexColor.Substring(4, 2), 16));
                }
            }

            return Color.Empty;
        }

        public static Color GetFontColor(Color backColor)
        {
            int g = backColor.G;
            int m = (backColor.R + g + backColor.B) / 3;

            // Black is chosen only for bright backgrounds; mid-grey (150,150,150) gets white.
            if ((m > 160 && g > 180) || g > 250)
            {
                return Color.Black;
            }
            else
            {
                return Color.White;
            }
        }
    }
}
