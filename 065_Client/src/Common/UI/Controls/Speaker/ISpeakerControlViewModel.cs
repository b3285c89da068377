/*
 * Declares the bindable state of a speaker control, with change notification. The state covers the
 * camera and speaker device it belongs to, mute and push-to-talk flags, and visibility and
 * streaming flags.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common;

namespace Client.Common.UI.Controls.Speaker
{
    public interface ISpeakerControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        IdDto CameraId { get; set; }
        IdDto SpeakerDeviceId { get; set; }
        bool IsDoorStation { get; set; }
        bool IsAudioMuted { get; set; }
        bool IsSelectedAndActive { get; set; }
        /// <summary>
        /// This is the only get-only member here, so callers can read it but not set it.
        /// </summary>
        bool ShouldShowVolumeControl { get; }
        bool IsSpeakerControlVisible { get; set; }
        bool UsePushToTalk { get; set; }
        int? ViewFrameId { get; set; }
        bool IsCameraStreaming { get; set; }
    }
}
