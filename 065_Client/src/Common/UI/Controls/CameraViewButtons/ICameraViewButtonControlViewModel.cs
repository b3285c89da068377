using Telvonex.UI.Mvvm;
using Client.Views.Data;

namespace Client.Common.UI.Controls.CameraViewButtons;

/// <summary>
/// The buttons shown over a camera view (speaker, exclusive listening); one per camera stream module.
/// </summary>
public interface ICameraViewButtonControlViewModel : IViewModelBase
{
    CameraViewFrame CameraViewFrame { get; set; }

    bool IsCameraStreaming { get; set; }

    /// <summary>
    /// Updates the speaker button from the current camera and stream.
    /// </summary>
    void UpdateSpeaker();
}
