/*
 * Declares a playback control view model that exposes its playback module, a settable playback
 * rate and an active flag.
 */
using Client.Common.UI.Controls.Streaming.Playback.General;
using System.ComponentModel;

namespace Client.Recordings.VideoRedaction
{
    public interface IPlaybackControlViewModel : INotifyPropertyChanged
    {
        GeneralPlaybackModule PlaybackModule { get; }

        double PlaybackRate { get; set; }

        bool IsActive { get; set; }
    }
}
