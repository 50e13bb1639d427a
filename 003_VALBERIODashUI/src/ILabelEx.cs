using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// The caption label above a field control.
    /// </summary>
    public interface ILabelEx : IControl
    {
    }
}
