using System.Windows.Forms;


namespace VALBERIO.DashUI.Controls
{
    /// <summary>
    /// Klasa bazowa dla linijek.
    /// </summary>
    internal partial class Ruler : Control
    {
        /// <summary>
        /// Shared base: colours and DrawMarks come from the other partial part.
        /// </summary>
        public Ruler() { }

    }
}
