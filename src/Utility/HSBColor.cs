using System;
using System.Drawing;

namespace WelmeVex.Platform.Utility
{
    /// <summary>
    /// Colour arithmetic in hue, saturation and brightness.
    /// </summary>
    public static class HSBColor
    {
        /// <summary>
        /// Shifts the brightness (0 to 255) of a colour by the given amount, keeping hue,
        /// saturation and alpha.
        /// </summary>
        public static Color ShiftBrighness(Color color, int shift)
        {
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));
            double hue = color.GetHue();
            double saturation = max == 0 ? 0 : (max - min) / (double)max;
            double brightness = Math.Clamp(max + shift, 0, 255);

            double chroma = brightness * saturation;
            double x = chroma * (1 - Math.Abs(hue / 60 % 2 - 1));
            double m = brightness - chroma;
            double r = 0, g = 0, b = 0;
            switch ((int)(hue / 60) % 6)
            {
                case 0: r = chroma; g = x; break;
                case 1: r = x; g = chroma; break;
                case 2: g = chroma; b = x; break;
                case 3: g = x; b = chroma; break;
                case 4: r = x; b = chroma; break;
                default: r = chroma; b = x; break;
            }
            return Color.FromArgb(color.A, (int)Math.Round(r + m), (int)Math.Round(g + m), (int)Math.Round(b + m));
        }
    }
}
