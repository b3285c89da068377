using System;

namespace Telvonex.UI.Controls.Progress
{
    /// <summary>
    /// What a piece of work shown with progress tells the user: title, message, and the message
    /// to show when it fails with a given kind of exception.
    /// </summary>
    public interface IProgressViewModel
    {
        string Title { get; set; }

        string Message { get; set; }

        /// <summary>
        /// True: a failure is shown and then thrown on to the caller; false: shown only.
        /// </summary>
        bool RethrowExceptions { get; set; }

        /// <summary>
        /// False: a failure is not shown, just thrown on (the work reports its own errors).
        /// </summary>
        bool EnableExceptionHandling { get; set; }

        bool IsHidden { get; }

        void AddErrorMessage<TException>(string message) where TException : Exception;

        void Hide();

        /// <summary>Shows a hidden progress dialog again (e.g. for a reload after an error message).</summary>
        void Show();
    }
}
