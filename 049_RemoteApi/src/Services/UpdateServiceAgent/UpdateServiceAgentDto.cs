using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.UpdateServiceAgent
{
    /// <summary>
    /// The update agent's state: installed version, newest version found (null when none is newer), download
    /// progress in percent (empty when not downloading), release line and the last error.
    /// </summary>
    [DataContract]
    public class UpdateServiceAgentDto
    {
        public UpdateServiceAgentDto(string currentVersion, string newUpdateVersion, string downloadPercentage, UpdateServiceAgentError lastError,
            string versionLabel, IReadOnlyCollection<string> detectedVersionLabels)
        {
            CurrentVersion = currentVersion;
            NewUpdateVersion = newUpdateVersion;
            DownloadPercentage = downloadPercentage;
            LastError = lastError;
            VersionLabel = versionLabel;
            DetectedVersionLabels = detectedVersionLabels;
        }

        [DataMember]
        public string CurrentVersion { get; private set; }

        [DataMember]
        public string NewUpdateVersion { get; private set; }

        [DataMember]
        public string DownloadPercentage { get; private set; }

        [DataMember]
        public UpdateServiceAgentError LastError { get; private set; }

        [DataMember]
        public string VersionLabel { get; private set; }

        [DataMember]
        public IReadOnlyCollection<string> DetectedVersionLabels { get; private set; }
    }
}
