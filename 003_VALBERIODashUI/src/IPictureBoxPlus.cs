/*
 * Marker image paired with a text field; TextBoxPlus calls Lock on it when it locks, unlocks or
 * enables.
 */
using System;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public interface IPictureBoxPlus : IControl
    {
        ITextBoxPlus TbxIndex { get; set; }

        event EventHandler MouseUpAct;

        void Lock(bool yes);
    }
}
