using Telvonex.UI.Mvvm;
using Client.Views.Data;
using WindowsClientApi.Common;

namespace Client.Common.UI.Controls.Streaming.Live.PtzAutotracking;

public interface IPtzAutotrackingControlViewModel : IViewModelBase
{
    /// <summary>
    /// Gets or sets the global camera id of the camera that this instance belongs to.
    /// </summary>
    IdDto CameraId { get; set; }

    bool IsAutotrackingControlVisible { get; set; }

    BindableSize VideoSurfaceSize { get; set; }

    CameraViewFrame CameraViewFrame { get; set; }

    bool IsSelectedAndActive { get; set; }

    bool IsLiveSource { get; set; }

    bool IsCameraStreaming { get; set; }

    /// <summary>
    /// Recomputes autotracking state from the settable flags above.
    /// </summary>
    void UpdatePtzAutotracking();
}
