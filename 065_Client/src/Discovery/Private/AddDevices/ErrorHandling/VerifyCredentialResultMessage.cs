/*
 * Same fields as the base; the separate type keeps credential-check results apart from other
 * result messages on the messenger.
 */
namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    internal class VerifyCredentialResultMessage : ErrorMessageBase
    {
        public VerifyCredentialResultMessage(bool isOk) : base(isOk)
        {
        }

        public VerifyCredentialResultMessage(string errorTitle, string errorMessage) : base(errorTitle, errorMessage)
        {
        }
    }
}
