/*
 * Wraps a CameraModel as a view frame and mirrors the camera's capabilities and the user's
 * privileges into bindable flags for dewarp, mechanical PTZ, manual recording and removable
 * overlays. It also keeps live and playback volume and mute for each camera in two user-settings
 * services, keyed by camera id. Assigning Camera recomputes these flags. Register subscribes to
 * the camera's PropertyChanged, so later camera changes recompute dewarp and PTZ state and
 * re-announce Name and IconTemplateKey; UnRegister removes that handler. UpdateObject swaps in the
 * camera instance held by the camera cache and moves the subscription to it. OverrideMute and
 * RestoreOverrideMute force both mute flags for a while and then put back the values saved before
 * the first override.
 */
using System.Linq;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Settings.Xml;
using Client.Themes.Svg;
using Client.Views.Settings;
using Client.Views.Tab.Playback.Settings;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;
using Telvonex.Core.Logging;
using System.ComponentModel;

namespace Client.Views.Data
{
    public class CameraViewFrame : ViewFrame
    {

        /// <summary>
        /// Live-view volume and mute store indexed by camera id: the Volume and IsMuted setters
        /// write to it, and UpdateCameraVolumeSetting reads from it.
        /// </summary>
        private readonly ILiveViewUserSettings liveViewUserSettings;
        private readonly IRecordingUserSettings recordingUserSettings;
        /// <summary>
        /// Mute states saved by the first OverrideMute call; null means no override is active, and
        /// RestoreOverrideMute clears them again.
        /// </summary>
        private bool? wasAudioMuted;
        private bool? wasRecordingAudioMuted;

        /// <summary>
        /// Every constructor resolves both settings services because the volume and mute setters
        /// use them without a null check.
        /// </summary>
        public CameraViewFrame()
        {
            ResetZoom();
            liveViewUserSettings = ServiceResolver.Resolve<ILiveViewUserSettings>();
            recordingUserSettings = ServiceResolver.Resolve<IRecordingUserSettings>();
        }

        public CameraViewFrame(ServerId serverId) : base(null, null, serverId)
        {
            ResetZoom();
            liveViewUserSettings = ServiceResolver.Resolve<ILiveViewUserSettings>();
            recordingUserSettings = ServiceResolver.Resolve<IRecordingUserSettings>();
        }

        public CameraViewFrame(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
            ResetZoom();
            liveViewUserSettings = ServiceResolver.Resolve<ILiveViewUserSettings>();
            recordingUserSettings = ServiceResolver.Resolve<IRecordingUserSettings>();
        }

        /// <summary>
        /// This is the only constructor that assigns a camera, so the Camera setter derives the PTZ
        /// and privilege flags here.
        /// </summary>
        protected CameraViewFrame(int? id, int? version, ServerId serverId, CameraModel camera) : base(id, version, serverId)
        {
            ResetZoom();
            liveViewUserSettings = ServiceResolver.Resolve<ILiveViewUserSettings>();
            recordingUserSettings = ServiceResolver.Resolve<IRecordingUserSettings>();
            Camera = camera;
        }

        public int? CameraId => Camera?.Id;
        /// <summary>
        /// Without a camera this gives ServerId.Empty, not null.
        /// </summary>
        public ServerId CameraServerId => Camera?.ServerId ?? ServerId.Empty;


        public override string IconTemplateKey
        {
            get
            {
                // Product type is checked first, so user-virtual and in-vehicle devices get fixed
                // icons whatever the device's own key. Other devices use their key, with the
                // generic camera icon when there is no camera, device or key.
                switch (Camera?.Device?.ProductType)
                {
                    case WindowsClientApi.DeviceHandling.Devices.ProductType.UserVirtual:
                        return IconKeys.UserVirtualCameraIconTemplate;
                    case WindowsClientApi.DeviceHandling.Devices.ProductType.InVehicle:
                        return IconKeys.InVehicleIconTemplate;
                    default:
                        return Camera?.Device?.IconTemplateKey ?? IconKeys.CameraIconTemplate;
                }
            }
        }

        public override string Name
        {
            get
            {
                // The camera name wins unless it is null, empty or whitespace. The setter writes
                // only the base name, so a stored name is shown only while the camera has none.
                if (string.IsNullOrWhiteSpace(Camera?.Name))
                {
                    return base.Name;
                }

                return Camera?.Name;
            }
            set => base.Name = value;
        }

        public override string TelemetryName => "Camera";

        public CameraModel Camera
        {
            get => Get<CameraModel>();
            set
            {
                // Setting null stores null and leaves the derived flags as the previous camera set
                // them.
                Set(value);
                if (value == null)
                {
                    return;
                }

                // The flags are recomputed from the new camera. UpdatePtzMode then turns
                // mechanical PTZ off when the camera lacks PTZ or the PTZ privilege, or when the
                // frame is zoomed in. Set has already stored the new camera, so the write-back in
                // the IsMechanicalPtzUsed setter goes to the new camera.
                IsDewarpPtzUsed = IsDewarpSupported;
                IsMechanicalPtzUsed = value.IsLiveViewMechanicalPtzUsed;
                HasManualRecordingAccess = value.UserPrivileges.HasManualRecordingAccess;
                HasRemovableOverlays = value.Capabilities.RemovableOverlayEnabledDtos.Any();
                UpdatePtzMode();
            }
        }

        public bool IsVideoRedacting
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsZoomedIn
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasAudio
        {
            get => Get<bool>();
            set => Set(value);
        }

        public double Volume
        {
            get => Get<double>();
            set
            {
                Set(value);
                // A volume of zero means muted, and any other volume unmutes. For example, a
                // slider moved to 0 sets IsMuted true, and moved to 0.3 sets it false.
                IsMuted = value == 0;
                if (Camera?.Id is int cameraId)
                {
                    liveViewUserSettings.Volume[cameraId] = value;
                }
            }
        }

        public bool IsMuted
        {
            get => Get<bool>();
            set
            {
                // Unmuting at zero volume raises the volume to 0.1 so audio is heard. Trace: muted
                // at volume 0, IsMuted=false stores 0.1, and the nested IsMuted=false then finds
                // volume 0.1 and does not raise it again. The recursion ends because the Volume
                // setter stores the volume before it sets IsMuted.
                if (IsMuted && !value)
                {
                    if (Volume == 0)
                    {
                        Volume = 0.1;
                    }
                }
                Set(value);
                if (Camera?.Id is int cameraId)
                {
                    liveViewUserSettings.IsMuted[cameraId] = value;
                }
            }
        }

        public double RecordingsVolume
        {
            get => Get<double>();
            set
            {
                Set(value);
                // The same volume/mute coupling as for live view, kept in the recording settings
                // store.
                RecordingIsMuted = value == 0;
                if (Camera?.Id is int cameraId)
                {
                    recordingUserSettings.Volume[cameraId] = value;
                }
            }
        }

        public bool RecordingIsMuted
        {
            get => Get<bool>();
            set
            {
                // The same unmute-at-zero bump to 0.1 as IsMuted, applied to playback volume.
                if (RecordingIsMuted && !value)
                {
                    if (RecordingsVolume == 0)
                    {
                        RecordingsVolume = 0.1;
                    }
                }
                Set(value);
                if (Camera?.Id is int cameraId)
                {
                    recordingUserSettings.IsMuted[cameraId] = value;
                }
            }
        }

        /// <summary>
        /// Needs both the PTZ capability and the PTZ privilege; false when there is no camera.
        /// </summary>
        public bool IsMechanicalPtzSupported => (Camera?.Capabilities.HasPtz ?? false) && (Camera?.UserPrivileges.HasPtzAccess ?? false);

        public override bool IsContainingCameras => true;

        #region Dewarp
        public bool IsDewarpPtzUsed
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Dewarp applies only while a dewarp transform is active and redaction is off.
        /// </summary>
        public bool IsDewarpSupported => CurrentTransform is VideoDewarpTransform && !IsVideoRedacting;
        #endregion

        #region MechanicalPtz
        public bool IsMechanicalPtzUsed
        {
            get => Get<bool>();
            set
            {
                // The old value is captured so zoom resets only on a false-to-true change.
                var oldValue = IsMechanicalPtzUsed;
                Set(value);

                //Reset zoom when enter mechanical ptz mode
                if (value && !oldValue)
                {
                    ResetZoom();
                }
                // Camera must be set, because the value is written back to the camera model.
                // CameraOnPropertyChanged skips UpdatePtzMode for this property's name, so this
                // write does not re-enter the PTZ recalculation from the event.
                Camera.IsLiveViewMechanicalPtzUsed = value;
            }
        }
        #endregion

        public bool HasManualRecordingAccess
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasAutotracking
        {
            get => Get<bool>();
            set => Set(value);
        }

        public VideoTransform CurrentTransform
        {
            get => Get<VideoTransform>();
            set
            {
                Set(value);
                // A transform change re-evaluates whether dewarp PTZ is in use.
                IsDewarpPtzUsed = IsDewarpSupported;
            }
        }

        public bool HasRemovableOverlays
        {
            get => Get<bool>();
            set => Set(value);
        }

        public override void Register()
        {
            base.Register();
            if (Camera == null)
            {
                return;
            }

            // The handler is removed before it is added, so repeated Register calls leave one
            // subscription. Name is raised because the camera name may have changed while the
            // frame was unregistered.
            Camera.PropertyChanged -= CameraOnPropertyChanged;
            Camera.PropertyChanged += CameraOnPropertyChanged;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
        }

        public override void UnRegister()
        {
            base.UnRegister();

            if (Camera == null)
            {
                return;
            }

            Camera.PropertyChanged -= CameraOnPropertyChanged;
        }

        public override string ToString()
        {
            return Camera?.ToString() ?? string.Empty;
        }

        public void ResetZoom()
        {
            IsZoomedIn = false;
        }

        public void UpdatePtzMode()
        {
            // Runs only for a real camera: with a null Camera, null == false is false, so the
            // block is skipped. The expression can only switch PTZ off, never on. For example,
            // used, supported and permitted but zoomed in gives false.
            if (Camera?.IsPlaceholder == false)
            {
                IsMechanicalPtzUsed = IsMechanicalPtzUsed && Camera.Capabilities.HasPtz && Camera.UserPrivileges.HasPtzAccess && !IsZoomedIn;
            }
        }

        public void UpdateCameraVolumeSetting()
        {
            if (this.Camera != null)
            {
                if (Camera.Id != null)
                {
                    int cameraId = Camera.Id.Value;
                    // Set is called with the property name directly, so the setters' side effects
                    // are skipped: no mute coupling and no write back to settings. A missing entry
                    // defaults to volume 0.5 and unmuted.
                    Set(liveViewUserSettings.Volume.ContainsKey(cameraId) ? liveViewUserSettings.Volume[cameraId] : 0.5, nameof(Volume));
                    Set(liveViewUserSettings.IsMuted.ContainsKey(cameraId) && liveViewUserSettings.IsMuted[cameraId], nameof(IsMuted));

                    Set(recordingUserSettings.Volume.ContainsKey(cameraId) ? recordingUserSettings.Volume[cameraId] : 0.5, nameof(RecordingsVolume));
                    Set(recordingUserSettings.IsMuted.ContainsKey(cameraId) && recordingUserSettings.IsMuted[cameraId], nameof(RecordingIsMuted));
                }
            }
        }

        public override ViewFrame CreateInstanceForClone()
        {
            // The clone gets the same id, version and server but no camera; DeepCopy supplies the
            // camera.
            return new CameraViewFrame(Id, Version, ServerId);
        }

        /// <summary>
        /// Gives the clone this same CameraModel instance through its Camera setter, so both frames
        /// share one model. Throws if the clone is not a CameraViewFrame.
        /// </summary>
        public override void DeepCopy(ViewFrame clone)
        {
            ((CameraViewFrame)(object)clone).Camera = Camera;
        }

        public override bool IsSameViewFrame(ViewFrame viewFrame)
        {
            // The same instance always matches. Otherwise two frames match only when both have
            // cameras with equal id, version and server, so frames without cameras never match
            // each other.
            if (this == viewFrame)
            {
                return true;
            }

            if (viewFrame is not CameraViewFrame cameraViewFrame)
            {
                return false;
            }

            if (Camera is null || cameraViewFrame.Camera is null)
            {
                return false;
            }

            if (Camera.Id != cameraViewFrame.Camera.Id)
            {
                return false;
            }

            if (Camera.Version != cameraViewFrame.Camera.Version)
            {
                return false;
            }

            if (Camera.ServerId != cameraViewFrame.Camera.ServerId)
            {
                return false;
            }

            return true;
        }

        public void OverrideMute(bool isAudioMuted)
        {
            // Only the first override saves state, so nested overrides keep the original values.
            // Example: unmuted, OverrideMute(true) saves false, and a later OverrideMute(false)
            // keeps the saved false.
            if (wasAudioMuted is null)
            {
                wasAudioMuted = IsMuted;
                wasRecordingAudioMuted = RecordingIsMuted;
            }

            // IsMuted is assigned first and RecordingIsMuted then takes the same value; both
            // setters persist the forced value to user settings.
            RecordingIsMuted = IsMuted = isAudioMuted;
        }

        public void RestoreOverrideMute()
        {
            // Each saved value is restored and cleared on its own.
            if (wasAudioMuted is not null)
            {
                IsMuted = wasAudioMuted.Value;
                wasAudioMuted = null;
            }

            if (wasRecordingAudioMuted is not null)
            {
                RecordingIsMuted = wasRecordingAudioMuted.Value;
                wasRecordingAudioMuted = null;
            }
        }

        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            // The incoming model must be a CameraViewFrame, or the cast throws.
            var cameraViewFrameModel = (CameraViewFrame)model;
            var changed = base.UpdateObject(cameraViewFrameModel, parameter);

            if (cameraViewFrameModel.Camera != null)
            {
                // The cache lookup by id and server returns an existing model or a placeholder, so
                // frames share the cache's instance.
                var cameraId = new CameraId(cameraViewFrameModel.Camera.Id, cameraViewFrameModel.Camera.ServerId);
                var cameraModel = ServiceResolver.Resolve<ICameraCacheService>().FindOrCreatePlaceholder(cameraId);
                // Reports a change when this frame had no camera or no camera version and the
                // cache instance has version 1.
                if (Camera?.Version == null && cameraModel?.Version == 1)
                {
                    changed = true;
                }

                if(Camera != null)
                {
                    // The handler is detached from the old camera before the swap so it no longer
                    // drives this frame.
                    Camera.PropertyChanged -= CameraOnPropertyChanged;
                }

                // The current camera is kept when the cache returns null.
                Camera = cameraModel ?? Camera;
                // The handler is attached only while registered, matching the Register/UnRegister
                // pairing.
                if(Camera != null && IsRegistered)
                {
                    Camera.PropertyChanged += CameraOnPropertyChanged;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
                }
            }
            else
            {
                Log.Info("Updating CameraViewFrame, camera == null");
            }

            return changed;
        }

        /// <summary>
        /// Any camera property change re-evaluates dewarp and, except for the PTZ flag this frame
        /// writes itself, the PTZ mode. It then re-announces the icon and name, both of which
        /// derive from the camera.
        /// </summary>
        private void CameraOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsDewarpPtzUsed = IsDewarpSupported;
            if(e.PropertyName != nameof(CameraModel.IsLiveViewMechanicalPtzUsed))
            {
                UpdatePtzMode();
            }
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IconTemplateKey)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
        }
    }
}
