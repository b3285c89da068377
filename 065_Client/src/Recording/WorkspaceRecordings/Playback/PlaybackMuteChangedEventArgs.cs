/*
 * Event data holding two flags fixed at construction: ToggleMute, and IsMuted, which is false when
 * omitted.
 */
namespace Client.Recording.WorkspaceRecordings.Playback
{
    using System;

    public class PlaybackMuteChangedEventArgs : EventArgs
    {
        public PlaybackMuteChangedEventArgs(bool toggleMute, bool isMuted = false)
        {
            this.ToggleMute = toggleMute;
            this.IsMuted = isMuted;
        }

        public bool ToggleMute { get; private set; }
        public bool IsMuted { get; private set; }
    }
}
