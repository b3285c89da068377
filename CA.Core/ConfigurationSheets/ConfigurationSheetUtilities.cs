namespace CA.Core.ConfigurationSheets
{
    using System;
    using Microsoft.Win32;

    /// <summary>
    /// Values shared by the configuration sheets.
    /// </summary>
    public static class ConfigurationSheetUtilities
    {
        public const string NoneValue = "None";

        public const string ErrorValue = "Error";

        public static string BoolToYesNo(bool value)
        {
            return value ? "Yes" : "No";
        }

        /// <summary>
        /// The DirectX version the registry names (HKLM\SOFTWARE\Microsoft\DirectX, Version), or ErrorValue.
        /// </summary>
        public static string GetDirectXVersion()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\DirectX"))
                {
                    return key?.GetValue("Version") as string ?? ErrorValue;
                }
            }
            catch (Exception exception) when (!(exception is OutOfMemoryException))
            {
                return ErrorValue;
            }
        }
    }
}
