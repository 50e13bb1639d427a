using System.Drawing;

namespace VALBERIO.DashUI.Res
{
    /// <summary>
    /// Stand-in for the Compare view's image resources (the art is missing): each mark is a blank
    /// placeholder bitmap of the size it is shown at.
    /// </summary>
    internal static class Images
    {
        /// <summary>case option unchecked</summary>
        internal static Image check_box { get { return new Bitmap(32, 32); } }

        /// <summary>case option checked</summary>
        internal static Image check_box1 { get { return new Bitmap(32, 32); } }

        /// <summary>affirmed mark</summary>
        internal static Image CheckAff { get { return new Bitmap(49, 49); } }

        /// <summary>negated mark</summary>
        internal static Image X { get { return new Bitmap(49, 49); } }
    }
}
