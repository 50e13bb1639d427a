using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// A page of field controls; PanelManager keeps its page number in Tag.
    /// </summary>
    public interface IPanelEx : IControl
    {
    }

    public class PanelEx : Panel, IPanelEx
    {
        public bool IsFocused { get { return Focused; } }
    }
}
