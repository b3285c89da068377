namespace AcsCore.MediaFileFormat.Metadata
{
    using System;
    using Telvonex.MediaStreaming;

    /// <summary>
    ///     Defines a MediaFileReader which reads data and metadata from a media format.
    /// </summary>
    public interface IMetadataFileReader : IMediaFrameReader
    {
        /// <summary>
        /// Set time interval for when playback is finished. Metadata will be played to last metadata in interval.
        /// </summary>
        /// <param name="startTime">:Beginning of recording interval.</param>
        /// <param name="stopTime">:Ending of recording interval</param>
        void SetTimeInterval(DateTime startTime, DateTime stopTime);
    }
}
