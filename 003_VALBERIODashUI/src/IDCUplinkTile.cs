/*
 * An app tile that also carries a licensed flag.
 */
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public interface IDCUplinkTile : IControl, IAppTile
    {
        bool Licensed { get; set; }

    }
}
