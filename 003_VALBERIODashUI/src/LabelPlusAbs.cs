/*
 * A custom-drawn text control base. It keeps a SolidBrush in step with ForeColor and draws Text
 * inset by (3,2) in OnPaint. It also supplies the default focus-field and capture-field members
 * that derived fields such as LabelPlus share. Changes to Text repaint only when the value
 * actually differs, and Reset is virtual so derived classes can restore their own state.
 */
using System.Drawing;
using System.Windows.Forms;


namespace VALBERIO.DashUI
{
    public abstract class LabelPlusAbs : System.Windows.Forms.Control
    {
        protected SolidBrush m_foreColorBrush;
        private int m_focusIndex;

        public LabelPlusAbs()
        {
            Text = string.Empty;
            // The brush is created after base construction, so the ForeColor setter's null check
            // covers any colour set before this line.
            m_foreColorBrush = new SolidBrush(ForeColor);
        }

        protected override void Dispose(bool disposing)
        {
            // The brush is set to null after disposal, so a second Dispose does not release it
            // twice.
            if (disposing && m_foreColorBrush != null)
            {
                m_foreColorBrush.Dispose();
                m_foreColorBrush = null;
            }
            base.Dispose(disposing);
        }

        // IFocusField
        public bool IsFocused { get { return Focused; } }
        public int FocusIndex { get { return m_focusIndex; } set { m_focusIndex = value; } }
        public void FieldFocus() { Focus(); }

        // ICaptureField
        public bool Unlocked() { return true; }
        public virtual bool Reset() { return true; }

        public override System.Drawing.Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                // The old brush is released before the new one replaces it, so each colour change
                // leaves exactly one live brush.
                if (m_foreColorBrush != null) { m_foreColorBrush.Dispose(); }
                m_foreColorBrush = new SolidBrush(ForeColor);
            }
        }

        public override string Text
        {
            get { return base.Text; }
            // Invalidate only runs on a real change; assigning the same string causes no repaint.
            set { if (base.Text != value) { base.Text = value; Invalidate(); } }
        }

        // Label
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The text box starts 3 pixels from the left and 2 from the top, and is the full
            // control size, so long text can run past the right edge and be clipped.
            RectangleF stringArea = new RectangleF(3, 2, Width, Height);
            e.Graphics.DrawString(Text, Font, m_foreColorBrush, stringArea);
        }
    }
}
