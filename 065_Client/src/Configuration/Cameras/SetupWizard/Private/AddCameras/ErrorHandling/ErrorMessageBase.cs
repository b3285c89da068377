namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras.ErrorHandling 
{
    /// <summary>
    /// The error message base.
    /// </summary>
    internal abstract class ErrorMessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorMessageBase"/> class.
        /// </summary>
        /// <param name="isOk">
        /// The is Ok.
        /// </param>
        protected ErrorMessageBase(bool isOk)
        {
            // Only this constructor sets IsOk. With the bool-only form, ErrorTitle and
            // ErrorMessage stay null, so consumers should read them only when IsOk is false.
            this.IsOk = isOk;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorMessageBase"/> class.
        /// </summary>
        /// <param name="errorTitle">
        /// The error title.
        /// </param>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        protected ErrorMessageBase(string errorTitle, string errorMessage)
            : this(false)
        {
            // Chaining to this(false) means any message carrying a title and text is always an
            // error.
            this.ErrorTitle = errorTitle;
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Gets the error title.
        /// </summary>
        public string ErrorTitle { get; private set; }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is Ok.
        /// </summary>
        public bool IsOk { get; private set; }
    }
}
