using System;

namespace CA.Core.Acap
{
    /// <summary>
    /// One downloadable build of a camera application: its architecture, file name and address.
    /// </summary>
    public sealed class AcapFileInfo
    {
        public AcapFileInfo(AcapArchitecture architecture, string fileName, Uri downloadUrl)
        {
            Architecture = architecture;
            FileName = fileName;
            DownloadUrl = downloadUrl;
        }

        public AcapArchitecture Architecture { get; }

        public string FileName { get; }

        public Uri DownloadUrl { get; }
    }
}
