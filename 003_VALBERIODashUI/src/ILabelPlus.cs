/*
 * A focusable, resettable label field that carries a default value.
 */
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public interface ILabelPlus : IControl, ICaptureField, IFocusField
    {
        string DefaultValue { get; set; }
    }
}
