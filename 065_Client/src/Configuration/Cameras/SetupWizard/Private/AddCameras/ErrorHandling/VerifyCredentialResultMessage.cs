namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras.ErrorHandling
{
    /// <summary>
    /// The result message for the verify credential/network status.
    /// </summary>
    internal class VerifyCredentialResultMessage : ErrorMessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerifyCredentialResultMessage"/> class.
        /// </summary>
        /// <param name="isOk">
        /// The is Ok.
        /// </param>
        public VerifyCredentialResultMessage(bool isOk)
            : base(isOk)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VerifyCredentialResultMessage"/> class.
        /// </summary>
        /// <param name="errorTitle">
        /// The error title.
        /// </param>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        public VerifyCredentialResultMessage(string errorTitle, string errorMessage)
            : base(errorTitle, errorMessage)
        {
        }
    }
}
