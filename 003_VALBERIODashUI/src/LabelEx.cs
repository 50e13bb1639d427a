/*
 * A Windows Forms label that reports its focus state through IsFocused for the shared control
 * interfaces.
 */
using System.Windows.Forms;

using VALBERIO.Common;


namespace VALBERIO.DashUI
{
    public class LabelEx : System.Windows.Forms.Label, IBase, IControl, ILabelEx
    {
        public LabelEx() { }

        // ILabelEx
        public bool IsFocused { get { return this.Focused; } }
    }
}
