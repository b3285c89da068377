using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using CA.Core.ApplicationSettings;

namespace AcmConfig.ApplicationSettings
{
    public class AcmProductInformation : IProductInformation
    {
        /// <summary>
        /// Defaults the product type to Release; any other value passed in is stored unchanged.
        /// </summary>
        public AcmProductInformation(CA.Core.TelvonexProductType telvonexProductType = CA.Core.TelvonexProductType.Release)
        {
            var versionInfo = ExecutingFileVersionInfo();

            ProductName = versionInfo.ProductName;
            var callingFileInfo = CallingFileVersionInfo();
            ProductVersion = callingFileInfo.ProductVersion;
            FileVersion = string.Format(CultureInfo.InvariantCulture, "{0:0}.{1:00}.{2:000}", callingFileInfo.FileMajorPart, callingFileInfo.FileMinorPart, callingFileInfo.FileBuildPart);
            FileMajorVersion = callingFileInfo.FileMajorPart;
            Copyright = callingFileInfo.LegalCopyright;

            var entryVersionInfo = EntryFileVersionInfo();
            ProductFullName = entryVersionInfo.FileDescription;
            TelvonexProductType = telvonexProductType;
        }

        public string CompanyName => "Telvonex Communications";
        public string ProductName { get; }
        public string ProductFullName { get; }
        public string ProductUIName => ProductName;
        public string ProductUIFullName => ProductFullName;
        public string ProductVersion { get; }
        public string FileVersion { get; }
        public int FileMajorVersion { get; }
        public string Copyright { get; }
        public CA.Core.TelvonexProduct TelvonexProduct => CA.Core.TelvonexProduct.Acm;
        public CA.Core.TelvonexProductType TelvonexProductType { get; }

        private static FileVersionInfo ExecutingFileVersionInfo()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        }

        private static FileVersionInfo CallingFileVersionInfo()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetCallingAssembly().Location);
        }

        private static FileVersionInfo EntryFileVersionInfo()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
        }
    }
}
