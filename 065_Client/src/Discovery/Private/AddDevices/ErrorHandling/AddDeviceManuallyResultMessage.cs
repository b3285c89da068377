/*
 * Result of a manual add, with an extra credential status. The status stays Unknown for success
 * and for errors unrelated to credentials; only the three-argument constructor sets a specific
 * value.
 */
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    internal class AddDeviceManuallyResultMessage : ErrorMessageBase
    {
        public AddDeviceManuallyResultMessage(bool isOk) : base(isOk)
        {
            CredentialStatus = CredentialStatus.Unknown;
        }

        public AddDeviceManuallyResultMessage(string errorTitle, string errorMessage) : base(errorTitle, errorMessage)
        {
            CredentialStatus = CredentialStatus.Unknown;
        }

        public AddDeviceManuallyResultMessage(string errorTitle, string errorMessage, CredentialStatus credentialStatus)
            : base(errorTitle, errorMessage)
        {
            CredentialStatus = credentialStatus;
        }

        public CredentialStatus CredentialStatus { get; }
    }
}
