using System;

namespace Telvonex.UI.Controls.Progress
{
    /// <summary>
    /// Error messages for kinds of exception that every progress shown falls back on.
    /// </summary>
    public interface IProgressErrorMessageService
    {
        void AddErrorMessage<TException>(string message) where TException : Exception;

        string FindErrorMessage(Exception exception);
    }
}
