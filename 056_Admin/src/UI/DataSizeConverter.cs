/*
 * Turns a byte count into short display text. It uses GB or MB once the value reaches that unit
 * and plain bytes otherwise, with fewer decimals as the scaled number grows.
 */
using System.Globalization;
using Telvonex.Core;
using Telvonex.Core.Logging;
using CA.Core.Text;

namespace Admin.UI
{
    public static class DataSizeConverter
    {
        const long Kilobyte = 1024;
        const long Megabyte = 1024 * 1024;
        const long Gigabyte = 1024 * 1024 * 1024;

        public static string GetByteSizeText(long size)
        {
            // Example: 1,610,612,736 bytes divides to 1.5 and prints as 1.50 GB. Anything under
            // one megabyte, including values above a kilobyte, falls through to plain bytes.
            if (size >= Gigabyte)
            {
                double dGigabytes = size / (double)Gigabyte;
                return Format.Text("{0} GB", GetFractionString(dGigabytes));
            }

            if (size >= Megabyte)
            {
                double dMegabytes = size / (double)Megabyte;
                return Format.Text("{0} MB", GetFractionString(dMegabytes));
            }

            return Format.Text("{0} B", size);
        }

        private static string GetFractionString(double d)
        {
            return d.ToString(GetFractionFormatString(d), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Example: 123.4 prints as 123, 12.34 as 12.3 and 1.234 as 1.23.
        /// </summary>
        private static string GetFractionFormatString(double d)
        {
            if (d >= 100)
                return "F0";

            if (d >= 10)
                return "F1";

            return "F2";
        }
    }
}
