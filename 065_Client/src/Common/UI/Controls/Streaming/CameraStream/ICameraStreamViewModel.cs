/*
 * View-model contract for one camera tile. It shows a CameraViewFrame through a swappable active
 * module, alongside information-overlay, snapshot and smooth-video view models. It tracks
 * selection, expansion, navigation, playback, buffering and dimming state, and raises
 * HotkeyTriggered for hotkeys. Modules are registered and then switched by generic type, by
 * runtime type or by instance. Navigation hooks, position refresh, snapshot checks and the volume
 * and mute setters drive the underlying video.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey;
using Client.Common.Cameras.Data;
using Client.Common.RenderWindow;
using Client.Configuration.Cameras.ViewSettings;
using Client.Views.Data;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Common.UI.Controls.Streaming.CameraStream;

public interface ICameraStreamViewModel : IViewModelBase
{
    event EventHandler<HotkeyEventArgs> HotkeyTriggered;

    CameraViewFrame CameraViewFrame { get; }

    Visibility Visibility { get; set; }
    
    bool IsContextMenuOpen { get; set; }

    bool IsVideoShowing { get; }

    bool IsInteractionDisabled { get; set; }

    bool IsPlaybackMode { get; set; }

    bool IsBuffering { get; }

    bool IsExpanded { get; set; }

    bool IsActive { get; set; }

    bool HideCameraNames { get; set; }

    bool IsSelected { get; set; }

    bool IsNavigatedTo { get; }

    ViewFramePlayState PlayState { get; set; }
    
    DigitalPreset DigitalPtzPreset { get; set; }

    QualityLevel QualityLevel { get; set; }

    FillMode FillMode { get; set; }

    ICameraStreamModule ActiveModule { get; }

    IInformationOverlayModel InformationOverlayModel { get; }

    ISnapshotViewModel SnapshotViewModel { get; }

    ISmoothVideoViewModel SmoothVideoViewModel { get; }

    string ServerName { get; }

    string StatusText { get; }

    bool IsDimming { get; }
    
    /// <summary>
    /// Controls if overlays should be showing on this view.
    /// </summary>
    bool ShowOverlays { get; set; }

    /// <summary>
    /// Size of the <see cref="IVideoView.StreamController"/> content.
    /// </summary>
    BindableSize VideoSurfaceSize { get; }
    
    /// <summary>
    /// Command that starts a live stream, paired with the visibility of its button and a flag that
    /// is set while the start is in progress.
    /// </summary>
    ICommand StartLiveStreamCommand { get; }
    Visibility StartLiveStreamVisibility { get; }
    bool IsStartingLiveStream { get; }

    void RegisterModule(ICameraStreamModule module);

    /// <summary>
    /// The three ChangeModule overloads pick the active module by generic type argument, by a Type
    /// value or by a ready module instance.
    /// </summary>
    void ChangeModule<T>();

    void ChangeModule(Type type);

    void ChangeModule(ICameraStreamModule newModule);

    void OnNavigatedTo(bool initial = false);

    void OnNavigatedFrom(bool initial = false);

    /// <summary>
    /// The nullable priority is optional, so callers may omit it and leave the dispatcher priority
    /// unspecified.
    /// </summary>
    void RefreshPositionAndSize(DispatcherPriority? dispatcherPriority = null);

    void SetIsSelected(bool isSelected);

    void EnsureSnapshot();
    
    void SetVolume(double volume);
    
    void SetIsMuted(bool isMuted);
}
