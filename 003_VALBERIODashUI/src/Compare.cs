/*
 * Compares two user-entered strings and shows the outcome in a result strip below the entry panel.
 * Init sets fonts and neutral WhiteSmoke colors after construction. Verify2 compares the entry and
 * confirmation boxes, colors the strip green or red, shows a check or X image, copies both texts
 * into the result labels and calls GoodScanAction or BadScanAction. Tapping the case option image
 * flips the case-sensitive flag, swaps its check box image and clears any shown result through
 * ResetAffirmation. Both actions must be set before Verify2 runs, because invoking a null delegate
 * throws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// control
    /// </summary>
    public partial class Compare : VALBERIOApp, ICompare
    {
        #region fields

        /// <summary>
        /// check mark default image
        /// </summary>
        Image imgCheckD = Res.Images.check_box;

        /// <summary>
        /// check mark checked image
        /// </summary>
        Image imgCheckO = Res.Images.check_box1;

        /// <summary>
        /// affirmation check image
        /// </summary>
        Image imgChkAff = Res.Images.CheckAff;

        /// <summary>
        /// affirmation x image
        /// </summary>
        Image imgXAff = Res.Images.X;

        /// <summary>
        /// private member to hold the case option state
        /// </summary>
        bool _caseOn = true;

        #endregion

        #region ctor

        /// <summary>
        /// contructor
        /// </summary>
        public Compare ()
        {
            // Builds the entry panel and result strip; the result picture starts hidden and fonts
            // are set only by Init.
            InitializeComponent ();
        }
        #endregion

        #region public properties

        /// <summary>
        /// get/set the capture data indicator
        /// </summary>
        public bool CaptureData { get; set; }

        /// <summary>
        /// get/set the good scan action
        /// </summary>
        public Action GoodScanAction { get; set; }

        /// <summary>
        /// get/set the bad scan action
        /// </summary>
        public Action BadScanAction { get; set; }

        #endregion

        #region methods

        #region public

        /// <summary>
        /// Init method to initialize the form values
        /// </summary>
        public void Init ()
        {
            // The entry boxes and their labels share one 14-point regular font, and the result
            // labels get a bold font of the same size.
            var f = CEDraw.GetFont (14, FontStyle.Regular);

            txtConfirm.Font = f;
            txtEnter.Font = f;

            lblConfirm.Font = f;
            lblEnter.Font = f;

            f = CEDraw.GetFont (14, FontStyle.Bold);

            lblResult1.Font = f;
            lblResult2.Font = f;

            // WhiteSmoke replaces the Transparent back color set by the designer, so labels and
            // strip match the neutral state that ResetAffirmation restores.
            lblResult1.BackColor = Color.WhiteSmoke;
            lblResult2.BackColor = Color.WhiteSmoke;

            flpResult.BackColor = Color.WhiteSmoke;

            // The checked image matches _caseOn starting as true, so the picture shows
            // case-sensitive mode on first display.
            lblCaseOption.Image = imgCheckO;
        }

        /// <summary>
        /// Verify2 method to validate the user entries
        /// </summary>
        /// <returns></returns>
        public bool Verify2 ()
        {
            // With case on, the texts must be exactly equal to pass. With it off, they are
            // compared ignoring case.
            var bGood = String.Equals (txtConfirm.Text, txtEnter.Text,
                        _caseOn ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);

            // Example: "abc" against "ABC" fails with case on and turns the strip red, but passes
            // with case off and turns it green.
            if (bGood) {
                pbxResult.Image = imgChkAff;

                lblResult1.BackColor = lblResult2.BackColor = Color.Green;
                flpResult.BackColor = Color.Green;

                // The action runs before pbxResult is shown and before the labels get the new
                // texts, so during the call the strip is already recolored but still shows the
                // previous texts.
                GoodScanAction ();
            } else {
                pbxResult.Image = imgXAff;

                lblResult1.BackColor = lblResult2.BackColor = Color.Red;
                flpResult.BackColor = Color.Red;

                BadScanAction ();
            }
            // Visibility is set only after either branch returns, so an action that throws leaves
            // the picture as it was.
            pbxResult.Visible = true;

            // lblResult1 shows the entered text and lblResult2 the confirmation, stacked top to
            // bottom in the strip.
            lblResult1.Text = txtEnter.Text;
            lblResult2.Text = txtConfirm.Text;

            // Returns the same result that chose the colors, image and action.
            return bGood;
        }

        /// <summary>
        /// ResetAffirmation method
        /// </summary>
        public void ResetAffirmation ()
        {
            // Returns labels, colors and picture to the Init state; the text boxes and _caseOn are
            // left untouched.
            lblResult1.Text = lblResult2.Text = String.Empty;
            lblResult1.BackColor = lblResult2.BackColor = Color.WhiteSmoke;

            flpResult.BackColor = Color.WhiteSmoke;

            pbxResult.Visible = false;
        }

        #endregion

        #region private

        /// <summary>
        /// pbx_CaseOption_MouseUp event handler
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        void pbxCaseOption_MouseUp (object s, MouseEventArgs e)
        {
            // Each release flips the mode: the checked image means case-sensitive, the default
            // image case-insensitive.
            if (_caseOn) {
                _caseOn = false;
                lblCaseOption.Image = imgCheckD;
            } else {
                _caseOn = true;
                lblCaseOption.Image = imgCheckO;
            }
            // Clearing here keeps a verdict reached under the old mode from staying on screen
            // after the mode changes.
            ResetAffirmation ();
        }

        /// <summary>
        /// flpResult_MouseUp event handler
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        void flpResult_MouseUp (object s, MouseEventArgs e)
        {
            // A release on the result strip is forwarded to the base class's VALBERIOApp_MouseMove
            // handler with the same sender and arguments.
            VALBERIOApp_MouseMove (s, e);
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// control designer class
    /// </summary>
    public partial class Compare
    {
        #region fields

        /// <summary>
        /// variable container
        /// </summary>
        IContainer components = null;

        /// <summary>
        /// pbxCaseOption control: PictureBoxPlus
        /// </summary>
        PictureBoxPlus pbxCaseOption;

        /// <summary>
        /// lblConfirm control: Label
        /// </summary>
        LabelEx lblConfirm;

        /// <summary>
        /// txtConfirm control: TextBox
        /// </summary>
        TextBoxPlus txtConfirm;

        /// <summary>
        /// lblEnter control: Label
        /// </summary>
        LabelEx lblEnter;

        /// <summary>
        /// txtEnter control: TextBox
        /// </summary>
        TextBoxPlus txtEnter;

        /// <summary>
        /// pbxResult control: PictureBox
        /// </summary>
        PictureBox pbxResult;

        /// <summary>
        /// lblResult1 control: Label
        /// </summary>
        Label lblResult1;

        /// <summary>
        /// lblResult2 control: Label
        /// </summary>
        Label lblResult2;

        /// <summary>
        /// flpResult control: Panel
        /// </summary>
        Panel flpResult;

        /// <summary>
        /// flpAUX control: PanelEx
        /// </summary>
        PanelEx flpAUX;

        /// <summary>
        /// lblCaseOption control: PictureBox
        /// </summary>
        PictureBox lblCaseOption;

        #endregion

        #region methods

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose (bool disposing)
        {
            // Designer components are disposed only on explicit disposal, before the base class
            // releases the children.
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
            // pbxCaseOption sits right of txtEnter but gets no handler here; the case toggle is
            // wired to lblCaseOption instead.
            this.pbxCaseOption = new PictureBoxPlus ();

            this.lblConfirm = new LabelEx ();
            this.txtConfirm = new TextBoxPlus ();

            this.lblEnter = new LabelEx ();
            this.txtEnter = new TextBoxPlus ();

            this.lblCaseOption = new PictureBox ();
            this.lblResult1 = new Label ();

            this.pbxResult = new PictureBox ();
            this.lblResult2 = new Label ();
            this.flpResult = new Panel ();

            this.flpAUX = new PanelEx ();

            ((ISupportInitialize) (this.pbxCaseOption)).BeginInit ();
            // The BeginInit and layout suspensions here pair with the EndInit and ResumeLayout
            // calls at the end.
            this.flpResult.SuspendLayout ();
            this.flpAUX.SuspendLayout ();
            SuspendLayout ();

            //
            // pbxCaseOption
            //
            this.pbxCaseOption.Location = new Point (186, 27);
            this.pbxCaseOption.Name = "pbxCaseOption";
            this.pbxCaseOption.Size = new Size (42, 30);
            this.pbxCaseOption.Tag = "white";
            this.pbxCaseOption.TbxIndex = null;

            //
            // lblConfirm
            //
            this.lblConfirm.Location = new Point (19, 106);
            this.lblConfirm.Name = "lblConfirm";
            this.lblConfirm.Size = new Size (166, 23);
            this.lblConfirm.Tag = "blue";
            this.lblConfirm.Text = "lblConfirm";

            //
            // txtConfirm
            //
            this.txtConfirm.DefaultValue = "";
            // Both boxes share FocusIndex 0 and an empty DefaultValue; TabIndex puts txtEnter
            // first and txtConfirm second.
            this.txtConfirm.FocusIndex = 0;
            this.txtConfirm.Location = new Point (12, 129);
            this.txtConfirm.Name = "txtConfirm";
            this.txtConfirm.PbxIndex = null;
            this.txtConfirm.Size = new Size (216, 23);
            this.txtConfirm.TabIndex = 2;
            this.txtConfirm.Tag = "blue";

            //
            // lblEnter
            //
            this.lblEnter.Location = new Point (19, 4);
            this.lblEnter.Name = "lblEnter";
            this.lblEnter.Size = new Size (166, 23);
            this.lblEnter.Tag = "white";
            this.lblEnter.Text = "lblEnter";

            //
            // txtEnter
            //
            this.txtEnter.DefaultValue = "";
            this.txtEnter.FocusIndex = 0;
            this.txtEnter.Location = new Point (12, 27);
            this.txtEnter.Name = "txtEnter";
            this.txtEnter.PbxIndex = null;
            // 174 wide from X 12 ends at X 186, where pbxCaseOption begins, so txtEnter is
            // narrower than the 216-wide txtConfirm.
            this.txtEnter.Size = new Size (174, 23);
            this.txtEnter.TabIndex = 1;
            this.txtEnter.Tag = "white";

            //
            // picCaseOption
            //
            this.lblCaseOption.Location = new Point (67, 63);
            this.lblCaseOption.Name = "lblCaseOption";
            this.lblCaseOption.Size = new Size (100, 38);

            // This is the only event handler wired inside the entry panel; it toggles case
            // sensitivity.
            this.lblCaseOption.MouseUp += pbxCaseOption_MouseUp;

            //
            // lblResult1
            //
            this.lblResult1.BackColor = Color.Transparent;
            this.lblResult1.ForeColor = Color.White;
            // The result labels sit at Y 8 and 32 in the strip, 151 wide from X 5, ending at X 156
            // just left of pbxResult at X 161.
            this.lblResult1.Location = new Point (5, 8);
            this.lblResult1.Name = "lblResult1";
            this.lblResult1.Size = new Size (151, 21);

            //
            // pbxResult
            //
            this.pbxResult.Location = new Point (161, 7);
            this.pbxResult.Name = "pbxResult";
            this.pbxResult.Size = new Size (49, 49);
            // Hidden until Verify2 shows it; ResetAffirmation hides it again.
            this.pbxResult.Visible = false;

            //
            // lblResult2
            //
            this.lblResult2.BackColor = Color.Transparent;
            this.lblResult2.ForeColor = Color.White;
            this.lblResult2.Location = new Point (5, 32);
            this.lblResult2.Name = "lblResult2";
            this.lblResult2.Size = new Size (151, 21);

            //
            // flpResult
            //
            this.flpResult.Controls.Add (this.pbxResult);
            this.flpResult.Controls.Add (this.lblResult2);
            this.flpResult.Controls.Add (this.lblResult1);
            // The strip starts at Y 190, below flpAUX, which spans Y 23 to 184, so the two panels
            // do not overlap.
            this.flpResult.Location = new Point (12, 190);
            this.flpResult.Name = "flpResult";
            this.flpResult.Size = new Size (217, 63);

            // Only presses on the strip's own surface raise this; presses on its child labels and
            // picture go to those controls.
            this.flpResult.MouseUp += flpResult_MouseUp;

            //
            // flpAUX
            //
            this.flpAUX.BackColor = Color.WhiteSmoke;
            this.flpAUX.Controls.Add (this.lblCaseOption);
            this.flpAUX.Controls.Add (this.pbxCaseOption);
            this.flpAUX.Controls.Add (this.lblConfirm);
            this.flpAUX.Controls.Add (this.txtConfirm);
            this.flpAUX.Controls.Add (this.lblEnter);
            this.flpAUX.Controls.Add (this.txtEnter);
            this.flpAUX.Location = new Point (0, 23);
            this.flpAUX.Name = "flpAUX";
            this.flpAUX.Size = new Size (240, 161);

            //
            // control
            //
            this.AutoScaleDimensions = new SizeF (96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add (this.flpResult);
            this.Controls.Add (this.flpAUX);

            this.Name = "Compare";

            // Each SetChildIndex to 0 brings that panel to the front, so after both calls
            // flpResult is frontmost and flpAUX next, ahead of any controls already in the
            // collection.
            this.Controls.SetChildIndex (this.flpAUX, 0);
            this.Controls.SetChildIndex (this.flpResult, 0);

            ((ISupportInitialize) (this.pbxCaseOption)).EndInit ();
            this.flpResult.ResumeLayout (false);
            this.flpAUX.ResumeLayout (false);
            // Layout resumes without forcing an immediate pass.
            ResumeLayout (false);

        }

        #endregion

        #endregion
    }
}
