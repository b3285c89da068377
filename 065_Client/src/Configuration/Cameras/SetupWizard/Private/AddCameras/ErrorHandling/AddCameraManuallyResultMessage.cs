namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras.ErrorHandling
{
    /// <summary>
    /// The result message for the add camera manually task.
    /// </summary>
    internal class AddCameraManuallyResultMessage : ErrorMessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddCameraManuallyResultMessage"/> class.
        /// </summary>
        /// <param name="isOk">
        /// The is Ok.
        /// </param>
        public AddCameraManuallyResultMessage(bool isOk)
            : base(isOk)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddCameraManuallyResultMessage"/> class.
        /// </summary>
        /// <param name="errorTitle">
        /// The error title.
        /// </param>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        public AddCameraManuallyResultMessage(string errorTitle, string errorMessage)
            : base(errorTitle, errorMessage)
        {
        }
    }
}
