/*
 * Converts between 8-bit RGB and HSV. Hue is in degrees from 0 up to 360, and saturation and value
 * run from 0 to 1. The color picker uses these conversions to map colors to canvas positions and
 * slider values and back.
 */
using System;
using System.Windows.Media;

namespace Client.Views.Map.Private
{
    internal class HsvColor
    {
        public HsvColor(double h, double s, double v)
        {
            H = h;
            S = s;
            V = v;
        }

        public double H { get; set; }

        public double S { get; set; }

        public double V { get; set; }
    }

    internal static class HsvRgbColorConverter
    {
        /// <summary>
        /// Value is the largest channel over 255 and saturation is (max - min) / max. Hue depends
        /// on which channel is largest, offset by 0, 2 or 4 sixths of the circle. For (0, 128,
        /// 255), blue is largest, so h = 4 + (0 - 128) / 255 ≈ 3.498, times 60 ≈ 209.9 degrees.
        /// </summary>
        public static HsvColor ConvertRgbToHsv(int r, int g, int b)
        {
            double h = 0;

            int min = Math.Min(Math.Min(r, g), b);
            int v = Math.Max(Math.Max(r, g), b);

            double delta = v - min;

            double s;
            if (v == 0)
            {
                s = 0;
            }
            else
            {
                s = delta / v;
            }

            // Near-zero saturation, meaning grays and black, gets hue 0 because hue is undefined
            // there.
            if (Math.Abs(s) < 0.001)
            {
                h = 0;
            }
            else
            {
                if (r == v)
                {
                    h = (g - b) / delta;
                }
                else if (g == v)
                {
                    h = 2 + ((b - r) / delta);
                }
                else if (b == v)
                {
                    h = 4 + ((r - g) / delta);
                }

                h *= 60;
                // Red-largest colors with blue above green come out negative and wrap around, e.g.
                // (255, 0, 128) gives -30.1, which becomes 329.9.
                if (h < 0.0)
                {
                    h += 360;
                }
            }

            return new HsvColor(h, s, v / 255.0);
        }

        /// <summary>
        /// Hue in degrees is divided by 60 into a sector 0-5 with fraction f; m, n and k are the
        /// lowest, falling and rising channel levels in that sector. For h 30, s 1, v 1: sector 0,
        /// f 0.5, giving (255, 128, 0).
        /// </summary>
        public static Color ConvertHsvToRgb(double h, double s, double v)
        {
            if (Math.Abs(s) < 0.001)
            {
                return Color.FromArgb(255, (byte)Math.Round(v * 255), (byte)Math.Round(v * 255), (byte)Math.Round(v * 255));
            }

            // A hue of 360, within 0.001, folds to sector 0 so it maps to the same color as 0.
            if (Math.Abs(h - 360) < 0.001)
            {
                h = 0;
            }
            else
            {
                h /= 60;
            }

            double r, g, b;
            int i = (int)Math.Truncate(h);
            double f = h - i;
            double m = v * (1 - s);
            double n = v * (1 - (s * f));
            double k = v * (1 - (s * (1 - f)));

            switch (i)
            {
                case 0:
                    r = v;
                    g = k;
                    b = m;
                    break;
                case 1:
                    r = n;
                    g = v;
                    b = m;
                    break;
                case 2:
                    r = m;
                    g = v;
                    b = k;
                    break;
                case 3:
                    r = m;
                    g = n;
                    b = v;
                    break;
                case 4:
                    r = k;
                    g = m;
                    b = v;
                    break;
                // The default branch covers sector 5, hues from 300 up to 360.
                default:
                    r = v;
                    g = m;
                    b = n;
                    break;
            }

            return Color.FromArgb(255, (byte)Math.Round(r * 255), (byte)Math.Round(g * 255), (byte)Math.Round(b * 255));
        }
    }
}
