namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras.ErrorHandling
{
    /// <summary>
    /// Message class for set tilt orientation error message.
    /// </summary>
    internal class SetTiltOrientationResultMessage : ErrorMessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetTiltOrientationResultMessage"/> class.
        /// </summary>
        /// <param name="isOk">
        /// The is Ok.
        /// </param>
        public SetTiltOrientationResultMessage(bool isOk)
            : base(isOk)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetTiltOrientationResultMessage"/> class.
        /// </summary>
        /// <param name="errorTitle">
        /// The error title.
        /// </param>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        public SetTiltOrientationResultMessage(string errorTitle, string errorMessage)
            : base(errorTitle, errorMessage)
        {
        }
    }
}
