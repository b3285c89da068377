using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace CA.Core.Environments
{
    /// <summary>
    /// Names and folders of the running program, read from the version resource of the program's entry assembly.
    /// </summary>
    public static class TelvonexEnvironment
    {
        private static readonly Lazy<FileVersionInfo> EntryVersion = new Lazy<FileVersionInfo>(() =>
        {
            var entry = Assembly.GetEntryAssembly();
            return entry == null || string.IsNullOrEmpty(entry.Location) ? null : FileVersionInfo.GetVersionInfo(entry.Location);
        });

        public static string CompanyName => NonEmpty(EntryVersion.Value?.CompanyName, "Telvonex");

        public static string ProductName => NonEmpty(EntryVersion.Value?.ProductName, Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName));

        public static string FileVersion => NonEmpty(EntryVersion.Value?.FileVersion, "0.0.0.0");

        public static string CommonApplicationDataPath => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary>The program's data folder for all users: CommonApplicationData/Company/Product.</summary>
        public static string ProductDataPath => Path.Combine(CommonApplicationDataPath, CompanyName, ProductName);

        public static string VersionedProductDataPath => Path.Combine(ProductDataPath, FileVersion);

        /// <summary>The current user's local settings folder: LocalApplicationData/Company/Product.</summary>
        public static string CurrentWinUserLocalSettingsFolderPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyName, ProductName);

        public static string CurrentWinUserLocalSettingsFolderPathWithVersionNumber => Path.Combine(CurrentWinUserLocalSettingsFolderPath, FileVersion);

        private static string NonEmpty(string value, string fallback)
        {
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}
