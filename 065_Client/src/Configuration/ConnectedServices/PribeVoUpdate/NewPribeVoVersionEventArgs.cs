/*
 * Carries the installer download link, version text and release notes link of an available update
 * to handlers of the update-available event; only the release notes link can be changed after
 * construction.
 */
using System;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
	public class NewPribeVoVersionEventArgs : EventArgs
	{
		public NewPribeVoVersionEventArgs(Uri installerDownloadUri, string availableUpdateVersion, Uri releaseNotesUri)
		{
			InstallerDownloadUri = installerDownloadUri;
			AvailableUpdateVersion = availableUpdateVersion;
			ReleaseNotesUri = releaseNotesUri;
		}

		public Uri InstallerDownloadUri { get; private set; }

		public string AvailableUpdateVersion { get; private set; }

		public Uri ReleaseNotesUri { get; set; }
	}
}
