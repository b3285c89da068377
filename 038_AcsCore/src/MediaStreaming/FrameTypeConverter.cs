/*
 * Maps a key-frame flag to a FrameType: true gives Key, false gives Predicted.
 */
using Telvonex.MediaStreaming;

namespace AcsCore.MediaStreaming
{
    internal static class FrameTypeConverter
    {
        public static FrameType GetFrameType(bool keyFrame)
        {
            return keyFrame ? FrameType.Key : FrameType.Predicted;
        }
    }
}
