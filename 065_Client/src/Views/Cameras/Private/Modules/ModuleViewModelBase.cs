/*
 * Base view model for camera view modules: it keeps the module's observable state (enabled,
 * initialized, navigated-to, play state, quality, selection) through Get/Set and turns module
 * actions into events for whatever owns the module. Each Request method checks some of those state
 * flags first and silently drops the request when they do not hold, so the order in which the
 * owner sets IsEnabled, IsInitialized, IsNavigatedTo and PlayState decides which requests get
 * through. Lens values and a dewarp lookup are read live from the camera view frame and stream
 * controller. StartStreamEventArgs carries the parameters of a start request.
 */
using System;
using ViewFramePlayState = Client.Common.UI.Controls.Streaming.CameraStream.ViewFramePlayState;
using System.Collections.Generic;
using System.Windows;
using ValleRa;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Customization;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using WindowsClientApi.Streaming.MediaStreaming;
using Telvonex.Core.Logging.Private;
using RelayCommand = Telvonex.UI.Mvvm.RelayCommand;
using System.Windows.Media.Media3D;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Client.Application;
using Client.Application.Hotkey;
using Telvonex.UI.Mvvm;
using Telvonex.Core.Threading;
using Telvonex.Firmware;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;

using CancellationTokenSource = System.Threading.CancellationTokenSource;
using System.Threading;
using System.Runtime.InteropServices;
using MenuItemViewModel = Client.Common.UI.MenuItemViewModel;

namespace Client.Views.Cameras.Private.Modules
{
    internal abstract class ModuleViewModelBase : ViewModelBase, IModuleViewModel
    {
        protected ModuleViewModelBase(ICustomizationClientSettings customizationClientSettings)
        {
            CustomizationClientSettings = customizationClientSettings;
        }

        /// <summary>
        /// These are field-like events, so only this class can raise them; derived modules reach
        /// them solely through the protected Request methods below, which apply the state checks.
        /// </summary>
        public event EventHandler SnapshotRequested;
        public event EventHandler<EventArgs<Type>> ChangeModuleRequested;
        public event EventHandler<PlaybackRateEventArgs> ChangeSpeedRatioRequested;
        public event EventHandler<StartStreamEventArgs> StartStreamRequested;
        public event EventHandler CloseStreamRequested;
        public event EventHandler<EventArgs<IReadOnlyList<MenuItemViewModel>>> MenuItemsUpdated;

        public event EventHandler<EventArgs<bool>> SelectionRequested;

        public ICustomizationClientSettings CustomizationClientSettings { get; }

        /// <summary>
        /// All four conditions must hold: for example a module that is enabled, initialized and
        /// navigated to but whose PlayState is not Playing cannot start a stream, and both
        /// RequestStartStream overloads then return without raising anything.
        /// </summary>
        public bool CanStartStream => IsEnabled && IsInitialized && IsNavigatedTo && PlayState == ViewFramePlayState.Playing;

        public string ServerName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public virtual CameraViewFrame CameraViewFrame
        {
            get => Get<CameraViewFrame>();
            set => Set(value);
        }

        public virtual IStreamController StreamController
        {
            get { return Get<IStreamController>(); }
            set { Set(value); }
        }

        public virtual bool IsVideoShowing
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public virtual bool IsInteractionDisabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public virtual bool HideCameraName
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool HasAudio
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public virtual Guid TabId
        {
            get => Get<Guid>();
            set => Set(value);
        }

        public virtual bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual bool IsEnabled
        {
            get { return Get<bool>(); }
            set { Set(value);}
        }

        public virtual bool IsActive
        {
            get { return Get<bool>(); }
            set { Set(value);}
        }

        public virtual bool IsNavigatedTo
        {
            get { return Get<bool>(); }
            set { Set(value);}
        }

        public virtual QualityLevel ForcedQualityLevel
        {
            get { return Get<QualityLevel>(); }
            set { Set(value);}
        }


        public virtual QualityLevel QualityLevel
        {
            get { return Get<QualityLevel>(); }
            set { Set(value);}
        }

        public virtual bool IsInitialized
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Supplied from outside; it stays null until a caller assigns it.
        /// </summary>
        public Func<bool> IsInContainer { get; set; }

        public bool IsContextMenuOpen
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public virtual ViewFramePlayState PlayState
        {
            get => Get<ViewFramePlayState>();
            set => Set(value);
        }

        /// <summary>
        /// Recomputed from CameraViewFrame.Camera.Capabilities on every access; when the camera has
        /// no lens parameters it yields the zero vector.
        /// </summary>
        public Vector OpticalCenter => CameraViewFrame.Camera.Capabilities.LensParameters != null ? new Vector(CameraViewFrame.Camera.Capabilities.LensParameters.OpticalCenterX, CameraViewFrame.Camera.Capabilities.LensParameters.OpticalCenterY) : new Vector();

        /// <summary>
        /// Like OpticalCenter, this falls back to an all-zero vector when no lens parameters exist.
        /// </summary>
        public Vector3D RadialDistortionParameters => CameraViewFrame.Camera.Capabilities.LensParameters != null ? new Vector3D(CameraViewFrame.Camera.Capabilities.LensParameters.RadialDistortionX, CameraViewFrame.Camera.Capabilities.LensParameters.RadialDistortionY, CameraViewFrame.Camera.Capabilities.LensParameters.RadialDistortionZ) : new Vector3D();

        /// <summary>
        /// The cast binds to OpticalCenter.Y before the doubling, so Y = 539.6 gives 539 * 2 =
        /// 1078; without lens parameters the result is 0.
        /// </summary>
        public int NativeImageHeight => (int)OpticalCenter.Y * 2;

        /// <summary>
        /// Hands out the lookup itself rather than its result, so each call reads the stream
        /// controller's current dewarp controller.
        /// </summary>
        public Func<Telvonex.MediaEngine.Dewarp.IDewarpController> GetDewarpingTransformFunc => GetDewarpingTransform;

        public virtual void OnHotkeyTriggered(HotkeyEventArgs e)
        {
        }

        public virtual void SetIsSelected(bool isSelected)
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
        
        public virtual void OnStreamFailedToStart()
        {
        }

        public virtual void OnNavigatedTo()
        {
            // CanStartStream depends on this flag, so an override that skips the base call leaves
            // stream starts blocked.
            IsNavigatedTo = true;
        }

        public virtual void OnNavigatedFrom()
        {
            IsNavigatedTo = false;
        }

        public virtual void OnStreamOpened()
        {
        }

        /// <summary>
        /// A disabled module cannot ask to be selected or deselected; the request is dropped
        /// without notice.
        /// </summary>
        protected void RequestSelection(bool isSelected)
        {
            if (!IsEnabled)
                return;

            SelectionRequested?.Invoke(this, new EventArgs<bool>(isSelected));
        }

        protected QualityLevel GetQuality()
        {
            // A forced level wins whenever it is set. With Forced = Unknown and QualityLevel =
            // Medium the result is Medium; with both Unknown it falls through to High, so callers
            // never get Unknown back.
            var quality = ForcedQualityLevel != QualityLevel.Unknown ? ForcedQualityLevel : QualityLevel;

            return quality != QualityLevel.Unknown ? quality : QualityLevel.High;
        }

        protected virtual void RequestSnapshot()
        {
            // Snapshots need only enabled and initialized, not navigated-to or Playing.
            if (!IsEnabled || !IsInitialized)
                return;

            SnapshotRequested?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void RequestChangeSpeedRatio(PlaybackRateEventArgs args)
        {
            // Unlike snapshot and close, a speed change also requires the module to be navigated
            // to.
            if (!IsEnabled || !IsInitialized || !IsNavigatedTo)
                return;

            Log.Debug("Changing speed rate to {0} for camera {1}", args.PlaybackRate, CameraViewFrame.Name);

            ChangeSpeedRatioRequested?.Invoke(this, args);
        }

        protected virtual void RequestCloseStream()
        {
            if (!IsEnabled || !IsInitialized)
                return;

            // The log reads CameraViewFrame.Name, so CameraViewFrame is expected to be set once
            // the module is initialized.
            Log.Debug("Closing stream for camera {0}", CameraViewFrame.Name);

            CloseStreamRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The quality passed here goes into the event as given; an Unknown default is not resolved
        /// through GetQuality. The built args have no RecordingModel, so this always describes a
        /// live stream.
        /// </summary>
        protected void RequestStartStream(bool isSmooth = false, QualityLevel quality = QualityLevel.Unknown)
        {
            if (!CanStartStream)
                return;

            Log.Debug("Starting live stream for camera {0}", CameraViewFrame.Name);
            StartStreamRequested?.Invoke(this, new StartStreamEventArgs { IsSmooth = isSmooth, QualityLevel = quality });
        }

        protected virtual void RequestStartStream(StartStreamEventArgs args)
        {
            if (!CanStartStream)
                return;

            // args may be null here; the null-conditional check sends that case to the live-stream
            // log, and the null args are still passed to subscribers.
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

        protected void RequestChangeToModule<T>() where T : IModuleViewModel
        {
            // Carries only the target module type; no state flag is checked, so even a disabled
            // module can ask to be replaced.
            ChangeModuleRequested?.Invoke(this, new EventArgs<Type>(typeof(T)));
        }

        protected void RequestUpdateMenuItem(IReadOnlyList<MenuItemViewModel> items)
        {
            // Menu updates from a disabled module are ignored, so the owner keeps the last list it
            // received while the module was enabled.
            if (!IsEnabled)
                return;

            MenuItemsUpdated?.Invoke(this, new EventArgs<IReadOnlyList<MenuItemViewModel>>(items));
        }

        private Telvonex.MediaEngine.Dewarp.IDewarpController GetDewarpingTransform()
        {
            // The media engine dewarps through the stream's dewarp controller. Returns null when
            // there is no stream controller or the stream is not dewarped.
            return StreamController?.DewarpController;
        }
    }

    /// <summary>
    /// The parameterless constructor serves live starts, with only Position, IsSmooth and
    /// QualityLevel settable afterwards. The other constructor describes a recording start, and its
    /// values cannot be changed later. PlaybackRate defaults to 1 only through that constructor;
    /// the parameterless one leaves it at 0.
    /// </summary>
    public class StartStreamEventArgs : EventArgs
    {
        public StartStreamEventArgs()
        {
        }

        /// <summary>
        /// position is nullable and is stored as given; the live-versus-recording choice in
        /// RequestStartStream looks only at recordingModel.
        /// </summary>
        public StartStreamEventArgs(RecordingModel recordingModel, DateTime? position, bool isPaused = false, bool updateSnapshot = false, double playbackRate = 1, PtzState retainedPtzState = null)
        {
            RecordingModel = recordingModel;
            Position = position;
            IsPaused = isPaused;
            UpdateSnapshot = updateSnapshot;
            PlaybackRate = playbackRate;
            RetainedPtzState = retainedPtzState;
        }

        public RecordingModel RecordingModel { get; }

        public DateTime? Position { get; set; }

        public bool IsPaused { get; }

        public bool IsSmooth { get; set; }

        public bool UpdateSnapshot { get; }

        public QualityLevel QualityLevel { get; set; }

        public double PlaybackRate { get; }

        /// <summary>
        /// Passed through unchanged from the constructor; null unless a caller supplies a PTZ state
        /// to keep across the restart.
        /// </summary>
        public PtzState RetainedPtzState { get; }
    }
}
