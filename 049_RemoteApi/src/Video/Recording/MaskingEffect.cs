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
        Blackout,

        // The redaction toolbar's display names for the same effects (not values of their own).
        Pixelated = Pixelate,
        Black = Blackout,

        // The toolbar converter's own "Clear" entry (a value of its own; nothing in the client sets it yet).
        Clear = 4
    }
}
