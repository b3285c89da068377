/*
 * Immutable description of an application package: name, application id, an optional download URI,
 * and a bundled file name that defaults to an empty string.
 */
using System;

namespace Client.Management.Acap.Private.UI
{
    internal class ApplicationFileInfo
    {
        public ApplicationFileInfo(string applicationName, string applicationId, Uri downloadUri, string bundledFileName= "")
        {
            Name = applicationName;
            ApplicationId = applicationId;
            DownloadUrl = downloadUri;
            BundledFileName = bundledFileName;
        }

        public string Name { get; private set; }
        public string ApplicationId { get; private set; }
        public Uri DownloadUrl { get; private set; }
        public string BundledFileName { get; private set; }
    }
}
