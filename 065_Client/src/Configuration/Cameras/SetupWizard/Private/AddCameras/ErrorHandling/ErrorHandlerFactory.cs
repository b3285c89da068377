namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras.ErrorHandling
{
    using Telvonex.Core.Contracts;

    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// Creates a corresponding error handler based on discovery type.
    /// </summary>
    internal class ErrorHandlerFactory : IErrorHandlerFactory
    {
        private readonly IAddCameraManuallyErrorHandler addCameraManuallyErrorHandler;

        private readonly IVerifyCredentialErrorHandler verifyCredentialErrorHandler;

        private readonly ISetTiltOrientationErrorHandler setTiltOrientationErrorHandler;

        private readonly INoErrorHandler noErrorHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorHandlerFactory"/> class. 
        /// </summary>
        /// <param name="addCameraManuallyErrorHandler">
        /// The add camera manually error handler.
        /// </param>
        /// <param name="verifyCredentialErrorHandler">
        /// The verify credential error handler.
        /// </param>
        /// <param name="setTiltOrientationErrorHandler">
        /// The set tilt orientation error handler.
        /// </param>
        /// <param name="noErrorHandler">
        /// The no error handler.
        /// </param>
        public ErrorHandlerFactory(
            IAddCameraManuallyErrorHandler addCameraManuallyErrorHandler, 
            IVerifyCredentialErrorHandler verifyCredentialErrorHandler, 
            ISetTiltOrientationErrorHandler setTiltOrientationErrorHandler,
            INoErrorHandler noErrorHandler)
        {
            this.addCameraManuallyErrorHandler = addCameraManuallyErrorHandler;
            this.verifyCredentialErrorHandler = verifyCredentialErrorHandler;
            this.setTiltOrientationErrorHandler = setTiltOrientationErrorHandler;
            this.noErrorHandler = noErrorHandler;
        }

        /// <summary>
        /// Creates a corresponding error handler based on discovery type.
        /// </summary>
        /// <param name="discoveryTypeDto">
        /// The discovery type dto.
        /// </param>
        /// <returns>
        /// The corresponding error handler.
        /// </returns>
        public IErrorHandler GetErrorHandler(DiscoveryTypeDto discoveryTypeDto)
        {
            // None and SystemCameras share the handler that never reports an error. Any discovery
            // type added to the enum must get a case here, or the default branch throws through
            // Asserter.
            switch (discoveryTypeDto)
            {
                case DiscoveryTypeDto.None:
                case DiscoveryTypeDto.SystemCameras:

                    return this.noErrorHandler;
                case DiscoveryTypeDto.AddManual:
                    return this.addCameraManuallyErrorHandler;
                case DiscoveryTypeDto.VerifyCredential:
                    return this.verifyCredentialErrorHandler;
                case DiscoveryTypeDto.SetOrientation:
                    return this.setTiltOrientationErrorHandler;
                default:
                    // The call fails on purpose so that an unmapped discovery type surfaces at
                    // once instead of silently getting no error handling.
                    throw Asserter.FailException("Unknow discovery type {0}", discoveryTypeDto);
            }
        }
    }
}
