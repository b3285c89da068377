/*
 * Maps a discovery type to the error handler that interprets its result. All five handlers are
 * injected once, and the same instance is returned on every call for a given type. Four discovery
 * types share the no-error handler, and any value not listed fails through the asserter.
 */
using Telvonex.Core.Contracts;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// Factory for returning the correct error handler class given
    /// the current discovery scenario.
    /// </summary>
    internal class ErrorHandlerFactory : IErrorHandlerFactory
    {
        private readonly IAddDeviceManuallyErrorHandler addDeviceManuallyErrorHandler;
        private readonly IVerifyCredentialErrorHandler verifyCredentialErrorHandler;
        private readonly ISetCredentialErrorHandler setCredentialErrorHandler;
        private readonly ISetTiltOrientationErrorHandler setTiltOrientationErrorHandler;
        private readonly INoErrorHandler noErrorHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorHandlerFactory"/> class.
        /// </summary>
        public ErrorHandlerFactory(
            IAddDeviceManuallyErrorHandler addDeviceManuallyErrorHandler,
            IVerifyCredentialErrorHandler verifyCredentialErrorHandler,
            ISetCredentialErrorHandler setCredentialErrorHandler,
            ISetTiltOrientationErrorHandler setTiltOrientationErrorHandler,
            INoErrorHandler noErrorHandler)
        {
            this.addDeviceManuallyErrorHandler = addDeviceManuallyErrorHandler;
            this.verifyCredentialErrorHandler = verifyCredentialErrorHandler;
            this.setCredentialErrorHandler = setCredentialErrorHandler;
            this.setTiltOrientationErrorHandler = setTiltOrientationErrorHandler;
            this.noErrorHandler = noErrorHandler;
        }

        /// <summary>
        /// Gets the error handler.
        /// </summary>
        /// <returns>Returns the correct error handler class instance.</returns>
        public IErrorHandler GetErrorHandler(DiscoveryTypeDto discoveryTypeDto)
        {
            switch (discoveryTypeDto)
            {
                // Network discovery, the click flows and plain add report no errors through this
                // path, so they get the no-error handler.
                case DiscoveryTypeDto.DiscoverNetworkCameras:
                case DiscoveryTypeDto.AddDeviceByClick:
                case DiscoveryTypeDto.AddSpeakerByClick:
                case DiscoveryTypeDto.AddDevice:
                    return noErrorHandler;

                // Manual add is the only type mapped to the handler that tells apart already added
                // devices and codec errors.
                case DiscoveryTypeDto.AddDeviceManually:
                    return addDeviceManuallyErrorHandler;

                case DiscoveryTypeDto.VerifyCredentials:
                    return verifyCredentialErrorHandler;

                case DiscoveryTypeDto.SetCredential:
                    return setCredentialErrorHandler;

                case DiscoveryTypeDto.SetTiltOrientation:
                    return setTiltOrientationErrorHandler;

                // A new DiscoveryTypeDto member needs a case here; without one, this call throws
                // for that member.
                default:
                    throw Asserter.FailException("Unknown discovery type {0}", discoveryTypeDto);
            }
        }
    }
}
