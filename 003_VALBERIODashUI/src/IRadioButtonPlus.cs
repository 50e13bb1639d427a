/*
 * A radio button carrying a checked state and a capture value.
 */
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public interface IRadioButtonPlus : IControl
    {
        string CaptureValue { get; set; }

        bool Checked { get; set; }

    }
}
