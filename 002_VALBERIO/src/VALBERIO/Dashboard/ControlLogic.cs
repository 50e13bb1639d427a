using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.DashUI;
using VALBERIO.Data;
using VALBERIO.Database2;
using VALBERIO.Model;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// The data-entry engine of an app: binds the view's field controls to the app's fields, takes
    /// typed keys and scans into the focus field, moves between fields and saves each completed
    /// record through its DataHandler.
    /// </summary>
    public class ControlLogic : IDisposable
    {
        private AppControlAbs m_owner;
        private DataHandler m_data;
        private IAppView m_view;
        private IDataGridEx m_grid;
        private List<ICaptureField> m_captureFields = new List<ICaptureField>();
        private List<IFocusField> m_focusFields = new List<IFocusField>();
        private int m_focusIndex = -1;
        private bool m_gridExpanded;
        private SearchLookup m_lookup;

        public ControlLogic(AppControlAbs owner)
        {
            m_owner = owner;
            m_data = new DataHandler(this, en_data_config.xml_file);
        }

        public AppInfo AppInfo
        {
            get { return m_owner.AppInfo; }
        }

        /// <summary>
        /// The capture fields in capture order (the columns of the data file); each Tag is its
        /// FieldInfo.
        /// </summary>
        public List<ICaptureField> CaptureFields
        {
            get { return m_captureFields; }
        }

        public DataHandler DataHandler
        {
            get { return m_data; }
        }

        private IFocusField FocusField
        {
            get { return (m_focusIndex >= 0 && m_focusIndex < m_focusFields.Count) ? m_focusFields[m_focusIndex] : null; }
        }

        //////////////////////////////////////////////////////////////////////////
        /// START
        //////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Builds the app's field controls on the view, then starts on them.
        /// </summary>
        public bool AutoStart(IAppView view)
        {
            view.CreateNewControls(AppInfo);
            return Start(view);
        }

        public bool Start(IAppView view)
        {
            return Start(view, false);
        }

        /// <summary>
        /// Binds to the view's controls. A built view tags each field control with its field
        /// number (n+1); a fixed view (fixedView) has its own controls, which take the capture
        /// fields in tab order.
        /// </summary>
        public bool Start(IAppView view, bool fixedView)
        {
            m_view = view;
            m_captureFields.Clear();
            m_focusFields.Clear();
            m_focusIndex = -1;
            m_grid = null;

            List<IControl> controls = new List<IControl>();
            foreach (IControl c in CntlHelp.GetIControls(view))
            {
                controls.Add(c);
                if (c is IPanelEx)
                    controls.AddRange(CntlHelp.GetIControls(c));
            }

            FieldInfo[] sorted = AppInfo.GetSortedCaptureFields() ?? new FieldInfo[0];
            Dictionary<FieldInfo, ICaptureField> fieldCntrls = new Dictionary<FieldInfo, ICaptureField>();
            List<IFocusField> focusable = new List<IFocusField>();

            if (fixedView)
            {
                List<IFocusField> fixedFields = new List<IFocusField>();
                foreach (IControl c in controls)
                {
                    if (c is ITextBoxPlus)
                        fixedFields.Add((IFocusField)c);
                }
                fixedFields.Sort(delegate(IFocusField a, IFocusField b) { return a.TabIndex.CompareTo(b.TabIndex); });
                for (int i = 0; i < fixedFields.Count; i++)
                {
                    if (i < sorted.Length)
                    {
                        fixedFields[i].Tag = sorted[i];
                        fieldCntrls[sorted[i]] = fixedFields[i];
                    }
                    focusable.Add(fixedFields[i]);
                }
            }
            else
            {
                List<FieldInfo> fields = AppInfo.Fields;
                Dictionary<int, IPictureBoxPlus> locks = new Dictionary<int, IPictureBoxPlus>();
                foreach (IControl c in controls)
                {
                    if (c is IPictureBoxPlus && c.Tag is int)
                        locks[(int)c.Tag] = (IPictureBoxPlus)c;
                }

                foreach (IControl c in controls)
                {
                    if (!(c.Tag is int)) continue;
                    int n = (int)c.Tag;
                    if (n < 1 || n > fields.Count) continue;
                    FieldInfo fld = fields[n - 1];

                    if (c is ILabelEx)
                    {
                        c.Text = fld.DisplayName;
                        c.Tag = fld;
                        continue;
                    }
                    if (c is IPictureBoxPlus)
                        continue;

                    c.Tag = fld;
                    ITextBoxPlus tbx = c as ITextBoxPlus;
                    if (tbx != null)
                    {
                        if (fld.MaxLength > 0)
                            tbx.MaxLength = fld.MaxLength;
                        tbx.KeyPressAct = TextBoxKeyPress;
                        IPictureBoxPlus pbx;
                        if (locks.TryGetValue(n, out pbx))
                        {
                            PictureBoxPlus pb = pbx as PictureBoxPlus;
                            tbx.PbxIndex = pbx;
                            if (pb != null)
                            {
                                pb.TbxIndex = tbx;
                                pb.MouseUpAct += LockToggle;
                            }
                            tbx.LockField(fld.LockType == LockType.Locked);
                        }
                    }

                    RBtnGroupBox grp = c as RBtnGroupBox;
                    if (grp != null && grp.RBtns != null && fld.DefaultValue != null)
                    {
                        string[] vals = fld.DefaultValue.Split('|');
                        if (vals.Length >= grp.RBtns.Length * 2)
                            grp.SetRadioButtons(vals, fld, FieldGotFocus);
                    }

                    ICaptureField cf = c as ICaptureField;
                    if (cf != null && !string.IsNullOrEmpty(fld.CaptureName))
                    {
                        fieldCntrls[fld] = cf;
                        IFocusField ff = c as IFocusField;
                        if (ff != null && fld.DefaultValType != DefaultValType.Constant
                            && fld.DefaultValType != DefaultValType.TimeStamp
                            && fld.DefaultValType != DefaultValType.LookupField)
                            focusable.Add(ff);
                    }
                }
                // Fields are laid out in display order (the order of Fields).
                focusable.Sort(delegate(IFocusField a, IFocusField b)
                {
                    return fields.IndexOf((FieldInfo)a.Tag).CompareTo(fields.IndexOf((FieldInfo)b.Tag));
                });
            }

            // The capture list follows the capture order; fields with no control are kept hidden.
            foreach (FieldInfo fld in sorted)
            {
                ICaptureField cf;
                if (!fieldCntrls.TryGetValue(fld, out cf))
                {
                    HiddenFieldBase h;
                    if (fld.DefaultValType == DefaultValType.TimeStamp)
                        h = new HiddenTSField() { TSFormat = fld.DefaultValue };
                    else if (fld.DefaultValType == DefaultValType.LookupMatch || fld.DefaultValType == DefaultValType.LookupField)
                        h = new HiddenLookupField();
                    else
                        h = new HiddenFieldBase() { Text = fld.DefaultValue ?? string.Empty };
                    h.Tag = fld;
                    cf = h;
                }
                m_captureFields.Add(cf);
            }

            for (int i = 0; i < focusable.Count; i++)
            {
                focusable[i].FocusIndex = i;
                focusable[i].GotFocus += FieldGotFocus;
                m_focusFields.Add(focusable[i]);
            }

            foreach (IControl c in controls)
            {
                if (c is IDataGridEx)
                    m_grid = (IDataGridEx)c;
            }
            if (m_grid != null)
            {
                if (m_data.IsConnected && m_data.InitDataGrid(m_grid, AppInfo, view))
                    m_grid.UpdateRecordCount = UpdateCounts;
                else
                    m_grid.HideGrid();
            }

            VALBERIOApp app = view as VALBERIOApp;
            if (app != null)
            {
                app.TitleLabel.Text = AppInfo.FriendlyName;
                app.TitleLabel.BackColor = AppInfo.RGBMain;
                // A fixed view has no grid: its middle button stays empty.
                app.SetVALBERIOBtnNames(string.Empty, fixedView ? string.Empty : "Grid", "Home");
                foreach (VALBERIOButton btn in new VALBERIOButton[] { app.VALBERIOButton1, app.VALBERIOButton2, app.VALBERIOButton3 })
                    btn.SetBtnColors(AppInfo.RGBMain, System.Drawing.Color.White, AppInfo.RGBSelect);
                app.VALBERIOButton1.CountMode = !(view is ICompare) || ((ICompare)view).CaptureData;
                app.VALBERIOButton2.Released += delegate { GridExpand(!m_gridExpanded); };
                app.VALBERIOButton3.Released += delegate { Dashboard.ExitApp(); };
                UpdateCounts();
            }

            ResetFields();
            return true;
        }

        //////////////////////////////////////////////////////////////////////////
        /// INPUT
        //////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Typed input: Enter ends the focus field; the next field takes focus, or after the last
        /// one the record is saved and the fields reset.
        /// </summary>
        public void KeyPressPreview(char c)
        {
            if (m_gridExpanded)
                return;
            if (KeyPressed_ReturnTrueIfReady(c) && FieldLookedUp())
            {
                if (!FocusOnNextField())
                {
                    if (DBAddRow())
                        ResetFields(true);
                }
            }
        }

        /// <summary>
        /// Handles one key for the focus field; true when the key was Enter and the field's value
        /// is complete and legal. A text box takes its own characters (filtered by
        /// TextBoxKeyPress); other fields take them here.
        /// </summary>
        public bool KeyPressed_ReturnTrueIfReady(char c)
        {
            IFocusField ff = FocusField;
            if (ff == null)
                return false;
            if (c == '\r')
                return FieldReady(ff);
            if (ff is ITextBoxPlus || ff is IRBtnGroupBox)
                return false;

            string text = ff.Text ?? string.Empty;
            if (c == '\b')
            {
                if (text.Length > 0)
                    ff.Text = text.Substring(0, text.Length - 1);
            }
            else if (!char.IsControl(c) && CharAllowed(ff, text.Length, ref c, true))
                ff.Text = text + c;
            return false;
        }

        /// <summary>
        /// Puts a scan into the focus field. False when the field takes no scans (keyboard only)
        /// or the value breaks the field's rules; checkChars also tests each character.
        /// </summary>
        public bool SetBarcodeToFocusField(string barcode, bool checkChars)
        {
            IFocusField ff = FocusField;
            if (ff == null || barcode == null || !ff.Unlocked())
                return false;
            FieldInfo fld = ff.Tag as FieldInfo;
            if (fld != null && fld.AllowedInput == AllowedInputType.KeyboardOnly)
                return false;

            IRBtnGroupBox grp = ff as IRBtnGroupBox;
            if (grp != null)
            {
                ff.Text = barcode;
                return !grp.NeedData() && ff.Text == barcode;
            }

            char[] chars = barcode.ToCharArray();
            if (checkChars)
            {
                for (int i = 0; i < chars.Length; i++)
                {
                    if (!CharAllowed(ff, i, ref chars[i], false))
                        return false;
                }
            }
            ff.Text = new string(chars);
            return true;
        }

        /// <summary>
        /// A scan: fills the focus field and moves on; after the last field the record is saved.
        /// </summary>
        public void Scanned(string barcode)
        {
            if (!m_gridExpanded && SetBarcodeToFocusField(barcode, true) && FieldLookedUp())
            {
                Scanner.GoodScanAction();
                if (!FocusOnNextField())
                {
                    if (DBAddRow())
                        ResetFields();
                }
            }
            else
                Scanner.BadScanAction();
            Scanner.ResetScanned();
        }

        /// <summary>
        /// Focuses the next unlocked field (changing page when needed); false when there is none,
        /// that is the record is complete.
        /// </summary>
        public bool FocusOnNextField()
        {
            for (int i = m_focusIndex + 1; i < m_focusFields.Count; i++)
            {
                if (CanFocus(m_focusFields[i]))
                {
                    SetFocus(i);
                    return true;
                }
            }
            return false;
        }

        public void UpPressed()
        {
            if (m_gridExpanded)
                return;
            for (int i = m_focusIndex - 1; i >= 0; i--)
            {
                if (CanFocus(m_focusFields[i]))
                {
                    SetFocus(i);
                    return;
                }
            }
        }

        public void DownPressed()
        {
            if (m_gridExpanded)
                return;
            FocusOnNextField();
        }

        /// <summary>
        /// Gives the focus back to the focus field, or to the view when it has none.
        /// </summary>
        public void SetFocusField()
        {
            IFocusField ff = FocusField;
            if (ff != null)
                ff.FieldFocus();
            else if (m_view != null)
                m_view.Focus();
        }

        //////////////////////////////////////////////////////////////////////////
        /// RECORDS
        //////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Saves the capture fields as a record; a failure is shown and gives false.
        /// </summary>
        public bool DBAddRow()
        {
            try
            {
                foreach (ICaptureField cf in m_captureFields)
                {
                    FieldInfo fld = cf.Tag as FieldInfo;
                    if (!(cf is HiddenFieldBase) && fld != null && fld.DefaultValType == DefaultValType.TimeStamp)
                        cf.Text = DateTime.Now.ToString(fld.DefaultValue);
                }
                if (!m_data.DBAddRow(m_captureFields))
                    return false;
            }
            catch (Exception ex)
            {
                Dashboard.ShowMessage(ex.Message);
                return false;
            }
            UpdateCounts();
            return true;
        }

        public void ResetFields()
        {
            ResetFields(false);
        }

        /// <summary>
        /// Resets every capture field (locked fields and constants keep their values) and focuses
        /// the first field; from the keyboard (selectText) its text is selected, so typing replaces
        /// it.
        /// </summary>
        public void ResetFields(bool selectText)
        {
            foreach (ICaptureField cf in m_captureFields)
                cf.Reset();
            m_focusIndex = -1;
            if (FocusOnNextField() && selectText)
            {
                ITextBoxPlus tbx = FocusField as ITextBoxPlus;
                if (tbx != null)
                    tbx.SelectAll();
            }
        }

        public void DBOpen(string dataSource, AppInfo app, bool append)
        {
            if (!m_data.DBOpen(dataSource, app, append))
                throw new Exception(en_data_config.file_load_fault);
        }

        public void DBOpen(VALBERIOSqliteDatabase3 db, AppInfo app)
        {
            if (!m_data.DBOpen(db, app))
                throw new Exception(en_data_config.file_load_fault);
        }

        public void Dispose()
        {
            m_data.Cleanup();
            if (m_lookup != null)
                m_lookup.Dispose();
        }

        //////////////////////////////////////////////////////////////////////////
        /// LOOKUP
        //////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// The lookup of the app's own lookup file (AppInfo.LookupFiles), if it has one.
        /// </summary>
        public void AddLookup()
        {
            if (AppInfo.LookupFiles.Count > 0)
                AddLookup(AppInfo.LookupFiles.ConvertAll<IDbSearchFile>(delegate(LookupFileEx lu) { return lu; }));
        }

        /// <summary>
        /// Looks the LookupMatch field up in the first file's table, in the column its default
        /// value names; the LookupField fields (on the view or hidden) take the columns their
        /// default values name. A file or table that cannot be read is shown.
        /// </summary>
        public void AddLookup(List<IDbSearchFile> files)
        {
            List<ICaptureField> fields = new List<ICaptureField>(m_captureFields);
            foreach (IControl c in CntlHelp.GetIControls(m_view))
            {
                List<IControl> cs = c is IPanelEx ? CntlHelp.GetIControls(c) : new List<IControl> { c };
                foreach (IControl f in cs)
                {
                    if (f is ICaptureField && f.Tag is FieldInfo && !fields.Contains((ICaptureField)f))
                        fields.Add((ICaptureField)f);
                }
            }

            ICaptureField match = null;
            List<KeyValuePair<int, ICaptureField>> keys = new List<KeyValuePair<int, ICaptureField>>();
            List<string> columns = new List<string>();
            foreach (ICaptureField f in fields)
            {
                FieldInfo fld = (FieldInfo)f.Tag;
                if (fld.DefaultValType == DefaultValType.LookupMatch && match == null)
                    match = f;
                else if (fld.DefaultValType == DefaultValType.LookupField)
                {
                    keys.Add(new KeyValuePair<int, ICaptureField>(columns.Count, f));
                    columns.Add(fld.DefaultValue);
                }
            }
            if (match == null || files == null || files.Count == 0)
                return;

            try
            {
                m_lookup = new SearchLookup(keys, match, files, columns);
            }
            catch (Exception ex)
            {
                Dashboard.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// When the completed focus field is the lookup's match field, the lookup fields take the
        /// matching row; a key with no match is shown and the field keeps the focus.
        /// </summary>
        private bool FieldLookedUp()
        {
            IFocusField ff = FocusField;
            if (m_lookup == null || !m_lookup.IsMatchField(ff))
                return true;
            if (m_lookup.Search())
                return true;
            Dashboard.ShowMessage(ff.Text + Lang.Get("LookupNoMatch"));
            return false;
        }

        //////////////////////////////////////////////////////////////////////////
        /// PRIVATE
        //////////////////////////////////////////////////////////////////////////

        private void SetFocus(int i)
        {
            m_focusIndex = i;
            IFocusField ff = m_focusFields[i];
            if (m_view != null)
                m_view.MoveTo(ff);
            ff.FieldFocus();
        }

        private static bool CanFocus(IFocusField ff)
        {
            return ff.Unlocked() && ff.Enabled;
        }

        private void FieldGotFocus(object sender, EventArgs e)
        {
            IFocusField ff = sender as IFocusField;
            if (ff == null && sender is Control)
                ff = ((Control)sender).Parent as IFocusField;
            int i = ff == null ? -1 : m_focusFields.IndexOf(ff);
            if (i >= 0)
                m_focusIndex = i;
        }

        /// <summary>
        /// The focus field's value is complete: a radio group has a choice and the text passes the
        /// field's allowed characters (else the message is shown).
        /// </summary>
        private static bool FieldReady(IFocusField ff)
        {
            IRBtnGroupBox grp = ff as IRBtnGroupBox;
            if (grp != null)
                return !grp.NeedData();
            FieldInfo fld = ff.Tag as FieldInfo;
            if (fld == null)
                return true;
            return HelperMethods.IsLegalString(fld.AllowedChars, ff.Text ?? string.Empty);
        }

        /// <summary>
        /// Checks one character at position pos against the field's maximum length and allowed
        /// characters, and applies its case. showMsg gives IsLegalString's message for a refused
        /// character.
        /// </summary>
        private static bool CharAllowed(IFocusField ff, int pos, ref char c, bool showMsg)
        {
            FieldInfo fld = ff.Tag as FieldInfo;
            if (fld == null)
                return true;
            if (fld.MaxLength > 0 && pos >= fld.MaxLength && !(ff is ITextOnlyPlus))
                return false;
            if (fld.CharCase == CharCaseType.Upper)
                c = char.ToUpper(c);
            else if (fld.CharCase == CharCaseType.Lower)
                c = char.ToLower(c);

            string s = c.ToString();
            bool ok;
            switch (fld.AllowedChars)
            {
                case AllowedCharType.DIGITS: ok = HelperMethods.IsDigit(s); break;
                case AllowedCharType.FLOAT: ok = HelperMethods.IsFloat(s); break;
                case AllowedCharType.LETTERS: ok = HelperMethods.IsLetter(s); break;
                case AllowedCharType.ALPHA_NUM: ok = HelperMethods.IsAlphaNum(s); break;
                default: ok = true; break;
            }
            if (!ok && showMsg)
                HelperMethods.IsLegalString(fld.AllowedChars, s);
            return ok;
        }

        /// <summary>
        /// A text box's key filter: true drops the key. Enter is taken by KeyPressPreview; a
        /// character the field refuses is dropped with its message; the field's case is applied.
        /// </summary>
        private bool TextBoxKeyPress(ITextBoxPlus tbx, char c)
        {
            if (c == '\r')
                return true;
            if (char.IsControl(c))
                return false;
            char typed = c;
            int pos = (tbx.Text ?? string.Empty).Length - tbx.SelectionLength;
            if (!CharAllowed(tbx, pos, ref typed, true))
            {
                // The field takes the keys again after the message.
                SetFocusField();
                return true;
            }
            if (typed != c)
            {
                TextBox box = tbx as TextBox;
                if (box != null)
                {
                    box.SelectedText = typed.ToString();
                    return true;
                }
            }
            return false;
        }

        private void LockToggle(object sender, EventArgs e)
        {
            PictureBoxPlus pb = sender as PictureBoxPlus;
            if (pb != null && pb.TbxIndex != null)
            {
                pb.TbxIndex.LockField(pb.TbxIndex.Unlocked());
                // A locked field keeps its value: the input goes on to the next field.
                if (pb.TbxIndex == FocusField && !pb.TbxIndex.Unlocked() && !FocusOnNextField())
                {
                    m_focusIndex = -1;
                    FocusOnNextField();
                }
            }
        }

        private void GridExpand(bool expand)
        {
            if (m_grid == null || !m_data.UsingGridView)
                return;
            m_gridExpanded = expand;
            m_view.EnablePages(!expand);
            m_grid.DataGridExpand(expand);
            if (expand)
                m_grid.DataGridFocus();
            else if (m_focusIndex >= 0)
                SetFocus(m_focusIndex);
        }

        /// <summary>
        /// Shows the selected record and the record count on the first button.
        /// </summary>
        private void UpdateCounts()
        {
            VALBERIOApp app = m_view as VALBERIOApp;
            if (app == null || !m_data.IsConnected)
                return;
            if (m_data.UsingGridView && m_grid.IsRowSelected)
                app.VALBERIOButton1.SetCountData(m_data.SelectedRecord, m_data.RecordCount);
            else
                app.VALBERIOButton1.SetCountData(m_data.RecordCount);
        }
    }
}
