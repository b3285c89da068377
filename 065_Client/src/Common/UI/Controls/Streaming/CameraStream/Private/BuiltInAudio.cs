using NAudio.Wave;

namespace Client.Common.UI.Controls.Streaming.CameraStream.Private
{
    /// <summary>
    /// The computer's own sound output.
    /// </summary>
    internal static class BuiltInAudio
    {
        /// <summary>
        /// True when the system has a wave output device, which is the default one sound plays on.
        /// </summary>
        public static bool HasDefaultAudioOutput()
        {
            return WaveInterop.waveOutGetNumDevs() > 0;
        }
    }
}
