using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey;
using Client.Common.UI.Customization;
using Client.Views.Data;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Common.UI.Controls.Streaming.CameraStream;

/// <summary>
/// Base of the live and playback modules of a camera stream: holds the shared state and raises the
/// requests (start, close, snapshot, speed, module change) that the camera stream view model
/// carries out.
/// </summary>
public abstract class CameraStreamModuleBase : ViewModelBase, ICameraStreamModule
{
    protected CameraStreamModuleBase(ICustomizationClientSettings customizationClientSettings)
    {
        CustomizationClientSettings = customizationClientSettings;
    }

    public event EventHandler<PlaybackRateEventArgs> ChangeSpeedRatioRequested;

    public event EventHandler SnapshotRequested;

    public event EventHandler<EventArgs<Type>> ChangeModuleRequested;

    public event EventHandler<StartStreamEventArgs> StartStreamRequested;

    public event EventHandler CloseStreamRequested;

    public event EventHandler StreamOpened;

    public ICustomizationClientSettings CustomizationClientSettings { get; }

    /// <summary>
    /// The buttons shown over the camera view; the module builds it from its provider.
    /// </summary>
    public Client.Common.UI.Controls.CameraViewButtons.ICameraViewButtonControlViewModel CameraViewButtonControlViewModel { get; protected set; }

    public bool CanStartStream => IsEnabled && IsInitialized && IsNavigatedTo && PlayState == ViewFramePlayState.Playing;

    public virtual CameraViewFrame CameraViewFrame
    {
        get => Get<CameraViewFrame>();
        set => Set(value);
    }

    public virtual IStreamController StreamController
    {
        get => Get<IStreamController>();
        set => Set(value);
    }

    public virtual BindableSize VideoSurfaceSize
    {
        get => Get<BindableSize>();
        set => Set(value);
    }

    public bool IsContextMenuOpen
    {
        get => Get<bool>();
        set => Set(value);
    }

    public virtual bool IsVideoShowing
    {
        get => Get<bool>();
        set => Set(value);
    }

    public virtual bool IsInteractionDisabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public virtual bool HideCameraName
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool HasAudio
    {
        get => Get<bool>();
        set => Set(value);
    }

    public virtual bool IsSelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string ServerName
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool IsConnectedToMultipleServers
    {
        get => Get<bool>();
        set => Set(value);
    }

    public virtual bool IsEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public virtual bool IsActive
    {
        get => Get<bool>();
        set => Set(value);
    }

    public virtual bool IsNavigatedTo
    {
        get => Get<bool>();
        set => Set(value);
    }

    public virtual QualityLevel QualityLevel
    {
        get => Get<QualityLevel>();
        set => Set(value);
    }

    public virtual bool IsInitialized
    {
        get => Get<bool>();
        set => Set(value);
    }

    public virtual ViewFramePlayState PlayState
    {
        get => Get<ViewFramePlayState>();
        set => Set(value);
    }

    public virtual Guid TabId
    {
        get => Get<Guid>();
        set => Set(value);
    }

    public virtual bool ShowOverlays
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsPositionAccessDenied
    {
        get => Get<bool>();
        set => Set(value);
    }

    public virtual void SetIsSelected(bool isSelected)
    {
    }

    public virtual void SetDigitalPtzState(double pan, double tilt, double zoom)
    {
    }

    public virtual void ResetDigitalPtzState()
    {
    }

    public virtual void OnIsEnabled()
    {
        Log.Info("Controlevent - {0} is enabled", GetType().Name);
    }

    public virtual void OnIsDisabled()
    {
        Log.Info("Controlevent - {0} is disabled", GetType().Name);
    }

    public virtual void OnNavigatedTo()
    {
        // IsNavigatedTo is part of CanStartStream.
        IsNavigatedTo = true;
    }

    public virtual void OnNavigatedFrom()
    {
        IsNavigatedTo = false;
    }

    public virtual void OnStreamFailedToStart()
    {
    }

    public virtual void OnStreamOpened()
    {
        StreamOpened?.Invoke(this, EventArgs.Empty);
    }

    public virtual void OnStreamClosed()
    {
    }

    public virtual bool CanBeEnabled(bool isCameraLicensed)
    {
        return isCameraLicensed;
    }

    public virtual void OnHotkeyTriggered(HotkeyEventArgs e)
    {
    }

    public virtual void RequestChangeSpeedRatio(PlaybackRateEventArgs args)
    {
        if (!IsEnabled || !IsInitialized || !IsNavigatedTo)
            return;

        Log.Debug("Changing speed rate to {0} for camera {1}", args.PlaybackRate, CameraViewFrame.Name);

        ChangeSpeedRatioRequested?.Invoke(this, args);
    }

    protected QualityLevel GetQuality()
    {
        // Unknown is never handed on: it stands for High.
        return QualityLevel != QualityLevel.Unknown ? QualityLevel : QualityLevel.High;
    }

    protected virtual void RequestSnapshot()
    {
        if (!IsEnabled || !IsInitialized)
            return;

        SnapshotRequested?.Invoke(this, EventArgs.Empty);
    }

    protected virtual void RequestCloseStream()
    {
        if (!IsEnabled || !IsInitialized)
            return;

        Log.Debug("Closing stream for camera {0}", CameraViewFrame.Name);

        CloseStreamRequested?.Invoke(this, EventArgs.Empty);
    }

    protected virtual void RequestStartStream(StartStreamEventArgs args)
    {
        if (!CanStartStream)
            return;

        if (args?.RecordingModel != null)
        {
            Log.Debug("Starting stream for camera {0} for recording {1}-{2} at position {3}", CameraViewFrame.Name, args.RecordingModel.Start, args.RecordingModel.End, args.Position);
        }
        else
        {
            Log.Debug("Starting live stream for camera {0}", CameraViewFrame.Name);
        }

        StartStreamRequested?.Invoke(this, args);
    }

    protected void RequestChangeToModule<T>()
    {
        ChangeModuleRequested?.Invoke(this, new EventArgs<Type>(typeof(T)));
    }
}
