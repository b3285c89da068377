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
    }
}
