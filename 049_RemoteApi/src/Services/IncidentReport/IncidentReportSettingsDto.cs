using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Recording;

namespace WindowsClientApi.Services.IncidentReport
{
    /// <summary>
    /// Where a server writes incident reports (its own folder or a network share), in which format, and how they
    /// are signed. The passwords are stored only when marked as changed.
    /// </summary>
    [DataContract]
    public class IncidentReportSettingsDto : Dto
    {
        public IncidentReportSettingsDto(
            bool isServerPathSelected,
            string serverDirectoryPath,
            string networkDirectoryPath,
            bool isNetworkCredentialsUsed,
            string networkUsername,
            string networkPassword,
            bool isNetworkPasswordChanged,
            string descriptionTemplate,
            MediaContainerFormatDto mediaContainerFormat,
            bool isDigitalSignatureUsed,
            string digitalSignaturePassword,
            bool isDigitalSignaturePasswordChanged)
        {
            IsServerPathSelected = isServerPathSelected;
            ServerDirectoryPath = serverDirectoryPath;
            NetworkDirectoryPath = networkDirectoryPath;
            IsNetworkCredentialsUsed = isNetworkCredentialsUsed;
            NetworkUsername = networkUsername;
            NetworkPassword = networkPassword;
            IsNetworkPasswordChanged = isNetworkPasswordChanged;
            DescriptionTemplate = descriptionTemplate;
            MediaContainerFormat = mediaContainerFormat;
            IsDigitalSignatureUsed = isDigitalSignatureUsed;
            DigitalSignaturePassword = digitalSignaturePassword;
            IsDigitalSignaturePasswordChanged = isDigitalSignaturePasswordChanged;
        }

        [DataMember]
        public bool IsServerPathSelected { get; private set; }

        [DataMember]
        public string ServerDirectoryPath { get; private set; }

        [DataMember]
        public string NetworkDirectoryPath { get; private set; }

        [DataMember]
        public bool IsNetworkCredentialsUsed { get; private set; }

        [DataMember]
        public string NetworkUsername { get; private set; }

        [DataMember]
        public string NetworkPassword { get; private set; }

        [DataMember]
        public bool IsNetworkPasswordChanged { get; private set; }

        [DataMember]
        public string DescriptionTemplate { get; private set; }

        [DataMember]
        public MediaContainerFormatDto MediaContainerFormat { get; private set; }

        [DataMember]
        public bool IsDigitalSignatureUsed { get; private set; }

        [DataMember]
        public string DigitalSignaturePassword { get; private set; }

        [DataMember]
        public bool IsDigitalSignaturePasswordChanged { get; private set; }
    }
}
