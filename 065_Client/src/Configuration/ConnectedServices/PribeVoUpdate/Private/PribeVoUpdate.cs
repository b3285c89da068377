/*
 * Carries one available update: its version text plus the installer and release-notes addresses.
 * The constructor checks each argument for null and each URI's path for blankness before storing
 * them.
 */
using System;
using Telvonex.Core.Contracts;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private
{
    public class PribeVoUpdate
    {
        public PribeVoUpdate(string version, Uri installerDownloadUri, Uri releaseNotesUri)
        {
            Parameter.RequiresNotNull(version);
            Parameter.RequiresNotNull(installerDownloadUri);
            Parameter.RequiresNotNullOrWhiteSpace(installerDownloadUri.AbsolutePath);
            Parameter.RequiresNotNull(releaseNotesUri);
            Parameter.RequiresNotNullOrWhiteSpace(releaseNotesUri.AbsolutePath);

            Version = version;
            InstallerDownloadUri = installerDownloadUri;
            ReleaseNotesUri = releaseNotesUri;
        }

        public string Version { get; }
        public Uri InstallerDownloadUri { get; }
        /// <summary>
        /// Unlike the other two members, this one can be replaced after construction, and a
        /// replacement does not go through the constructor checks.
        /// </summary>
        public Uri ReleaseNotesUri { get; set; }
    }
}
