using System;

namespace Client.Management.Acap.Private.UI
{
    /// <summary>
    /// The application a local ACAP package holds. ApplicationVersion is null when the package does not tell it.
    /// </summary>
    internal class AcapApplicationInfo
    {
        public AcapApplicationInfo(string appName, Version applicationVersion, string applicationId)
        {
            AppName = appName;
            ApplicationVersion = applicationVersion;
            ApplicationId = applicationId;
        }

        public string AppName { get; }

        public Version ApplicationVersion { get; }

        public string ApplicationId { get; }
    }
}
