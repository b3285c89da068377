using System;

namespace Client.Recording.WorkspaceRecordings.Playback
{
    /// <summary>
    /// Handles the playback volume (and mute) status in the recordings workspace.
    /// </summary>
    public interface IPlaybackVolumeService
    {
        /// <summary>
        /// Raised when the volume changes from a playback context, so volume controls can follow
        /// it.
        /// </summary>
        event EventHandler<PlaybackVolumeChangedEventArgs> PlaybackVolumeChanged;

        /// <summary>
        /// Raised when mute changes from a playback context, so volume controls can follow it.
        /// </summary>
        event EventHandler<PlaybackMuteChangedEventArgs> PlaybackMuteChanged;

        /// <summary>
        /// Raised for volume changes meant for the volume control, as distinct from those raised
        /// from playback.
        /// </summary>
        event EventHandler<PlaybackVolumeChangedEventArgs> VolumeControlVolumeChanged;

        /// <summary>
        /// Raised for mute changes meant for the volume control, as distinct from those raised from
        /// playback.
        /// </summary>
        event EventHandler<PlaybackMuteChangedEventArgs> VolumeControlMuteChanged;


        /// <summary>
        /// Method to be called when a new single view tab or base tab is selected or playback starts.
        /// </summary>
        void NotifyNewPlaybackSelected(double volume, bool isMuted);
        
        
        /// <summary>
        /// Invoked when the volume is set from a playback context
        /// </summary>
        void SetPlaybackVolume(double volume);
        
        
        /// <summary>
        /// Invoked when mute is set from a playback context
        /// </summary>
        void SetPlaybackMute(bool isMuted);


        /// <summary>
        /// Invoked when mute is toggled from a playback context
        /// </summary>
        void TogglePlaybackMute();
    }
}
