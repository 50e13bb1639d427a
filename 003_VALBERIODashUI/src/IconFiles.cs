using System.Drawing;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// The lock icons of a lockable field. The art is missing: blank placeholder images.
    /// </summary>
    public static class IconFiles
    {
        public static readonly Image Unlocked = new Bitmap(42, 30);
        public static readonly Image Locked = new Bitmap(42, 30);
    }
}
