/*
 * Holds a version string and an installer download address. The constructor checks both with
 * Parameter.RequiresNotNull before storing them, and the private setters keep them fixed after
 * construction.
 */
using System;
using Telvonex.Core.Contracts;

namespace Client.Configuration.SoftwareUpgradeCheck.Private
{
    public class SoftwareVersionUpgrade
    {
        public SoftwareVersionUpgrade(string version, Uri installerDownloadUri)
        {
            Parameter.RequiresNotNull(version);
            Parameter.RequiresNotNull(installerDownloadUri);

            Version = version;
            InstallerDownloadUri = installerDownloadUri;
        }

        public string Version { get; private set; }

        public Uri InstallerDownloadUri { get; private set; }
    }
}
