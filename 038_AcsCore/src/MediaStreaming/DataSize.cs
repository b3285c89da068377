/*
 * Formats byte counts as short readable text in binary units of 1024. The largest unit not above
 * the size is chosen, and the value is shown with two, one or no decimals depending on its
 * magnitude, always in invariant culture.
 */
using System.Globalization;

namespace AcsCore.MediaStreaming
{
    internal static class DataSize
    {
        public const long Kilobyte = 1024;
        public const long Megabyte = Kilobyte * Kilobyte;
        public const long Gigabyte = Kilobyte * Megabyte;
        public const long Terabyte = Kilobyte * Gigabyte;

        public static string GetByteSizeText(long size)
        {
            // Both signed overloads reinterpret the value as ulong before formatting.
            return GetByteSizeText((ulong)size);
        }

        public static string GetByteSizeText(int size)
        {
            return GetByteSizeText((ulong)size);
        }

        public static string GetByteSizeText(ulong size)
        {
            // Example: 1536 is at least Kilobyte but below Megabyte, so it is 1.5 KB and prints as
            // "1.50 KB"; 157286400 is exactly 150 MB and prints as "150 MB".
            if (size >= Terabyte)
            {
                var numTb = size / (double)Terabyte;
                return $"{GetFractionString(numTb)} TB";
            }

            if (size >= Gigabyte)
            {
                var numGb = size / (double)Gigabyte;
                return $"{GetFractionString(numGb)} GB";
            }

            if (size >= Megabyte)
            {
                var numMb = size / (double)Megabyte;
                return $"{GetFractionString(numMb)} MB";
            }

            if (size >= Kilobyte)
            {
                var numKb = size / (double)Kilobyte;
                return $"{GetFractionString(numKb)} KB";
            }

            // Below 1024 the raw count is shown without decimals, e.g. "512 B".
            return $"{size} B";
        }

        private static string GetFractionString(double d)
        {
            return d.ToString(GetFractionFormatString(d), CultureInfo.InvariantCulture);
        }

        private static string GetFractionFormatString(double d)
        {
            // Decimals shrink as the number grows so the text keeps about three significant
            // digits: 123.4 gives "123", 12.34 gives "12.3", 1.234 gives "1.23".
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
