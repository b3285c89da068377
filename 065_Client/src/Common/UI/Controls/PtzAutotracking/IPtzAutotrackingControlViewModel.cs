/*
 * Describes a view model with change notification that holds a camera id and view frame, plus
 * visibility, selection, live-source and streaming flags, and offers a call to refresh
 * autotracking states.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using Client.Views.Data;
using WindowsClientApi.Common;

namespace Client.Common.UI.Controls.PtzAutotracking
{
    public interface IPtzAutotrackingControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        IdDto CameraId { get; set; }

        bool IsAutotrackingControlVisible { get; set; }

        CameraViewFrame CameraViewFrame { get; set; }

        bool IsSelectedAndActive { get; set; }

        bool IsLiveSource { get; set; }

        bool IsCameraStreaming { get; set; }

        void UpdateAutotrackingStates();
    }
}
