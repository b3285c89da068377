/*
 * Result message for a manual device add, adding a credential status and a digest flag to
 * ErrorMessageBase. The two shorter constructors set CredentialStatus to None and leave
 * IsDigestNotSupported false; only the four-argument form sets both.
 */
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    internal class AddDeviceManuallyResultMessage : ErrorMessageBase
    {
        public AddDeviceManuallyResultMessage(bool isOk)
            : base(isOk)
        {
            CredentialStatus = CredentialStatus.None;
        }

        public AddDeviceManuallyResultMessage(string errorTitle, string errorMessage)
            : base(errorTitle, errorMessage)
        {
            CredentialStatus = CredentialStatus.None;
        }

        /// <summary>
        /// This is always an error message, because the title-and-message base constructor sets
        /// IsOk to false.
        /// </summary>
        public AddDeviceManuallyResultMessage(string errorTitle, string errorMessage, CredentialStatus credentialStatus, bool isDigestNotSupported)
            : base(errorTitle, errorMessage)
        {
            CredentialStatus = credentialStatus;
            IsDigestNotSupported = isDigestNotSupported;
        }

        public CredentialStatus CredentialStatus { get; }

        public bool IsDigestNotSupported { get; }
    }
}
