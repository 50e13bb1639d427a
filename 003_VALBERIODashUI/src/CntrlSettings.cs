/*
 * Builds a settings screen that stacks caller-supplied buttons in a column, shows a banner label
 * with text and version, and draws divider lines over a home picture. Buttons come from GetNewBtn
 * and are handed back to Init, which positions them, wires their events and adds them to the
 * control. Presses on the buttons, the home picture and the control itself all call EndProcess
 * first. Button and home presses then record an id in the shared Delay state, a mouse move clears
 * it to 0, and releasing the home picture calls HomeButtonUp only when Delay.Invalid(98) is false.
 * Both Action properties must be set before any of these events fire, because invoking a null
 * delegate throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// control
    /// </summary>
    public partial class CntrlSettings : AppViewBase, ISettingsView
    {
        #region ctor

        /// <summary>
        /// contructor
        /// </summary>
        public CntrlSettings ()
        {
            // Creates the home picture and banner label; fonts and buttons are applied later by
            // Init, so Init has to run after construction.
            InitializeComponent ();
        }

        #endregion

        #region public properties

        /// <summary>
        /// get/set HomeButtonUp action
        /// </summary>
        public Action HomeButtonUp { get; set; }

        /// <summary>
        /// get/set EndProcess
        /// </summary>
        public Action EndProcess { get; set; }

        #endregion

        #region methods

        #region public

        /// <summary>
        /// control initialization
        /// </summary>
        /// <param name="version">version number property to display</param>
        /// <param name="homeText">banner text</param>
        /// <param name="buttonList">list of buttons to place</param>
        public void Init (string version, string homeText, List<ISettingsBtn> buttonList)
        {
            // The 8-point bold font holds until the first paint on an XGA device, where the Paint
            // handler below switches it to 16 point.
            lblHome.Font = CEDraw.GetFont (8, FontStyle.Bold);

            // manually build banner
            var c = Color.FromArgb (110, 0, 0);

            // Starting point of the column; a button count outside 1 to 7 matches no case and
            // leaves the first button at (0, 0), and a null list throws on Count.
            var p = new Point (0, 0);

            // Only the starting Y varies with the count: 74 for four buttons, 62 for five and 50
            // for every other listed count, while X is always 58.
            switch (buttonList.Count) {
                case 1:
                    p = new Point (58, 50);
                    break;
                case 2:
                    p = new Point (58, 50);
                    break;
                case 3:
                    p = new Point (58, 50);
                    break;
                case 4:
                    p = new Point (58, 74);
                    break;
                case 5:
                    p = new Point (58, 62);
                    break;
                case 6:
                    p = new Point (58, 50);
                    break;
                case 7:
                    p = new Point (58, 50);
                    break;
            }

            // Each element is cast to SettingsButton, so an ISettingsBtn of another type throws
            // InvalidCastException; buttons stack with no gap, so four buttons each 40 high get
            // tops at Y 74, 114, 154 and 194.
            foreach (SettingsButton btn in buttonList) {
                btn.Location = p;

                // Every button gets the same dark red select color built above.
                btn.SelectColor = c;
                // Pressing a button ends the current process and records its Index in Delay;
                // focusing a button ends the process as well.
                btn.MouseDown += Btns_MouseDown;
                btn.GotFocus += Btns_GotFocus;
                Controls.Add (btn);

                // Point is a struct, so advancing p here moves only the next button and leaves the
                // location already copied into btn unchanged.
                p.Y = p.Y + btn.Height;
            }

            // The banner reads homeText, a space, then version.
            lblHome.Text = homeText + " " + version;
            // This lambda is subscribed on each Init call, so calling Init again adds another
            // Paint handler and adds the buttons a second time.
            picHome.Paint += (s, e) => {

                // Both branches draw a tall line down the full display height and a short line
                // from the top, using wider lines and larger offsets on XGA (x 25 width 18, then x
                // 186 down to 76) than elsewhere (x 0 width 10, then x 111 down to 46).
                if (CEType.XGA == CEDevice.This.Type) {

                    using (var c1 = new GdiPen (new GdiPoint (25, 0), new GdiPoint (25, CEDevice.This.DisplayHeight), 18, Pens.White, Color.Black, null)) {
                        c1.Draw (e.Graphics);
                    }

                    using (var c2 = new GdiPen (new GdiPoint (186, 0), new GdiPoint (186, 76), 2, Pens.White, Color.Black, null)) {
                        c2.Draw (e.Graphics);
                    }

                    // Because it sits inside the paint handler, this re-applies the 16-point font
                    // on every repaint of the picture on XGA.
                    lblHome.Font = CEDraw.GetFont (16, FontStyle.Bold);
                } else {

                    using (var c1 = new GdiPen (new GdiPoint (0, 0), new GdiPoint (0, CEDevice.This.DisplayHeight), 10, Pens.White, Color.Black, null)) {
                        c1.Draw (e.Graphics);
                    }

                    using (var c2 = new GdiPen (new GdiPoint (111, 0), new GdiPoint (111, 46), 2, Pens.White, Color.Black, null)) {
                        c2.Draw (e.Graphics);
                    }
                }
            };
        }

        #endregion

        #region event handlers

        /// <summary>
        /// btns_GotFocus event handlers
        /// </summary>
        /// <param name="b"></param>
        /// <param name="e"></param>
        void Btns_GotFocus (object b, EventArgs e)
        {
            // Focus moving to any button ends the current process even without a press.
            EndProcess ();
        }

        /// <summary>
        /// btns_MouseDown event handlers
        /// </summary>
        /// <param name="b"></param>
        /// <param name="e"></param>
        void Btns_MouseDown (object b, MouseEventArgs e)
        {
            EndProcess ();

            // When Delay.Yes holds, the press still ends the process but its index is not
            // recorded.
            if (Delay.Yes) {
                return;
            }

            // The as-cast yields null for a sender that is not a SettingsButton, which would throw
            // on Index; Init subscribes this handler only on SettingsButtons.
            Delay.Btn = (b as SettingsButton).Index;
        }

        /// <summary>
        /// picHome_MouseDown event handlers
        /// </summary>
        /// <param name="b"></param>
        /// <param name="e"></param>
        void PicHome_MouseDown (object b, MouseEventArgs e)
        {
            EndProcess ();

            if (Delay.Yes) {
                return;
            }

            // 98 is the id this handler stores for the home picture and PicHome_MouseUp checks on
            // release.
            Delay.Btn = 98;
        }

        /// <summary>
        /// picHome_MouseUp event handlers
        /// </summary>
        /// <param name="b"></param>
        /// <param name="e"></param>
        void PicHome_MouseUp (object b, MouseEventArgs e)
        {
            // The release is filtered through Delay with the same id 98 that PicHome_MouseDown
            // stored.
            if (Delay.Invalid (98)) {
                return;
            }

            HomeButtonUp ();
        }

        #endregion

        #region overrides

        /// <summary>
        /// OnMouseMove
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove (MouseEventArgs e)
        {
            base.OnMouseMove (e);

            // Any mouse movement over the control itself clears the recorded id to 0.
            Delay.Btn = 0;
        }

        /// <summary>
        /// OnMouseDown
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown (MouseEventArgs e)
        {
            base.OnMouseDown (e);

            // A press on empty control area ends the current process but records nothing in Delay.
            EndProcess ();
        }

        #endregion

        #region ISetting

        /// <summary>
        /// GetNewBtn method return new ISettingsBtn
        /// </summary>
        /// <param name="i">index</param>
        /// <param name="txt">button text</param>
        /// <param name="size">button size</param>
        /// <returns>ISettingsBtn</returns>
        public ISettingsBtn GetNewBtn (uint i, string txt, Size size)
        {
            // Widths below 48 are rejected with a plain Exception; the height is not checked.
            if (size.Width < 48) {
                throw new Exception ("width < 48");
            }

            // The button copies this control's BackColor at creation time, so a later BackColor
            // change does not reach buttons already made; it joins Controls only when passed to
            // Init.
            var btn = new SettingsButton {
                Index = i,
                Text = txt,
                Size = size,

                ForeColor = Color.White,
                BackColor = BackColor
            };

            return btn;
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// control designer class
    /// </summary>
    public partial class CntrlSettings
    {
        #region fields

        /// <summary>
        /// variable container
        /// </summary>
        IContainer components;

        /// <summary>
        /// picHome control: PictureBox
        /// </summary>
        PictureBox picHome;

        /// <summary>
        /// lblHome control: Label
        /// </summary>
        Label lblHome;

        #endregion

        #region methods

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose (bool disposing)
        {
            // Designer components are disposed only on explicit disposal; the base class then
            // releases the child controls.
            if (disposing && components != null) {
                components.Dispose ();
            }

            base.Dispose (disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// InitializeComponent
        /// </summary>
        void InitializeComponent ()
        {
            // Resources are looked up for this type, and the home picture's image comes from the
            // "Off" entry.
            var resources = new ComponentResourceManager (typeof (CntrlSettings));

            this.picHome = new PictureBox ();
            this.lblHome = new Label ();
            // Layout is suspended while the children are configured and resumed at the end without
            // forcing an immediate pass.
            SuspendLayout ();

            //
            // picHome
            //
            this.picHome.Image = (Image) resources.GetObject ("Off");
            this.picHome.Location = new Point (84, 237);
            this.picHome.Name = "picHome";
            this.picHome.Size = new Size (72, 68);
            this.picHome.SizeMode = PictureBoxSizeMode.StretchImage;
            // Press and release on the home picture drive the Delay-filtered home action.
            this.picHome.MouseDown += PicHome_MouseDown;
            this.picHome.MouseUp += PicHome_MouseUp;

            //
            // lblHome
            //
            this.lblHome.ForeColor = Color.White;
            this.lblHome.Location = new Point (3, -1);
            this.lblHome.Name = "lblHome";
            this.lblHome.Size = new Size (234, 28);
            this.lblHome.Text = "Contoso Tools";

            //
            // control
            //
            this.AutoScaleDimensions = new SizeF (96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.Black;
            this.Controls.Add (this.lblHome);
            this.Controls.Add (this.picHome);

            this.Name = "CntrlSettings";
            // The 240 by 305 area ends exactly at the bottom of the home picture, which spans Y
            // 237 to 305.
            this.Size = new Size (240, 305);
            ResumeLayout (false);
        }

        #endregion

        #endregion
    }
}
