/*
 * A dashboard user control that turns the fields of an AppInfo into labels, text boxes,
 * radio-button groups and text-only boxes, placed on pages handed out by a PanelManager. Each page
 * is a grid of six slots, two columns by three rows, and the running numrow value tracks the next
 * free slot. CreateNewCntrl decides how many slots each field type takes and moves to slot 1 when
 * the field does not fit; GetPositionVariables turns a slot into pixel coordinates. When the app
 * has capture fields, a data grid is added below and resized if only one page was used. In View
 * state the pages are disabled, whether SetState is called before or after the controls are built.
 */
using VALBERIO.Common;
using VALBERIO.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// This user control opens an Application with the corresponding appInfo model.
    /// </summary>
    public class VALBERIOApp : AppViewBase
    {

        #region PRIVATE MEMBERS

        /// <summary>
        /// Stays null until CreateNewControls runs, so the page methods below do nothing before
        /// then.
        /// </summary>
        private PanelManager _pm;

        #endregion

        public VALBERIOApp()
        {
            this.InitializeComponent();
            // Set after InitializeComponent so the designer's font does not replace it.
            this.TitleLabel.Font = CEDraw.GetFont(12, FontStyle.Bold);
        }

        #region PUBLIC PROPERTIES

        public Label TitleLabel { get { return lbl; } }
        public VALBERIOButton VALBERIOButton1 { get { return valberioBtn1; } }
        public VALBERIOButton VALBERIOButton2 { get { return valberioBtn2; } }
        public VALBERIOButton VALBERIOButton3 { get { return valberioBtn3; } }

        #endregion

        #region EVENT HANDLERS

        /// <summary>
        /// Any mouse movement over the control resets Delay.Btn to 0 when it is not already 0.
        /// </summary>
        protected virtual void VALBERIOApp_MouseMove(object sender, MouseEventArgs e)
        {
            if (Delay.Btn != 0)
                Delay.Btn = 0;
        }

        #endregion

        #region PUBLIC METHODS
        public void SetVALBERIOBtnNames(string n1, string n2, string n3)
        {
            valberioBtn1.Text = n1;
            valberioBtn2.Text = n2;
            valberioBtn3.Text = n3;
        }
        #endregion

        #region IApplication Members

        public override int PageCount()
        {
            if (_pm != null)
                return _pm.PageCount;
            else
                return 0;
        }

        public override void EnablePages(bool enable)
        {
            if (_pm != null)
                _pm.EnablePages(enable);
        }

        #endregion

        /// <summary>
        /// Takes either a focus field, whose parent's Tag holds the page number, or a boxed int
        /// page number. Anything else fails the cast, and every exception is swallowed, so a bad
        /// argument leaves the page unchanged.
        /// </summary>
        public override void MoveTo(Object o)
        {
            if (_pm != null)
            {
                try
                {
                    IFocusField focusField = o as IFocusField;
                    int n = (focusField != null) ? (int)((IBase)CntlHelp.GetParent(focusField)).Tag : (int)o;
                    _pm.MoveToPage(n);
                }
                catch { }
            }
        }

        #region CONTROL CREATION ROUTINES

        private IPanelEx GetPanel(double position)
        {
            return _pm.GetPanel(this, position);
        }

        /// <summary>
        /// Runs only once per control, because a non-null _pm returns early. Fields are laid out in
        /// order with numrow starting at slot 1.
        /// </summary>
        public override void CreateNewControls(AppInfo app)
        {
            if (_pm != null)
                return;

            _pm = new PanelManager(12, 216);
            int numrow = 1;

            for (int i = 0; i < app.Fields.Count; i++)
                CreateNewCntrl(app.Fields[i], ref numrow, i);

            if (app.HasValidCaptureFields)
            {
                IDataGridEx grid = new DataGridEx();
                grid.BackgroundColor = CEDraw.FromRgb(128, 128, 128);
                grid.Location = new Point(12, 195);
                grid.RowHeadersVisible = false;
                grid.Size = new Size(216, 57);
                grid.TabIndex = 30;
                grid.TabStop = false;
                CntlHelp.Add(this, grid);

                // With a single page the grid takes the rows the fields left empty: numrow below 4
                // means only the top row was used, so the panel shrinks to 60 and the grid starts
                // at 102. Below 6 means two rows were used, so the panel is 120 high and the grid
                // starts at 155.
                if (_pm.PanelPages.Count == 1)
                {
                    if (numrow < 4)
                    {
                        grid.Location = new Point(12, 102);
                        grid.Size = new Size(216, 147);
                        _pm.PanelPages[0].Size = new Size(216, 60);
                    }
                    else if (numrow < 6)
                    {
                        grid.Location = new Point(12, 155);
                        grid.Size = new Size(216, 93);
                        _pm.PanelPages[0].Size = new Size(216, 120);
                    }
                }
            }
            // Applies a View state that was set before the controls existed.
            if (_state == AppState.View)
                EnablePages(false);
        }

        /// <summary>
        /// Stored so that CreateNewControls can apply it later.
        /// </summary>
        private AppState _state = AppState.Standard;

        /// <summary>
        /// In view mode the records are only shown: the field pages take no input.
        /// </summary>
        public override void SetState(int state)
        {
            _state = (AppState)state;
            EnablePages(_state != AppState.View);
        }

        /// <summary>
        /// Slots are odd on the left and even on the right, so full-width fields first round numrow
        /// up to an odd slot. A field that needs three rows must start at 1, two rows at 1 or 3,
        /// and one full row at 1, 3 or 5; half-width fields take any slot up to 6. The slots taken
        /// are then added. For example, a DayControl at slot 1 moves numrow to 2, and a following
        /// DateControl rounds up to 3, sits at (0, 61) and leaves numrow at 5.
        /// </summary>
        private void CreateNewCntrl(FieldInfo fld, ref int numrow, int n)
        {
            IPanelEx panel = null;
            int x = 0;
            int y = 0;

            switch (fld.CntrlType)
            {
                case ControlType.LabelControl:

                    if ((numrow % 2) == 0)
                        numrow += 1;
                    if (numrow > 1)
                        numrow = 1;

                    panel = GetPanel(numrow);
                    GetPositionVariables(ref x, ref y, numrow);
                    GenerateTextBoxControl(fld, panel, x, y, 216, 139, n);

                    numrow += 6;
                    break;

                case ControlType.BoxLabelControl:

                    if ((numrow % 2) == 0)
                        numrow += 1;
                    if (numrow > 3)
                        numrow = 1;

                    panel = GetPanel(numrow);

                    GetPositionVariables(ref x, ref y, numrow);
                    GenerateTextBoxControl(fld, panel, x, y, 216, 84, n);

                    numrow += 4;
                    break;

                case ControlType.DateControl:

                    if ((numrow % 2) == 0)
                        numrow += 1;
                    if (numrow > 5)
                        numrow = 1;

                    panel = GetPanel(numrow);
                    GetPositionVariables(ref x, ref y, numrow);
                    GenerateTextBoxControl(fld, panel, x, y, 216, 29, n);
                    numrow += 2;
                    break;

                case ControlType.DayControl:
                    if (numrow > 6)
                        numrow = 1;
                    panel = GetPanel(numrow);

                    GetPositionVariables(ref x, ref y, numrow);
                    GenerateTextBoxControl(fld, panel, x, y, 102, 29, n);

                    numrow++;
                    break;

                // The group height depends on MaxLength: up to 2 buttons fill one row, 3 or 4 fill
                // two, and more fill three. So the group moves to slot 1 when slot 5 is asked to
                // hold more than one row or slot 3 more than two; at slot 3 with MaxLength 4 it
                // stays and numrow becomes 7.
                case ControlType.CurrencyControl:

                    if ((numrow % 2) == 0)
                        numrow += 1;
                    if ((numrow > 5) || (numrow == 5 && fld.MaxLength > 2) || (numrow == 3 && fld.MaxLength > 4))
                        numrow = 1;

                    panel = GetPanel(numrow);
                    GetPositionVariables(ref x, ref y, numrow);
                    CreateRadioButtonControl(fld, panel, x, y, n);
                    if (fld.MaxLength > 4)
                        numrow += 6;
                    else if (fld.MaxLength > 2)
                        numrow += 4;
                    else
                        numrow += 2;

                    break;

                case ControlType.ExtendedHeadingControl:
                    if ((numrow % 2) == 0)
                        numrow += 1;
                    if (numrow > 1)
                        numrow = 1;

                    panel = GetPanel(numrow);
                    GetPositionVariables(ref x, ref y, numrow);
                    GenerateLabelControl(fld, panel, x, y, 216, 139, n);

                    numrow += 6;
                    break;

                case ControlType.HeadingControl:

                    if ((numrow % 2) == 0)
                        numrow += 1;
                    if (numrow > 3)
                        numrow = 1;

                    panel = GetPanel(numrow);
                    GetPositionVariables(ref x, ref y, numrow);
                    GenerateLabelControl(fld, panel, x, y, 216, 84, n);

                    numrow += 4;
                    break;

                case ControlType.TextControl:
                    if ((numrow % 2) == 0)
                        numrow += 1;
                    if (numrow > 5)
                        numrow = 1;

                    panel = GetPanel(numrow);
                    GetPositionVariables(ref x, ref y, numrow);
                    GenerateLabelControl(fld, panel, x, y, 216, 29, n);
                    numrow += 2;
                    break;

                case ControlType.TextOnlyControl:
                    if (numrow > 6)
                        numrow = 1;
                    panel = GetPanel(numrow);

                    GetPositionVariables(ref x, ref y, numrow);
                    GenerateLabelControl(fld, panel, x, y, 102, 29, n);

                    numrow++;
                    break;

                case ControlType.AlphaNumControl:
                    if ((numrow % 2) == 0)
                        numrow += 1;
                    if ((numrow > 5) || (numrow == 5 && fld.MaxLength > 2) || (numrow == 3 && fld.MaxLength > 4))
                        numrow = 1;

                    panel = GetPanel(numrow);

                    GetPositionVariables(ref x, ref y, numrow);
                    GenerateTextOnlyControl(fld, panel, x, y, n);

                    if (fld.MaxLength > 4)
                        numrow += 6;
                    else if (fld.MaxLength > 2)
                        numrow += 4;
                    else
                        numrow += 2;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The shown text is the field's default or constant value, otherwise its format string
        /// when characters are format-restricted, otherwise null. A 23-pixel caption label sits
        /// above the text area, and both carry the field index plus one as Tag.
        /// </summary>
        private void GenerateLabelControl(FieldInfo fld, IPanelEx panel, int x, int y, int width, int height, int n)
        {
            string txt = null;

            if (fld.DefaultValType == DefaultValType.Default || fld.DefaultValType == DefaultValType.Constant)
                txt = fld.DefaultValue;
            else if (fld.AllowedChars == AllowedCharType.Format)
                txt = fld.GetAllowedFormat();

            ILabelEx lbl = new LabelEx();

            Font fo = CEDraw.GetFont(14, FontStyle.Regular);
            lbl.Font = fo;
            lbl.Location = new Point(x, y);
            lbl.Size = new Size(width, 23);
            ((IBase)lbl).Tag = n + 1;

            ILabelPlus txtBox = new LabelPlus();
            txtBox.Font = fo;
            txtBox.BackColor = this.BackColor;
            ((IBase)txtBox).Tag = n + 1;
            txtBox.Location = new Point(x, y + lbl.Height);
            txtBox.Size = new Size(width, height);
            txtBox.DefaultValue = txt;
            CntlHelp.Add(panel, lbl);
            CntlHelp.Add(panel, txtBox);

        }

        /// <summary>
        /// Uses the same one-, two- or three-row sizes as the radio group, chosen by MaxLength, and
        /// takes its font size from MinLength.
        /// </summary>
        private void GenerateTextOnlyControl(FieldInfo fld, IPanelEx panel, int x, int y, int n)
        {
            Size size;
            if (fld.MaxLength < 3)
                size = new Size(216, 52);
            else if (fld.MaxLength < 5)
                size = new Size(216, 52 * 2 + 3);
            else
                size = new Size(216, 52 * 3 + 6);

            float fontsize = fld.MinLength;

            ITextOnlyPlus txtBox = new TextOnlyPlus();
            txtBox.Font = CEDraw.GetFont(fontsize, FontStyle.Regular);
            ((IBase)txtBox).Tag = n + 1;
            txtBox.Location = new Point(x, y);
            txtBox.BackColor = panel.BackColor;
            txtBox.Size = size;
            CntlHelp.Add(panel, txtBox);
        }

        /// <summary>
        /// Text boxes taller than 30 pixels become multiline. A locked field narrows the box by 42
        /// pixels and puts a 42-by-30 picture box to its right: at width 216 the box is 174 wide
        /// and the picture sits at x + 174.
        /// </summary>
        private void GenerateTextBoxControl(FieldInfo fld, IPanelEx panel, int x, int y, int width, int height, int n)
        {
            string txt = null;

            if (fld.DefaultValType == DefaultValType.Default || fld.DefaultValType == DefaultValType.Constant)
                txt = fld.DefaultValue;
            else if (fld.AllowedChars == AllowedCharType.Format)
                txt = fld.GetAllowedFormat();

            bool locked = (fld.LockType != LockType.NotLocked);

            ILabelEx lbl = new LabelEx();

            Font fo = CEDraw.GetFont(14, FontStyle.Regular);
            lbl.Font = fo;
            lbl.Location = new Point(x, y);
            lbl.Size = new Size(width, 23);
            ((IBase)lbl).Tag = n + 1;

            ITextBoxPlus txtBox = new TextBoxPlus();
            txtBox.Font = fo;
            txtBox.Location = new Point(x, y + lbl.Height);
            ((IBase)txtBox).Tag = n + 1;
            if (height > 30)
                txtBox.Multiline = true;
            if (txt != null)
                txtBox.DefaultValue = txt;

            IPictureBoxPlus unlock = null;

            if (locked)
            {
                txtBox.Size = new Size(width - 42, height);

                unlock = new PictureBoxPlus();
                unlock.Size = new Size(42, 30);
                unlock.Location = new Point(x + txtBox.Width, txtBox.Location.Y);
                ((IBase)unlock).Tag = n + 1;
            }
            else
                txtBox.Size = new Size(width, height);

            CntlHelp.Add(panel, lbl);
            CntlHelp.Add(panel, txtBox);
            if (unlock != null)
                CntlHelp.Add(panel, unlock);

        }

        /// <summary>
        /// Creates MaxLength buttons, each stacked 3 pixels below the one before it; a MaxLength of
        /// zero or less creates none.
        /// </summary>
        private void CreateRadioButtonControl(FieldInfo fld, IPanelEx panel, int x, int y, int n)
        {
            int buttonCount = fld.MaxLength;

            RBtnGroupBox grp = new RBtnGroupBox
            {
                Location = new Point(x, y),
                BackColor = this.BackColor,
                Tag = n + 1,
                MinLength = fld.MinLength
            };

            if (buttonCount < 3)
                grp.Size = new Size(216, 52);
            else if (buttonCount < 5)
                grp.Size = new Size(216, 52 * 2 + 3);
            else
                grp.Size = new Size(216, 52 * 3 + 6);
            List<IRadioButtonPlus> list = new List<IRadioButtonPlus>();

            RadioButtonPlus rdioBtn;

            int yloc = 0;
            Font fo = CEDraw.GetFont(14, FontStyle.Regular);

            for (int i = 0; i < buttonCount; i++)
            {
                rdioBtn = new RadioButtonPlus();
                rdioBtn.Font = fo;
                rdioBtn.Location = new Point(0, yloc);
                rdioBtn.Size = new Size(216, rdioBtn.Height + 3);

                yloc += rdioBtn.Height + 3;
                list.Add(rdioBtn);
            }

            grp.SetRadioButtons(list);

            CntlHelp.Add(panel, grp);
        }

        /// <summary>
        /// Slot to pixels: columns at x 0 and 114, rows at y 6, 61 and 116. Slot 4, for example,
        /// gives (114, 61). A slot outside 1 to 6 throws.
        /// </summary>
        private void GetPositionVariables(ref int x, ref int y, int numrow)
        {
            x = 0;
            y = 6;
            switch (numrow)
            {
                case 2:
                    x += 114;
                    break;
                case 3:
                    y += 55;
                    break;
                case 4:
                    x += 114;
                    y += 55;
                    break;
                case 5:
                    y += 55 * 2;
                    break;
                case 6:
                    x += 114;
                    y += 55 * 2;
                    break;
                default:
                    {
                        throw new Exception(StaticState.bd(-2061150609));
                    }
                case 1:break;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        private IContainer components;
        /// <summary>
        /// The title label returned by TitleLabel.
        /// </summary>
        private LabelEx lbl;
        private VALBERIOButton valberioBtn1;
        private VALBERIOButton valberioBtn2;
        private VALBERIOButton valberioBtn3;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbl = new LabelEx();
            this.valberioBtn3 = new VALBERIOButton();
            this.valberioBtn2 = new VALBERIOButton();
            this.valberioBtn1 = new VALBERIOButton();
            this.SuspendLayout();
            // 
            // lbl
            // 
            this.lbl.BackColor = Color.Black;
            this.lbl.ForeColor = Color.White;
            this.lbl.Location = new Point(0, 0);
            this.lbl.Name = StaticState.bd(-2061150643);
            this.lbl.Size = new Size(240, 20);
            this.lbl.Tag = StaticState.bd(-2061150626);
            this.lbl.Text = StaticState.bd(-2061150634);
            this.lbl.TextAlign = ContentAlignment.TopCenter;
            // 
            // valberioBtn3
            // 
            this.valberioBtn3.AutoRefreshCount = true;
            this.valberioBtn3.BackColor = Color.Black;
            this.valberioBtn3.CountTitle = StaticState.bd(-2061150687);
            this.valberioBtn3.ForeColor = Color.White;
            this.valberioBtn3.Location = new Point(160, 259);
            this.valberioBtn3.Name = StaticState.bd(-2061150660);
            this.valberioBtn3.Size = new Size(80, 46);
            this.valberioBtn3.TabIndex = 33;
            this.valberioBtn3.TabStop = false;
            this.valberioBtn3.Tag = StaticState.bd(-2061150717);
            // 
            // valberioBtn2
            // 
            this.valberioBtn2.AutoRefreshCount = true;
            this.valberioBtn2.BackColor = Color.Black;
            this.valberioBtn2.CountTitle = StaticState.bd(-2061150687);
            this.valberioBtn2.ForeColor = Color.White;
            this.valberioBtn2.Location = new Point(80, 259);
            this.valberioBtn2.Name = StaticState.bd(-2061150693);
            this.valberioBtn2.Size = new Size(80, 46);
            this.valberioBtn2.TabIndex = 32;
            this.valberioBtn2.TabStop = false;
            this.valberioBtn2.Tag = StaticState.bd(-2061150486);
            // 
            // valberioBtn1
            // 
            this.valberioBtn1.AutoRefreshCount = true;
            this.valberioBtn1.BackColor = Color.Black;
            this.valberioBtn1.CountTitle = StaticState.bd(-2061150687);
            this.valberioBtn1.ForeColor = Color.White;
            this.valberioBtn1.Location = new Point(0, 259);
            this.valberioBtn1.Name = StaticState.bd(-2061150494);
            this.valberioBtn1.Size = new Size(80, 46);
            this.valberioBtn1.TabIndex = 31;
            this.valberioBtn1.TabStop = false;
            this.valberioBtn1.Tag = StaticState.bd(-2061150479);
            // 
            // VALBERIOApp
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.WhiteSmoke;
            this.Controls.Add(this.valberioBtn3);
            this.Controls.Add(this.valberioBtn2);
            this.Controls.Add(this.valberioBtn1);
            this.Controls.Add(this.lbl);
            this.Name = StaticState.bd(-2061150519);
            this.Size = new Size(240, 305);
            this.MouseMove += new MouseEventHandler(this.VALBERIOApp_MouseMove);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
