/*
 * Result message for the set credential flow; it adds nothing to ErrorMessageBase beyond its two
 * constructors.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    internal class SetCredentialsResultMessage : ErrorMessageBase
    {
        public SetCredentialsResultMessage(bool isOk)
            : base(isOk)
        {
        }

        public SetCredentialsResultMessage(string errorTitle, string errorMessage)
            : base(errorTitle, errorMessage)
        {
        }
    }
}
