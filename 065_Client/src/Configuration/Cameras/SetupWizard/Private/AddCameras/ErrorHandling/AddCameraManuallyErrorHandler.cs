/*
 * Checks the result of adding a camera by address and publishes one AddCameraManuallyResultMessage
 * through the event messenger, either an error title and text or a success flag.
 * DisplayErrorMessage first tests the camera's error status. It then checks whether the camera
 * matches one already in the wizard's list, and then whether discovery reported it as a system
 * camera. The first check that matches publishes its error and returns true. Only when none match
 * does it publish an IsOk message and return false, so each call sends exactly one message.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras.ErrorHandling
{
    using System.Collections.Generic;
    using System.Linq;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    using Client.Properties;

    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// Handles error messages for discovery types AddManual.
    /// </summary>
    internal class AddCameraManuallyErrorHandler : IAddCameraManuallyErrorHandler
    {
        private readonly IEventMessenger eventMessenger;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddCameraManuallyErrorHandler"/> class.
        /// </summary>
        /// <param name="eventMessenger">
        /// The event messenger.
        /// </param>
        public AddCameraManuallyErrorHandler(IEventMessenger eventMessenger)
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
            // Order decides which message wins: a camera flagged both as incompatible and with a
            // communication error gets only the incompatible-device message.
            if (discoveredCamera.ErrorStatusDto.IsIncompatibleDevice)
            {
                this.ShowIncompatibleCameraMessage();
                return true;
            }

            if (discoveredCamera.ErrorStatusDto.IsCommunicationError)
            {
                this.ShowCommunicationErrorMessage();
                return true;
            }

            // Matches through IsSameCamera, not by reference; an empty list yields null and falls
            // through to the system-camera check.
            var alreadyDiscoveredCamera = existingCameras.FirstOrDefault(camera => camera.Camera.IsSameCamera(discoveredCamera));
            if (alreadyDiscoveredCamera != null)
            {
                this.ShowAlreadyDiscovered(alreadyDiscoveredCamera);
                return true;
            }

            // Reached only for a camera with neither error flag and no match in the list; it shows
            // the same already-added title and text as a duplicate.
            if (resultTypeDto == DiscoveryResultTypeDto.AddSystemCamera)
            {
                this.ShowAlreadyAddedToSystem(discoveredCamera);
                return true;
            }

            // Success still publishes a message, with IsOk true and a null title and text, so
            // listeners hear the outcome either way; false tells the caller no error was shown.
            this.eventMessenger.Publish(new AddCameraManuallyResultMessage(true));
            return false;
        }

        private void ShowAlreadyDiscovered(IDiscoveredCameraViewModel alreadyDiscoveredCamera)
        {
            // Logs the display name of the camera already in the list, while the system-camera
            // case below logs the discovered serial number.
            Log.Info("Camera already added - {0}", alreadyDiscoveredCamera.DisplayName);
            this.eventMessenger.Publish(
                new AddCameraManuallyResultMessage(
                    Resources.SetupWizard_AddCamera_AlreadyAdded_Title, 
                    Resources.SetupWizard_AddCamera_AlreadyAdded));
        }

        private void ShowAlreadyAddedToSystem(DiscoveredCamera discoveredCamera)
        {
            Log.Info("Camera already added - {0}", discoveredCamera.SerialNumber);
            this.eventMessenger.Publish(
                new AddCameraManuallyResultMessage(
                    Resources.SetupWizard_AddCamera_AlreadyAdded_Title,
                    Resources.SetupWizard_AddCamera_AlreadyAdded));
        }

        private void ShowCommunicationErrorMessage()
        {
            Log.Info("IsCommunicationError when verifying address.");
            this.eventMessenger.Publish(
                new AddCameraManuallyResultMessage(
                    Resources.AddManually_Title,
                    Resources.AddManually_Failed_VerifyAddress));
        }

        private void ShowIncompatibleCameraMessage()
        {
            Log.Info("IsIncompatibleDevice when verifying address.");
            this.eventMessenger.Publish(
                new AddCameraManuallyResultMessage(
                    Resources.AddManually_Title,
                    Resources.AddManually_Failed_IncompatibleDevice));
        }
    }
}
