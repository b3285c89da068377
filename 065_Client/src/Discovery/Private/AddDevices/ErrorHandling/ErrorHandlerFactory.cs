/*
 * Chooses the error handler for a discovery run by its DiscoveryTypeDto. The four handlers are
 * injected once, and the same instances are returned on every call, so they are shared across
 * runs.
 */
using Telvonex.Core.Contracts;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    internal class ErrorHandlerFactory : IErrorHandlerFactory
    {
        private readonly IAddDeviceManuallyErrorHandler addDeviceManuallyErrorHandler;
        private readonly IVerifyCredentialErrorHandler verifyCredentialErrorHandler;
        private readonly ISetTiltOrientationErrorHandler setTiltOrientationErrorHandler;
        private readonly INoErrorHandler noErrorHandler;

        public ErrorHandlerFactory(
            IAddDeviceManuallyErrorHandler addDeviceManuallyErrorHandler,
            IVerifyCredentialErrorHandler verifyCredentialErrorHandler,
            ISetTiltOrientationErrorHandler setTiltOrientationErrorHandler,
            INoErrorHandler noErrorHandler)
        {
            this.addDeviceManuallyErrorHandler = addDeviceManuallyErrorHandler;
            this.verifyCredentialErrorHandler = verifyCredentialErrorHandler;
            this.setTiltOrientationErrorHandler = setTiltOrientationErrorHandler;
            this.noErrorHandler = noErrorHandler;
        }

        /// <summary>
        /// AddManually, VerifyCredential and SetTiltOrientation get handlers that publish a result
        /// message, while Discovery gets one that reports nothing.
        /// </summary>
        public IErrorHandler GetErrorHandler(DiscoveryTypeDto discoveryTypeDto)
        {
            switch (discoveryTypeDto)
            {
                // Discovery shows no errors through this path.
                case DiscoveryTypeDto.Discovery:
                    return noErrorHandler;
                case DiscoveryTypeDto.AddManually:
                    return addDeviceManuallyErrorHandler;
                case DiscoveryTypeDto.VerifyCredential:
                    return verifyCredentialErrorHandler;
                case DiscoveryTypeDto.SetTiltOrientation:
                    return setTiltOrientationErrorHandler;
                default:
                    // Any value outside the four cases, such as a newly added enum member, throws
                    // the exception that Asserter.FailException builds.
                    throw Asserter.FailException("Unknow discovery type {0}", discoveryTypeDto);
            }
        }
    }
}
