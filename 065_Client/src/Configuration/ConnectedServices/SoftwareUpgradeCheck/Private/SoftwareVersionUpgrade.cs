/*
 * Immutable record of an available software version and the address its installer is downloaded
 * from; both constructor arguments pass through RequiresNotNull before they are stored.
 */
using System;
using Telvonex.Core.Contracts;

namespace Client.Configuration.ConnectedServices.SoftwareUpgradeCheck.Private
{
    public class SoftwareVersionUpgrade
    {
        public SoftwareVersionUpgrade(string version, Uri installerDownloadUri)
        {
            version.RequiresNotNull(nameof(version));
            installerDownloadUri.RequiresNotNull(nameof(installerDownloadUri));

            Version = version;
            InstallerDownloadUri = installerDownloadUri;
        }

        public string Version { get; }
        public Uri InstallerDownloadUri { get; }
    }
}
