namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras.ErrorHandling
{
    using System.Collections.Generic;

    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// Class for no error handling.
    /// </summary>
    internal class NoErrorHandler : INoErrorHandler
    {
        /// <summary>
        /// Display the error message.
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
        /// <returns>
        /// The error message.
        /// </returns>
        public bool DisplayErrorMessage(
            IEnumerable<IDiscoveredCameraViewModel> existingCameras, 
            DiscoveredCamera discoveredCamera, 
            DiscoveryResultTypeDto resultTypeDto)
        {
            // This handler always returns false and never publishes a message, so no result
            // message ever reaches subscribers for the None or SystemCameras discovery types.
            return false;
        }
    }
}
