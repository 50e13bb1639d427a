/*
 * A radio button group field built from an array of values, a field description and an event
 * handler.
 */
using System;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.Model;

namespace VALBERIO.DashUI
{
    public interface IRBtnGroupBox : IControl, ICaptureField, IFocusField
    {
        bool NeedData();

        int SelectedIndex { set; }

        void SetRadioButtons(string[] rbtnValues, FieldInfo f, EventHandler e);
    }
}
