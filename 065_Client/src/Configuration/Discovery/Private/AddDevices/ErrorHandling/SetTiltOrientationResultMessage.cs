/*
 * Result message for the tilt orientation flow, using the ok and error constructors of
 * ErrorMessageBase unchanged.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    internal class SetTiltOrientationResultMessage : ErrorMessageBase
    {
        public SetTiltOrientationResultMessage(bool isOk)
            : base(isOk)
        {
        }

        public SetTiltOrientationResultMessage(string errorTitle, string errorMessage)
            : base(errorTitle, errorMessage)
        {
        }
    }
}
