/*
 * Base for result messages. The isOk constructor leaves title and text null; the error constructor
 * chains to it with false, so titled messages are never ok.
 */
namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    internal abstract class ErrorMessageBase
    {
        protected ErrorMessageBase(bool isOk)
        {
            IsOk = isOk;
        }

        protected ErrorMessageBase(string errorTitle, string errorMessage) : this(false)
        {
            ErrorTitle = errorTitle;
            ErrorMessage = errorMessage;
        }

        public string ErrorTitle { get; }

        public string ErrorMessage { get; }

        public bool IsOk { get; }
    }
}
