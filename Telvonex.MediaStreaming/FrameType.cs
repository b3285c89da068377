namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Whether a frame can be decoded on its own. Stored as one byte in recordings.
    /// </summary>
    public enum FrameType : byte
    {
        Normal = 0,
        Predicted = Normal,
        SyncPoint = 1,
        Key = SyncPoint,
        KeyFrame = SyncPoint,
        // The audio transmit encoder's name: every encoded audio frame decodes on its own.
        Audio = SyncPoint,
    }
}
