/*
 * Turns a byte count into readable text in GB, MB or plain bytes, using invariant-culture
 * decimals. The number of decimals shrinks as the number grows: two below 10, one below 100, and
 * none from 100 up. For example, 1610612736 bytes is 1.5 GB and becomes "1.50 GB". There is no KB
 * step, so anything under 1 MB is shown as raw bytes.
 */
namespace Admin.UI.Database
{
    using System.Globalization;

    using CA.Core.Text;

    public static class DataSizeConverter
    {
        private const long Kilobyte = 1024;
        private const long Megabyte = Kilobyte * 1024;
        private const long Gigabyte = Megabyte * 1024;

        public static string GetByteSizeText(long size)
        {
            if (size >= Gigabyte)
            {
                // Casting to double avoids integer division; without it, 1.5 GB would truncate to
                // 1.
                double result = size / (double)Gigabyte;
                return Format.Text("{0} GB", GetFractionString(result));
            }

            if (size >= Megabyte)
            {
                var result = size / (double)Megabyte;
                return Format.Text("{0} MB", GetFractionString(result));
            }

            // Everything below 1 MB, including zero and negative sizes, falls through to plain
            // bytes.
            return Format.Text("{0} B", size);
        }

        private static string GetFractionString(double d)
        {
            return d.ToString(GetFractionFormatString(d), CultureInfo.InvariantCulture);
        }

        private static string GetFractionFormatString(double d)
        {
            // The format gets one digit shorter per magnitude; for example, 12.345 becomes "12.3"
            // and 150.7 becomes "151".
            if (d >= 100)
            {
                return "F0";
            }

            if (d >= 10)
            {
                return "F1";
            }

            return "F2";
        }
    }
}
