using System.Collections.Generic;
using System.Drawing;

namespace VALBERIO.Common
{
    /// <summary>
    /// Fonts and colours for the views. GetFont hands out one shared font per size and style (not to
    /// be disposed); GetFontNoRef a new one that the caller disposes.
    /// </summary>
    public static class CEDraw
    {
        private static readonly Dictionary<string, Font> fonts = new Dictionary<string, Font>();

        public static Font GetFont(float size, FontStyle style)
        {
            string key = size + ":" + style;
            Font f;
            lock (fonts)
            {
                if (!fonts.TryGetValue(key, out f))
                {
                    f = GetFontNoRef(size, style);
                    fonts[key] = f;
                }
            }
            return f;
        }

        public static Font GetFontNoRef(float size, FontStyle style)
        {
            // A field's size setting may be 0 (unset): the fields' usual size is taken then.
            if (size <= 0)
                size = 14;
            return new Font(FontFamily.GenericSansSerif, size, style);
        }

        public static Color FromRgb(int r, int g, int b)
        {
            return Color.FromArgb(r, g, b);
        }
    }
}
