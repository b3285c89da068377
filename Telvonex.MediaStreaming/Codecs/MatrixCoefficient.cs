namespace Telvonex.MediaStreaming.Codecs
{
    /// <summary>
    /// The colour matrix a decoder converts YUV with, numbered as the video usability information
    /// (ITU-T H.273) numbers them; Unspecified leaves it to the stream.
    /// </summary>
    public enum MatrixCoefficient
    {
        Unspecified = 2,
        BT601 = 5,
        ST170M = 6,
    }
}
