/*
 * Carries only the base fields; its distinct type lets SetOrientationDialogViewModel subscribe to
 * tilt results alone.
 */
namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    internal class SetTiltOrientationResultMessage : ErrorMessageBase
    {
        public SetTiltOrientationResultMessage(bool isOk) : base(isOk)
        {
        }

        public SetTiltOrientationResultMessage(string errorTitle, string errorMessage) : base(errorTitle, errorMessage)
        {
        }
    }
}
