using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.DashUI {
    /// <summary>
    /// A custom control.
    /// </summary>
    public class CustomCntrl : Control
    {
        #region fields

        /// <summary>
        /// private member to hold left text value
        /// </summary>
        string _leftText;

        /// <summary>
        /// private member to hold right text value
        /// </summary>
        string _rightText;

        #endregion

        #region ctor
        /// <summary>
        /// constructor
        /// </summary>
        public CustomCntrl ()
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// get/set the control's text
        /// </summary>
        public override string Text {
            get { return base.Text; }

            set {
                // Setting Text directly drops any left and right strings, so only centred text is
                // drawn until SetText is called again.
                _leftText = _rightText = null;
                base.Text = value;
            }
        }

        #endregion

        #region methods

        #region public

        /// <summary>
        /// SetText with 3 parameters left, center and right.
        /// </summary>
        /// <param name="left">left text value</param>
        /// <param name="center">center text value</param>
        /// <param name="right">right text value</param>
        public void SetText (string left, string center, string right)
        {
            // The side strings are stored before base.Text is set. The control is repainted
            // even when center equals the current text and no TextChanged fires.
            _leftText = left;
            _rightText = right;
            base.Text = center;
            Invalidate ();
        }
        #endregion

        #region protected

        /// <summary>
        /// OnTextChanged event handler
        /// </summary>
        /// <param name="e">EventArgs (empty)</param>
        protected override void OnTextChanged (EventArgs e)
        {
            base.OnTextChanged (e);

            // Without this, a change of text is not shown until something else forces a repaint.
            Invalidate ();
        }
        
        /// <summary>
        /// OnPaint
        /// </summary>
        /// <param name="e">PaintEventArgs (empty)</param>
        protected override void OnPaint (PaintEventArgs e)
        {
            base.OnPaint (e);

            using (Brush brush = new SolidBrush (Color.Black)) {

                // One StringFormat is shared by all three strings. LineAlignment stays Center, so
                // each is centred vertically on Height / 2, and only Alignment changes.
                using (StringFormat format = new StringFormat ()) {
                    // Locate the text in the center of bar.
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    e.Graphics.DrawString (Text,
                                           Font,
                                           brush,
                                           Width / 2,
                                           Height / 2,
                                           format);

                    // Draw the left text if defined.
                    if (null != _leftText) {
                        format.Alignment = StringAlignment.Near;
                        // Drawing at X -1 with Near alignment starts the text one pixel past the
                        // left edge.
                        e.Graphics.DrawString (_leftText,
                                               Font,
                                               brush,
                                               -1,
                                               Height / 2,
                                               format);
                    }

                    // Draw the right text if defined.
                    if (null != _rightText) {
                        format.Alignment = StringAlignment.Far;
                        // With Far alignment the text ends at Width + 1, one pixel past the right
                        // edge. Long side texts can overlap the centre text, since nothing clips
                        // them.
                        e.Graphics.DrawString (_rightText,
                                               Font,
                                               brush,
                                               (Width + 1),
                                               Height / 2,
                                               format);
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
