/*
 * Checks the outcome of verifying a camera's credentials and publishes one
 * VerifyCredentialResultMessage through the event messenger. DisplayErrorMessage looks only at the
 * camera's error status: invalid credentials are checked first, then communication errors. The
 * first match publishes a message under the credentials dialog title and returns true. With
 * neither flag set it publishes an IsOk message and returns false.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras.ErrorHandling
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    using Telvonex.ClientCommunication.Prism;

    using Client.Properties;

    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// The VerifyCredentialErrorHandler.
    /// </summary>
    internal class VerifyCredentialErrorHandler : IVerifyCredentialErrorHandler
    {
        private readonly IEventMessenger eventMessenger;

        /// <summary>
        /// Initializes a new instance of the <see cref="VerifyCredentialErrorHandler"/> class.
        /// </summary>
        /// <param name="eventMessenger">
        /// The event messenger.
        /// </param>
        public VerifyCredentialErrorHandler(IEventMessenger eventMessenger)
        {
            this.eventMessenger = eventMessenger;
        }

        /// <summary>
        /// Displays the error message.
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
            // Checked before the communication error, so a camera with both flags gets only the
            // invalid-credentials message.
            if (discoveredCamera.ErrorStatusDto.HasInvalidCredentials)
            {
                this.ShowInvalidCredentials();
                return true;
            }

            if (discoveredCamera.ErrorStatusDto.IsCommunicationError)
            {
                this.ShowCommunicationError();
                return true;
            }

            // Success publishes IsOk true with a null title and text; false tells the caller that
            // no error was shown.
            this.eventMessenger.Publish(new VerifyCredentialResultMessage(true));
            return false;
        }

        /// <summary>
        /// The resource text passes through Regex.Unescape so escape sequences stored in it, such
        /// as \n, become real characters in the dialog.
        /// </summary>
        private void ShowInvalidCredentials()
        {
            this.eventMessenger.Publish(
                new VerifyCredentialResultMessage(
                    Resources.CredentialsDialog_Title,
                    Regex.Unescape(Resources.CredentialsDialog_InvalidCredentials)));
        }

        /// <summary>
        /// Shares the credentials dialog title with the invalid-credentials message; only the
        /// unescaped body text differs.
        /// </summary>
        private void ShowCommunicationError()
        {
            this.eventMessenger.Publish(
                new VerifyCredentialResultMessage(
                    Resources.CredentialsDialog_Title,
                    Regex.Unescape(Resources.CredentialsDialog_CommunicationError)));
        }
    }
}
