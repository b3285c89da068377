using System.ComponentModel;
using System.Windows;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Client.Application.Hotkey;
using Client.Common.UI.Customization;
using Client.Views.Data;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Common.UI.Controls.Streaming.CameraStream;

/// <summary>
/// Raises its requests as events, so the host performs speed changes, snapshots, module switches
/// and stream start or close.
/// </summary>
public interface ICameraStreamModule: INotifyPropertyChanged
{
    event EventHandler<PlaybackRateEventArgs> ChangeSpeedRatioRequested;

    event EventHandler SnapshotRequested;

    /// <summary>
    /// The argument carries the Type of the module to switch to. This matches
    /// ICameraStreamViewModel.ChangeModule(Type).
    /// </summary>
    event EventHandler<EventArgs<Type>> ChangeModuleRequested;

    event EventHandler<StartStreamEventArgs> StartStreamRequested;

    event EventHandler CloseStreamRequested;

    event EventHandler StreamOpened;

    /// <summary>
    /// The state of the camera that this view is displaying.
    /// </summary>
    CameraViewFrame CameraViewFrame { get; set; }

    /// <summary>
    /// Provides access to client customization settings.
    /// </summary>
    ICustomizationClientSettings CustomizationClientSettings { get; }

    /// <summary>
    /// The video source that this current view is displaying.
    /// </summary>
    IStreamController StreamController { get; set; }

    BindableSize VideoSurfaceSize { get; set; }

    bool IsContextMenuOpen { get; set; }

    bool IsVideoShowing { get; set; }

    bool IsInteractionDisabled { get; set; }

    bool HideCameraName { get; set; }

    bool HasAudio { get; set; }

    bool IsSelected { get; set; }

    string ServerName { get; set; }

    bool IsConnectedToMultipleServers { get; set; }

    bool IsEnabled { get; set; }

    bool IsActive { get; set; }

    bool IsNavigatedTo { get; set; }

    QualityLevel QualityLevel { get; set; }

    bool IsInitialized { get; set; }

    /// <summary>
    /// The state of playback for the live feed from the camera.
    /// </summary>
    ViewFramePlayState PlayState { get; set; }
    
    /// <summary>
    /// The unique identification of the live tab that this view is associated with
    /// </summary>
    Guid TabId { get; set; }
    
    /// <summary>
    /// Gets or sets if overlays should be showing on this view.
    /// </summary>
    bool ShowOverlays { get; set; }
    
    /// <summary>
    /// Settable flag the host can use to mark the position as access-denied.
    /// </summary>
    bool IsPositionAccessDenied { get; set; }
    /// <summary>
    /// Method form of selection, kept alongside the settable IsSelected property.
    /// </summary>
    void SetIsSelected(bool isSelected);

    /// <summary>
    /// Values are passed in as pan, tilt, zoom in that order. Use ResetDigitalPtzState to clear
    /// them.
    /// </summary>
    void SetDigitalPtzState(double pan, double tilt, double zoom);

    void ResetDigitalPtzState();

    /// <summary>
    /// OnIsEnabled and OnIsDisabled are paired notifications for the enabled state.
    /// </summary>
    void OnIsEnabled();

    void OnIsDisabled();

    /// <summary>
    /// OnNavigatedTo and OnNavigatedFrom are paired notifications for navigation.
    /// </summary>
    void OnNavigatedTo();

    void OnNavigatedFrom();

    /// <summary>
    /// Stream lifecycle callbacks. A start produces either failed-to-start or opened, and opened is
    /// followed later by closed.
    /// </summary>
    void OnStreamFailedToStart();

    void OnStreamOpened();

    void OnStreamClosed();

    /// <summary>
    /// License status is passed in, so the module decides whether it can be enabled without looking
    /// it up itself.
    /// </summary>
    bool CanBeEnabled(bool isCameraLicensed);

    void OnHotkeyTriggered(HotkeyEventArgs e);

    /// <summary>
    /// Request only. Listeners of ChangeSpeedRatioRequested carry out the change.
    /// </summary>
    void RequestChangeSpeedRatio(PlaybackRateEventArgs args);
}
