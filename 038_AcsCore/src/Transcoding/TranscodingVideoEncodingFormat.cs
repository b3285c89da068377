namespace AcsCore.Transcoding
{
    /// <summary>
    /// The video format an export is transcoded to; stored by name in JSON configurations.
    /// </summary>
    public enum TranscodingVideoEncodingFormat
    {
        Automatic,
        H264,
        Mjpeg,
    }
}
