/*
 * Result message for the credential check flow, with the ok and error constructors of
 * ErrorMessageBase.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    internal class VerifyCredentialResultMessage : ErrorMessageBase
    {
        public VerifyCredentialResultMessage(bool isOk)
            : base(isOk)
        {
        }

        public VerifyCredentialResultMessage(string errorTitle, string errorMessage)
            : base(errorTitle, errorMessage)
        {
        }
    }
}
