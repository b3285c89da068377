/*
 * Event data for a finished download: holds the exception and the cancel flag passed to the
 * constructor, unchanged, for handlers to read.
 */
using System;

namespace Client.Recording.StreamBuffer
{
    /// <summary>
    /// Argument for the DownlaodCompleted event
    /// </summary>
    public class DownloadCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds whatever the raiser passed, possibly null; nothing here ties its value to
        /// IsCanceled.
        /// </summary>
        private readonly Exception exception;

        private readonly bool isCanceled;

        public DownloadCompletedEventArgs(Exception exception, bool isCanceled)
        {
            this.exception = exception;
            this.isCanceled = isCanceled;
        }

        public Exception Exception
        {
            get
            {
                return exception;
            }
        }
        
        public bool IsCanceled
        {
            get
            {
                return isCanceled;
            }
        }
    }
}
