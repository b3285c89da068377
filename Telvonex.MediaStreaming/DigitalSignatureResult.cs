namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Outcome of checking the signature (checksum) stored with a frame. A checksum that does not
    /// match marks the frame corrupt: Invalid and Corrupt are one value.
    /// </summary>
    public enum DigitalSignatureResult
    {
        Undetermined = 0,
        Valid = 1,
        Invalid = 2,
        Corrupt = Invalid,
    }
}
