/*
 * Holds a version text and its installer address as built by the upgrade check from the parsed
 * feed; the constructor requires both to be non-null.
 */
using System;
using Telvonex.Core.Contracts;

namespace Client.Configuration.ProgramUpgradeCheck.Private
{
    public class ProgramVersionUpgrade
    {
        public ProgramVersionUpgrade(string version, Uri installerDownloadUri)
        {
            Parameter.RequiresNotNull(version, nameof(version));
            Parameter.RequiresNotNull(installerDownloadUri, nameof(installerDownloadUri));

            Version = version;
            InstallerDownloadUri = installerDownloadUri;
        }

        public string Version { get; private set; }

        public Uri InstallerDownloadUri { get; private set; }
    }
}
