/*
 * Paints a QuickBooks app tile. The public override hands the drawing to a private routine, which
 * works at fixed pixel coordinates. That routine fills a red 13-by-10 block and outlines it with
 * an even mix of the tile's main colour and red. It then draws two white glyphs stroke by stroke.
 * Blend supplies the outline colour.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using VALBERIO.Dashboard;
using VALBERIO.Model;

namespace VALBERIO.QuickBooks
{
    public class QBAppConfig:VALBERIOAppConfig
    {
        public QBAppConfig()
        {                               
        }
        public override void PaintAppTileBackground(Graphics g, Size tileSize, AppInfo btnInfo)
        {
            DrawQBTileBackground(g, btnInfo);
        }

        private void DrawQBTileBackground(Graphics g, AppInfo btnInfo)
        {
            // The brush starts red for the block fill and is later recoloured white for glyph
            // pixels. The nested try/finally disposes both pen and brush even if a draw call
            // throws.
            SolidBrush fgB = new SolidBrush(Color.Red);
            try
            {
                // At amount 0.5 each channel is the truncated midpoint, e.g. main (0,0,255) with
                // red gives (127,0,127).
                Pen p = new Pen(Blend(btnInfo.RGBMain, Color.Red, 0.5));
                try
                {
                    //background
                    g.DrawRectangle(p, -1, -1,13+1, 10+1);
                    // The fill covers pixels 0 to 12 by 0 to 9, so the outline drawn from -1 sits
                    // one pixel outside it on every side.
                    g.FillRectangle(fgB, 0, 0, 13, 10);                    
                    int x = 2;
                    int y = 2;
                    fgB.Color = Color.White;
                    p.Color = Color.White;

                    // The first glyph starts from origin (2,2).
                    g.DrawLine(p, x+1, y, x+1+1, y);
                    g.DrawLine(p, x+1, y+4, x + 1+1, y + 4);
                    g.DrawLine(p, x, y+1, x, y+3);
                    g.DrawLine(p, x+3, y+1, x+3, y+1+2);
                    g.FillRectangle(fgB, x+3,y+3+2,1,1);

                    //Logo Letter "B"
                    x = x+5;
                    // The second glyph sits five columns right of the first, at x=7.
                    g.DrawLine(p, x , y , x+2 , y);
                    g.DrawLine(p, x+1, y+2, x+1+1, y +2);
                    g.DrawLine(p, x , y+4, x+2 , y+4);
                    g.DrawLine(p, x, y+1, x, y+3);
                    // Single pixels are set with 1-by-1 fills.
                    g.FillRectangle(fgB, x+3,y+1,1,1);
                    g.FillRectangle(fgB, x+3, y + 3, 1, 1);

                }
                finally
                {
                    p.Dispose();
                }
            }
            finally
            {
                fgB.Dispose();
            }
        }

        /// <summary>
        /// Weights color by amount and backColor by 1 minus amount; the result is fully opaque.
        /// </summary>
        public static Color Blend(Color color, Color backColor, double amount)
        {
            byte r = (byte)(color.R * amount + backColor.R * (1.0 - amount));
            byte g = (byte)(color.G * amount + backColor.G * (1.0 - amount));
            byte b = (byte)(color.B * amount + backColor.B * (1.0 - amount));
            return Color.FromArgb(r, g, b);
        }
    }

}
