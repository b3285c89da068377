using System;
using Telvonex.MediaStreaming;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// A recording file got its first frame.
    /// </summary>
    public class FileWritingStartedEventArgs : EventArgs
    {
        public FileWritingStartedEventArgs(
            FileWriterId fileWriterId,
            DateTime startTime,
            VideoEncoding videoEncoding,
            bool isFirstFileOfStream,
            int width,
            int height,
            AudioEncoding audioEncoding,
            TransformationMatrix? transformMetadataToVideo)
        {
            FileWriterId = fileWriterId;
            StartTime = startTime;
            VideoEncoding = videoEncoding;
            IsFirstFileOfStream = isFirstFileOfStream;
            Width = width;
            Height = height;
            AudioEncoding = audioEncoding;
            TransformMetadataToVideo = transformMetadataToVideo;
        }

        public FileWriterId FileWriterId { get; }

        public DateTime StartTime { get; }

        public VideoEncoding VideoEncoding { get; }

        public bool IsFirstFileOfStream { get; }

        public int Width { get; }

        public int Height { get; }

        public AudioEncoding AudioEncoding { get; }

        public TransformationMatrix? TransformMetadataToVideo { get; }
    }
}
