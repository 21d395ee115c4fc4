/*
 * Drawing helpers that build the plugin's 24 by 24 parameter icons as short text centred on a
 * filled hexagon.
 */
using System;
using System.Drawing;
using Grasshopper.GUI;
using Grasshopper.Kernel;
namespace Alpha_Build.Params
{
    public static class ParamDraw
    {
        /// <summary>
        /// Fills the hexagon whose six vertices lie on a circle of the given radius around x, y.
        /// </summary>
        public static void FillHexagon(this Graphics g, Brush br,float x,float y, float radius)
        {
            var P = new PointF[6];
            for (int i = 0; i < 6; i++)
            {
                // Vertices are spaced 60 degrees apart starting on the positive X axis, so the top
                // and bottom edges are horizontal. With centre 12, 12 and radius 11, x runs from 1
                // to 23.
                P[i] = new PointF(x + radius * (float)Math.Cos((i * Math.PI) / 3.0), y + radius * (float)Math.Sin((i * Math.PI) / 3.0));
            }
            g.FillPolygon(br, P);
        }

        /// <summary>
        /// Returns a new 24 by 24 ARGB bitmap on a transparent background, which the caller owns.
        /// </summary>
        public static Bitmap CreateIcon(this string text, Color textcolor, Brush backBrush)
        {
            float fontsize = GH_FontServer.StandardBold.Size;
            var location = new PointF(12f, 12.5f);
            // Text longer than two characters is scaled to about 20 pixels wide and nudged to keep
            // it centred. If the string is 40 wide, scale is 0.5, so the font halves and Y moves
            // from 12.5 to 11.5.
            if (text.Length > 2)
            {
                float scale = 20f / GH_FontServer.StringWidth(text, GH_FontServer.StandardBold);
                fontsize *= scale;
                location.Y -= ((1f - scale) * 2f);
            }



            var bitmap = new Bitmap(24, 24, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            var graphics = Graphics.FromImage(bitmap);
            graphics.Clear(Color.Transparent);
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            graphics.FillHexagon(backBrush, 12f, 12f, 11f);
            // The font uses the bold family size with the standard style.
            var font = new Font(GH_FontServer.StandardBold.FontFamily, fontsize, GH_FontServer.Standard.Style);
            GH_GraphicsUtil.RenderCenteredText(graphics, text, font, textcolor, location);
            font.Dispose();

            graphics.Flush();
            graphics.Dispose();
            return bitmap;
        }



    }
}
