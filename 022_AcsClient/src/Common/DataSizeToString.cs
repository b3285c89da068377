/*
 * Turns a byte count into gigabyte text, picking the number of decimals by magnitude and appending
 * a localized unit name.
 */
using System.Globalization;

namespace AcsClient.Common
{
  public static class DataSizeToString
  {
    #region Public methods
    public static string GetByteSizeText(long size)
    {
        return GetByteSizeText((ulong)size);
    }

    public static string GetByteSizeText(int size)
    {
        return GetByteSizeText((ulong)size);
    }
    #endregion


    #region Private methods

    private static string GetByteSizeText(ulong size)
    {
        // Divides by 1024^3, so 1610612736 bytes gives 1.5.
        double fractionGb = (double)size / 1073741824.0;
        return string.Format(CultureInfo.CurrentCulture, "{0} {1}", GetFractionString(fractionGb), Client.Properties.Resources.RecordingSettingsControl_Gigabyte);
    }

    private static string GetFractionString(double d)
    {
        // The invariant culture keeps a period as the decimal point, whatever the current culture.
        return d.ToString(GetFractionFormatString(d), CultureInfo.InvariantCulture);
    }

    private static string GetFractionFormatString(double d)
    {
        // For example, 123.4 gives "123", 12.34 gives "12.3" and 1.5 gives "1.50".
        if (d >= 100)
            return "F0";
        if (d >= 10)
            return "F1";

        return "F2";
    }
    #endregion
  }
}
