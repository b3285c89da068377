namespace AcsCore.MediaFileFormat
{
    using System.IO;
    using AcsCore.MediaFileFormat;
    using Telvonex.MediaStreaming;

    /// <summary>
    ///     Handles the media file format by converting frames to and from the media format.
    /// </summary>
    public interface IMediaFileFormatHandler
    {
        /// <summary>
        ///     Gets the version of the media file format.
        /// </summary>
        MediaFileFormatVersion CurrentVersion { get; }

        /// <summary>
        ///     Converts the stored media frame to a media frame.
        /// </summary>
        MediaFrame ToMediaFrame(StoredMediaFrame storedMediaFrame, VideoEncoding videoEncoding, AudioEncoding audioEncoding);

        /// <summary>
        ///     Converts the media frame to a stored media frame.
        /// </summary>
        StoredMediaFrame ToStoredMediaFrame(MediaFrame frame);

        /// <summary>
        ///     Writes the frame to a stream.
        /// </summary>
        /// <returns>Number of written bytes</returns>
        int WriteFrame(StoredMediaFrame frame, BinaryWriter writer);

        /// <summary>
        ///     Reads a frame from a stream.
        /// </summary>
        StoredMediaFrame ReadFrame(BinaryReader reader, MediaFileFormatVersion version);
    }
}
