/*
 * Estimates a column's pixel width from its header text measured in a fixed bold 16-pixel font,
 * never returning less than the given minimum.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Client.Common.UI.UIHelpers
{
    public static class ColumnWidthHelper
    {
        private static readonly Font DefaultFont = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Pixel);
        public static double GetColumnWidth(string header, double minWidth = 0)
        {
            return System.Math.Max(minWidth, TextRenderer.MeasureText(header, DefaultFont).Width);
        }

    }
}
