namespace AcsCore.Transcoding
{
    /// <summary>
    /// The video format an export is transcoded to; stored by name in JSON configurations.
    /// </summary>
    public enum TranscodingVideoEncodingFormat
    {
        Automatic,
        /// <summary>The client's name for <see cref="Automatic"/>.</summary>
        Auto = Automatic,
        H264,
        Mjpeg,
        /// <summary>The client's name for <see cref="Mjpeg"/>.</summary>
        MJPEG = Mjpeg,
        /// <summary>MPEG-4 video, offered by the client's export (MP4 in its recording settings).</summary>
        Mpeg4,
        MP4 = Mpeg4,
        /// <summary>No transcoding: the recorded video as it is (the client's export).</summary>
        Original,
    }
}
