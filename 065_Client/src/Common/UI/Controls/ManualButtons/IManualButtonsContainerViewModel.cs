/*
 * Declares the view-model contracts for manual recording controls. A disposable container is keyed
 * by camera id. A per-camera recorder button exposes a recording command together with its
 * recording state, visibility, enablement and tooltip, and ReevaluateVisibility recomputes that
 * visibility on request. RecorderStatus names the recorder's stages, from unknown and offline
 * through setup and recording to teardown.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.ManualButtons;

public interface IManualButtonsContainerViewModel : IViewModelBase, IDisposable
{
    CameraId CameraId { get; set; }
}

public interface IManualRecorderButtonViewModel
{
    Client.Common.Cameras.Data.CameraModel Camera { get; set; }

    ICommand RecordingCommand { get; }

    bool IsRecording { get; }

    bool IsRecordingButtonVisible { get; }

    bool IsRecordingButtonEnabled { get; }
    
    string ManualRecordToolTip { get; }
    
    void ReevaluateVisibility();
}

public enum RecorderStatus
{
    Unknown,
    Offline,
    Setup,
    Recording,
    Teardown
}
