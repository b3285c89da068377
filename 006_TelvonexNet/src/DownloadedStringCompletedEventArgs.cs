/*
 * Completion arguments that carry a downloaded string next to the standard error, cancellation and
 * user-state fields. Reading Result first calls RaiseExceptionIfNecessary, so it throws when the
 * operation failed or was cancelled instead of returning a value.
 */
using System;
using System.ComponentModel;

namespace Telvonex.Net
{
    public class DownloadedStringCompletedEventArgs : AsyncCompletedEventArgs
    {
        private string result;

        internal DownloadedStringCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }

        public string Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return result;
            }
            internal set
            {
                result = value;
            }
        }
    }
}
