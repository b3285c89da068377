/*
 * Defines the contract for an audio control's view model: a camera id and frame, five settable
 * flags and UpdateSpeaker, with changes announced through INotifyPropertyChanged.
 */
using Telvonex.UI.Mvvm;
using Client.Views.Data;
using System.ComponentModel;
using WindowsClientApi.Common;

namespace Client.Common.UI.Controls.Audio
{
    public interface IAudioControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        IdDto CameraId { get; set; }

        CameraViewFrame CameraViewFrame { get; set; }

        bool IsListeningExclusivelyToThisView { get; set; }

        bool IsExclusivelyListeningToAnyView { get; set; }

        bool IsSelectedAndActive { get; set; }

        bool IsLiveSource { get; set; }

        bool IsCameraStreaming { get; set; }

        /// <summary>
        /// Takes no arguments and returns nothing, so an implementation can only act on its own
        /// state, such as the properties above.
        /// </summary>
        void UpdateSpeaker();
    }
}
