using System.Globalization;

namespace CA.Core.Text
{
    /// <summary>
    /// A byte count as text in binary units (1 KB = 1024 B) with about three significant digits,
    /// e.g. 1536 gives "1.50 KB"; under 1024 whole bytes ("512 B"). The same text as
    /// 043_DatabaseMaintenance's ALROREN.Core.Text.DataSizeToString.
    /// </summary>
    public static class DataSizeToString
    {
        public static string GetByteSizeText(long size)
        {
            return size >= 0L ? GetByteSizeText((ulong)size) : "-" + GetByteSizeText((ulong)-size);
        }

        public static string GetByteSizeText(ulong size)
        {
            string[] units = { "TB", "GB", "MB", "KB" };
            for (int i = 0; i < units.Length; i++)
            {
                ulong unit = 1UL << (10 * (units.Length - i));
                if (size >= unit)
                {
                    double d = size / (double)unit;
                    string format = d >= 100d ? "F0" : d >= 10d ? "F1" : "F2";
                    return string.Format(CultureInfo.InvariantCulture, "{0} {1}", d.ToString(format, CultureInfo.InvariantCulture), units[i]);
                }
            }

            return string.Format(CultureInfo.InvariantCulture, "{0} B", size);
        }
    }
}
