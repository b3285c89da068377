/*
 * Carries the FileWriterId of the writer whose file was closed to event handlers.
 */
using System;

namespace AcsCore.MediaFileFormat
{
    public class FileClosedEventArgs : EventArgs
    {
        public FileClosedEventArgs(FileWriterId fileWriterId)
        {
            FileWriterId = fileWriterId;
        }

        public FileWriterId FileWriterId { get; }
    }
}
