/*
 * Relays volume and mute changes between the playback and the volume control through two sets of
 * events. NotifyNewPlaybackSelected and TogglePlaybackMute raise the Playback* events.
 * SetPlaybackVolume and SetPlaybackMute raise the VolumeControl* events. The service keeps no
 * volume or mute state of its own; every call only builds event arguments and raises the matching
 * event if it has subscribers.
 */
using System;
using Telvonex.Core.DependencyInjection;

namespace Client.Recording.WorkspaceRecordings.Playback.Private
{
    [SingleInstance]
    internal class PlaybackVolumeService : IPlaybackVolumeService
    {
        public event EventHandler<PlaybackVolumeChangedEventArgs> PlaybackVolumeChanged;

        public event EventHandler<PlaybackMuteChangedEventArgs> PlaybackMuteChanged;

        public event EventHandler<PlaybackVolumeChangedEventArgs> VolumeControlVolumeChanged;

        public event EventHandler<PlaybackMuteChangedEventArgs> VolumeControlMuteChanged;

        public void NotifyNewPlaybackSelected(double volume, bool isMuted)
        {
            // A newly selected playback announces both its volume and its mute state, volume
            // first.
            PlaybackVolumeChangedEventArgs volumeEventParam = new PlaybackVolumeChangedEventArgs(volume);
            RaiseEvent(PlaybackVolumeChanged, volumeEventParam);

            // A first argument of false marks an explicit mute state carried in the second
            // argument.
            PlaybackMuteChangedEventArgs muteEventParam = new PlaybackMuteChangedEventArgs(false, isMuted);
            RaiseEvent(PlaybackMuteChanged, muteEventParam);
        }

        public void SetPlaybackVolume(double volume)
        {
            PlaybackVolumeChangedEventArgs volumeEventParam = new PlaybackVolumeChangedEventArgs(volume);
            RaiseEvent(VolumeControlVolumeChanged, volumeEventParam);
        }

        public void SetPlaybackMute(bool isMuted)
        {
            PlaybackMuteChangedEventArgs muteEventParam = new PlaybackMuteChangedEventArgs(false, isMuted);
            RaiseEvent(VolumeControlMuteChanged, muteEventParam);
        }

        public void TogglePlaybackMute()
        {
            // A first argument of true marks a toggle request, and the second argument is then a
            // fixed false rather than a state.
            PlaybackMuteChangedEventArgs muteEventParam = new PlaybackMuteChangedEventArgs(true, false);
            RaiseEvent(PlaybackMuteChanged, muteEventParam);
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
        {
            if (eventHandler != null)
            {
                eventHandler.Invoke(this, eventArgs);
            }
        }
    }
}
