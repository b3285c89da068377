using System;
using System.ComponentModel;

namespace Telvonex.UI.Modules.Progress
{
    /// <summary>
    /// The outcome of an asynchronous task: its error (if any), whether it was cancelled, and the task itself as user state.
    /// </summary>
    public class AsyncTaskCompletedEventArgs : AsyncCompletedEventArgs
    {
        public AsyncTaskCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }
}
