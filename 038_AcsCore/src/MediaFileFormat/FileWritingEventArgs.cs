using System;

namespace AcsCore.MediaFileFormat
{
    public class FileWritingEventArgs : EventArgs
    {
        public FileWritingEventArgs(DateTime timestamp)
        {
            Timestamp = timestamp;
        }

        public DateTime Timestamp { get; }
    }
}
