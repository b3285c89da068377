namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// How a redacted area (or the background outside the boxes) of an exported video is masked.
    /// </summary>
    public enum MaskingEffect
    {
        None,
        Blur,
        Pixelate,
        Blackout
    }
}
