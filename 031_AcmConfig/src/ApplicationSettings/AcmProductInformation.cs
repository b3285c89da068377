using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using CA.Core;
using CA.Core.ApplicationSettings;

namespace AcmConfig.ApplicationSettings
{
    public class AcmProductInformation : IProductInformation
    {
        public AcmProductInformation()
        {
            var executingAssemblyFileVersionInfo = ExecutingFileVersionInfo();
            this.ProductName = executingAssemblyFileVersionInfo.ProductName;

                var callingAssemblyFileVersionInfo = CallingFileVersionInfo();
                this.ProductVersion = callingAssemblyFileVersionInfo.ProductVersion;
                // Pads the minor part to two digits and the build part to three, so parts 4, 5 and
                // 7 give "4.05.007".
                this.FileVersion = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0:0}.{1:00}.{2:000}",
                    callingAssemblyFileVersionInfo.FileMajorPart,
                    callingAssemblyFileVersionInfo.FileMinorPart,
                    callingAssemblyFileVersionInfo.FileBuildPart);
                this.FileMajorVersion = callingAssemblyFileVersionInfo.FileMajorPart;
                this.Copyright = callingAssemblyFileVersionInfo.LegalCopyright;

            var entryAssemblyFileVersionInfo = EntryFileVersionInfo();
            var productVersion = new SoftwareVersion(this.ProductVersion);
            // A valid version with no Info part shows only the description. An invalid version, or
            // one carrying Info, yields "Description [version]".
            if(productVersion.IsVersionValid && productVersion.Info == null)
            {
                this.ProductFullName = entryAssemblyFileVersionInfo.FileDescription;
            }
            else
            {
                this.ProductFullName = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} [{1}]",
                    entryAssemblyFileVersionInfo.FileDescription,
                    entryAssemblyFileVersionInfo.ProductVersion);
            }
        }

        /// <summary>
        /// CompanyName is a constant, unlike the other values, which come from version resources.
        /// </summary>
        public string CompanyName => "Telvonex Communications";

        public string ProductName { get; private set; }

        public string ProductFullName { get; private set; }

        public string ProductVersion { get; private set; }

        public string FileVersion { get; private set; }

        public int FileMajorVersion { get; private set; }

        public string Copyright { get; private set; }

        public TelvonexProduct TelvonexProduct => TelvonexProduct.Acs;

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
