/*
 * Shared payload of the wizard's result messages. An ok message carries no title or text, and the
 * title-and-message constructor always marks the message as not ok.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>Base class for all error messages in the third wizard page.</summary>
    internal abstract class ErrorMessageBase
    {
        protected ErrorMessageBase(bool isOk)
        {
            IsOk = isOk;
        }

        protected ErrorMessageBase(string errorTitle, string errorMessage)
            : this(false)
        {
            ErrorTitle = errorTitle;
            ErrorMessage = errorMessage;
        }

        public string ErrorTitle { get; }

        public string ErrorMessage { get; }

        public bool IsOk { get; }
    }
}
