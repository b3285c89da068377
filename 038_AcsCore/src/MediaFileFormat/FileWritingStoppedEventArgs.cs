using System;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// A recording file was closed; StopTime is the time of its last frame (or of the renewal).
    /// </summary>
    public class FileWritingStoppedEventArgs : EventArgs
    {
        public FileWritingStoppedEventArgs(FileWriterId fileWriterId, DateTime stopTime)
        {
            FileWriterId = fileWriterId;
            StopTime = stopTime;
        }

        public FileWriterId FileWriterId { get; }

        public DateTime StopTime { get; }
    }
}
