/*
 * A bordered text field built on LabelPlusAbs, with a resettable default value. The base class
 * draws the text, and this class draws a one-pixel black frame over it. Reset puts the default
 * text back, which is empty unless set.
 */
using System.Drawing;
using System.Windows.Forms;

using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public class LabelPlus : LabelPlusAbs, IBase, IControl, ICaptureField, IFocusField, ILabelPlus
    {
        private Pen m_pen;
        private string m_default;

        public LabelPlus()
        {
            DefaultValue = string.Empty;
            m_pen = new Pen(Color.Black);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_pen.Dispose();
            }
            base.Dispose(disposing);
        }

        // Label
        public string DefaultValue { get { return m_default; } set { m_default = value; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Width − 1 and Height − 1 keep the frame inside the client area, because a one-pixel
            // pen covers width + 1 pixels.
            e.Graphics.DrawRectangle(m_pen, 0, 0, Width - 1, Height - 1);
        }


        /// <summary>
        /// Always reports success; assigning the same text again does not invalidate, through the
        /// base Text setter.
        /// </summary>
        public override bool Reset()
        {
            Text = DefaultValue;
            return true;
        }
    }
}
