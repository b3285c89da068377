/*
 * Checks the outcome of setting a camera's tilt orientation and publishes one
 * SetTiltOrientationResultMessage through the event messenger. DisplayErrorMessage returns true
 * after publishing an error and false after publishing an IsOk message. It reads only the camera's
 * error status, never the existing cameras or the result type. A communication error and an unset
 * orientation share one failure message, and that test runs before the credential test.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras.ErrorHandling
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Logging;

    using Client.Properties;

    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// Error handling for set tilt orientation.
    /// </summary>
    internal class SetTiltOrientationErrorHandler : ISetTiltOrientationErrorHandler
    {
        private readonly IEventMessenger eventMessenger;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetTiltOrientationErrorHandler"/> class.
        /// </summary>
        /// <param name="eventMessenger">
        /// The event messenger.
        /// </param>
        public SetTiltOrientationErrorHandler(IEventMessenger eventMessenger)
        {
            this.eventMessenger = eventMessenger;
        }

        /// <summary>
        /// Displayes the error message.
        /// </summary>
        /// <param name="existingCameras">
        /// The existing cameras.
        /// </param>
        /// <param name="discoveredCamera">
        /// The discovered camera.
        /// </param>
        /// <param name="resultTypeDto">
        /// The result type dto.
        /// </param>
        public bool DisplayErrorMessage(
            IEnumerable<IDiscoveredCameraViewModel> existingCameras, 
            DiscoveredCamera discoveredCamera, 
            DiscoveryResultTypeDto resultTypeDto)
        {
            // A camera with both a communication error and invalid credentials therefore shows the
            // orientation failure, not the credentials message.
            if (discoveredCamera.ErrorStatusDto.IsCommunicationError ||
                discoveredCamera.ErrorStatusDto.IsTiltOrientationNotSet)
            {
                this.ShowFailedToSetTiltOrientation();
                return true;
            }

            if (discoveredCamera.ErrorStatusDto.HasInvalidCredentials)
            {
                this.ShowInvalidCredentials();
                return true;
            }

            // Even success publishes a message, with IsOk true and a null title and text, before
            // returning false.
            this.eventMessenger.Publish(new SetTiltOrientationResultMessage(true));
            return false;
        }

        private void ShowFailedToSetTiltOrientation()
        {
            // Logs the same resource text that the dialog shows.
            Log.Info(Resources.SetOrientationDialog_FailedToSetTiltOrientation);
            this.eventMessenger.Publish(
                new SetTiltOrientationResultMessage(
                    Resources.SetOrientationDialog_Title,
                    Resources.SetOrientationDialog_FailedToSetTiltOrientation));
        }

        private void ShowInvalidCredentials()
        {
            // The log receives the resource text as stored, while the dialog text below passes
            // through Regex.Unescape, which turns escape sequences such as \n into real
            // characters.
            Log.Info(Resources.CredentialsDialog_InvalidCredentials);
            this.eventMessenger.Publish(
                new SetTiltOrientationResultMessage(
                    Resources.CredentialsDialog_Title,
                    Regex.Unescape(Resources.CredentialsDialog_InvalidCredentials)));
        }
    }
}
