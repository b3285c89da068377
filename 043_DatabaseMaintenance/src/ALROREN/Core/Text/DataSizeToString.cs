/*
 * Formats counts as short readable text, using binary units (1024-based) for bytes and decimal
 * units (1000-based) for bits. The signed byte overloads forward to the ulong one. Each formatter
 * picks the largest unit the value reaches, divides as a double, and lets GetFractionString pick
 * the number of decimals. Invariant culture is used throughout, so the decimal separator is always
 * a dot whatever the machine's locale.
 */
using System.Globalization;

namespace ALROREN.Core.Text
{
    public static class DataSizeToString
    {
        public static string GetByteSizeText(long size)
        {
            // Negative input is negated, formatted as unsigned and prefixed, so -1536 gives "-1.50
            // KB".
            return size >= 0L ? GetByteSizeText((ulong)size) : "-" + GetByteSizeText((ulong)-size);
        }

        public static string GetByteSizeText(int size)
        {
            return size >= 0 ? GetByteSizeText((ulong)size) : "-" + GetByteSizeText((ulong)-size);
        }

        public static string GetByteSizeText(ulong size)
        {
            const ulong terabyte = 1099511627776;
            const ulong gigabyte = 1073741824;
            const ulong megabyte = 1048576;
            const ulong kilobyte = 1024;

            // Checks run from the largest unit down, so the first match wins; for example 1536
            // fails the TB, GB and MB checks, gives 1.5 KB and formats as "1.50 KB".
            if (size >= terabyte)
            {
                var d = size / (double)terabyte;
                return string.Format(CultureInfo.InvariantCulture, "{0} TB", GetFractionString(d));
            }

            if (size >= gigabyte)
            {
                double d = size / (double)gigabyte;
                return string.Format(CultureInfo.InvariantCulture, "{0} GB", GetFractionString(d));
            }

            if (size >= megabyte)
            {
                double d = size / (double)megabyte;
                return string.Format(CultureInfo.InvariantCulture, "{0} MB", GetFractionString(d));
            }

            if (size >= kilobyte)
            {
                double d = size / (double)kilobyte;
                return string.Format(CultureInfo.InvariantCulture, "{0} KB", GetFractionString(d));
            }

            // Below 1024 the raw count is printed with no decimals, for example "512 B" or "0 B".
            return string.Format(CultureInfo.InvariantCulture, "{0} B", size);
        }

        public static string GetBitSizeText(ulong size)
        {
            // Powers of ten rather than 1024, so 2500000 gives 2.5 and "2.50 Mbit".
            const ulong terabyte = 1000000000000;
            const ulong gigabyte = 1000000000;
            const ulong megabyte = 1000000;
            const ulong kilobyte = 1000;

            if (size >= terabyte)
            {
                var d = size / (double)terabyte;
                return string.Format(CultureInfo.InvariantCulture, "{0} Tbit", GetFractionString(d));
            }

            if (size >= gigabyte)
            {
                double d = size / (double)gigabyte;
                return string.Format(CultureInfo.InvariantCulture, "{0} Gbit", GetFractionString(d));
            }

            if (size >= megabyte)
            {
                double d = size / (double)megabyte;
                return string.Format(CultureInfo.InvariantCulture, "{0} Mbit", GetFractionString(d));
            }

            if (size >= kilobyte)
            {
                double d = size / (double)kilobyte;
                return string.Format(CultureInfo.InvariantCulture, "{0} Kbit", GetFractionString(d));
            }

            // Below 1000 the count is printed as a whole number with no decimals.
            return string.Format(CultureInfo.InvariantCulture, "{0} bit", size);
        }

        private static string GetFractionString(double d)
        {
            return d.ToString(GetFractionFormatString(d), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Keeps about three significant digits: 123.4 uses "F0" and gives "123", 12.34 uses "F1"
        /// and gives "12.3", and 1.234 uses "F2" and gives "1.23".
        /// </summary>
        private static string GetFractionFormatString(double d)
        {
            const double hundred = 100d;
            const double ten = 10d;
            if (d >= hundred)
            {
                return "F0";
            }

            if (d >= ten)
            {
                return "F1";
            }

            return "F2";
        }
    }
}
