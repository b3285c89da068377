namespace ServiceControl.UI.Database
{
    using System.Globalization;
    using CA.Core.Text;

    /// <summary>
    /// Binary units: 1 MB is 1024 * 1024 bytes. Sizes under 1 MB are shown in plain bytes, with no
    /// KB step.
    /// </summary>
    public static class DataSizeConverter
    {
        private const long Kilobyte = 1024;
        private const long Megabyte = 1024 * 1024;
        /// <summary>
        /// 1024 * 1024 * 1024 still fits in an int, so this constant does not overflow.
        /// </summary>
        private const long Gigabyte = 1024 * 1024 * 1024;

        /// <summary>
        /// Takes the size of a file in bytes and returns a human readable string representation.
        /// </summary>
        /// <param name="size">The size of the file in bytes.</param>
        /// <returns>The formatted byte size.</returns>
        public static string GetByteSizeText(long size)
        {
            if(size >= Gigabyte)
            {
                var gigabytes = (double)size / Gigabyte;
                return Format.Text("{0} GB", GetFractionString(gigabytes));
            }

            if(size >= Megabyte)
            {
                var megabytes = (double)size / Megabyte;
                return Format.Text("{0} MB", GetFractionString(megabytes));
            }

            return Format.Text("{0} B", size);
        }

        private static string GetFractionString(double d)
        {
            return d.ToString(GetFractionFormatString(d), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Fewer decimals for bigger values: 150.3 gives "150", 12.34 gives "12.3", 1.234 gives
        /// "1.23".
        /// </summary>
        private static string GetFractionFormatString(double d)
        {
            if(d >= 100)
            {
                return "F0";
            }
            if(d >= 10)
            {
                return "F1";
            }
            return "F2";
        }
    }
}
