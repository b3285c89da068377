namespace Client.LiveView.Views.Data
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Client.Common;
    using Client.Common.Cache;
    using Client.Common.Cameras;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;
    using Client.Configuration.Application.Settings.Acs;
    using WindowsClientApi.Video.Cameras;
    using Telvonex.MediaEngine.Dewarp.Data;

    /// <summary>
    /// The camera view frame DO.
    /// </summary>
    public class CameraViewFrameDO : ViewFrameDO
    {
        /// <summary>
        /// The has manual recording access property.
        /// </summary>
        public static readonly DependencyProperty HasManualRecordingAccessProperty = DependencyProperty.Register("HasManualRecordingAccess", typeof(bool), typeof(CameraViewFrameDO));

        /// <summary>
        /// The camera info property.
        /// </summary>
        public static readonly DependencyProperty CameraInfoProperty = DependencyProperty.Register(
            "CameraInfo",
            typeof(CameraDO),
            typeof(CameraViewFrameDO),
            new PropertyMetadata(OnCameraInfoPropertyChanged));

        /// <summary>
        /// The is zoomed in property.
        /// </summary>
        public static readonly DependencyProperty IsZoomedInProperty = DependencyProperty.Register(
            "IsZoomedIn",
            typeof(bool),
            typeof(CameraViewFrameDO),
            new PropertyMetadata(OnIsZoomedInChanged));

        /// <summary>
        /// The actual width property.
        /// </summary>
        public static readonly DependencyProperty ActualWidthProperty = DependencyProperty.Register(
            "ActualWidth",
            typeof(double),
            typeof(CameraViewFrameDO));

        /// <summary>
        /// The actual height property.
        /// </summary>
        public static readonly DependencyProperty ActualHeightProperty = DependencyProperty.Register(
            "ActualHeight",
            typeof(double),
            typeof(CameraViewFrameDO));

        /// <summary>
        /// The has audio property.
        /// </summary>
        public static readonly DependencyProperty HasAudioProperty = DependencyProperty.Register(
            "HasAudio",
            typeof(bool),
            typeof(CameraViewFrameDO));

        /// <summary>
        /// The volume property.
        /// </summary>
        public static readonly DependencyProperty VolumeProperty = DependencyProperty.Register(
            "Volume",
            typeof(double),
            typeof(CameraViewFrameDO),
            new PropertyMetadata(OnVolumeChanged));

        /// <summary>
        /// The is muted property.
        /// </summary>
        public static readonly DependencyProperty IsMutedProperty = DependencyProperty.Register(
            "IsMuted",
            typeof(bool),
            typeof(CameraViewFrameDO),
            new PropertyMetadata(IsMutedChanged));

        /// <summary>
        /// The image enhancement enabled property.
        /// </summary>
        public static readonly DependencyProperty ImageEnhancementEnabledProperty = DependencyProperty.Register(
            "IsImageEnhancementEnabled",
            typeof(bool),
            typeof(CameraViewFrameDO));

        /// <summary>
        /// The image enhancement level property.
        /// </summary>
        public static readonly DependencyProperty ImageEnhancementLevelProperty = DependencyProperty.Register(
            "ImageEnhancementLevel",
            typeof(double),
            typeof(CameraViewFrameDO),
            new PropertyMetadata(DefaultImageEnhancementLevel, ImageEnhancementLevelChanged));

        /// <summary>
        /// The is mechanical ptz used property.
        /// </summary>
        public static readonly DependencyProperty IsMechanicalPtzUsedProperty = DependencyProperty.Register(
            "IsMechanicalPtzUsed",
            typeof(bool),
            typeof(CameraViewFrameDO),
            new PropertyMetadata(PropertyChangedCallback_IsMechanicalPtzUsed));

        /// <summary>
        /// The default image enhancement level.
        /// </summary>
        private const double DefaultImageEnhancementLevel = 0.0;

        /// <summary>
        /// The cache service.
        /// </summary>
        private readonly ICacheService cacheService;

        /// <summary>
        /// The null camera view frame.
        /// </summary>
        private static CameraViewFrameDO nullCameraViewFrame;

        /// <summary>
        /// The stored is image enhancement enabled.
        /// </summary>
        private bool storedIsImageEnhancementEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraViewFrameDO"/> class.
        /// </summary>
        /// <param name="hasNoRecordings">
        /// The has no recordings.
        /// </param>
        public CameraViewFrameDO(bool hasNoRecordings = false)
        {
            // Zoom is cleared first, which also runs the zoom callback before the stored
            // enhancement flag is taken below.
            this.ResetZoom();
            // The cache service is fetched here because UpdateObject uses it to find the current
            // camera by id.
            this.cacheService = ServiceLocator.Get<ICacheService>();
            // The stored flag starts as the current enhancement state, so a zoom-out before any
            // zoom-in restores that state.
            this.storedIsImageEnhancementEnabled = this.IsImageEnhancementEnabled;
            this.HasNoRecordings = hasNoRecordings;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraViewFrameDO"/> class. 
        /// </summary>
        /// <param name="serverId">
        /// The server id.
        /// </param>
        public CameraViewFrameDO(ServerId serverId)
            : base(null, null, serverId)
        {
            // The same setup as the default constructor, but HasNoRecordings keeps its default of
            // false.
            this.ResetZoom();
            this.cacheService = ServiceLocator.Get<ICacheService>();
            this.storedIsImageEnhancementEnabled = this.IsImageEnhancementEnabled;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraViewFrameDO"/> class.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        /// <param name="serverId">
        /// The server id.
        /// </param>
        public CameraViewFrameDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
            // The same setup is repeated here because this constructor does not chain to the
            // others; Clone uses it.
            this.ResetZoom();
            this.cacheService = ServiceLocator.Get<ICacheService>();
            this.storedIsImageEnhancementEnabled = this.IsImageEnhancementEnabled;
        }

        /// <summary>
        /// Gets the null camera view frame.
        /// </summary>
        public static CameraViewFrameDO NullCameraViewFrame
        {
            get
            {
                // This is created on first use with no locking, so it is meant for the UI thread
                // only.
                if (nullCameraViewFrame == null)
                {
                    // The placeholder frame has no camera, so every camera-based member returns
                    // its empty or false value.
                    nullCameraViewFrame = new CameraViewFrameDO();
                }

                return nullCameraViewFrame;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the camera has no recordings.
        /// </summary>
        public bool HasNoRecordings { get; set; }

        /// <summary>
        /// Gets or sets the number of streams the camera has.
        /// </summary>
        public int StreamCount { get; set; }

        /// <summary>
        /// Gets the camera id.
        /// </summary>
        public int? CameraId
        {
            get
            {
                // A frame with no camera reports no camera id rather than throwing.
                if (this.CameraInfo == null)
                {
                    return null;
                }

                return this.CameraInfo.Id;
            }
        }

        /// <summary>
        /// Gets the camera server id.
        /// </summary>
        public ServerId CameraServerId
        {
            get
            {
                if (this.CameraInfo == null)
                {
                    // A frame with no camera reports ServerId.Empty instead of null, so callers
                    // can compare it without a null check.
                    return ServerId.Empty;
                }

                return this.CameraInfo.ServerId;
            }
        }

        /// <summary>
        /// Gets or sets the camera info.
        /// </summary>
        public CameraDO CameraInfo
        {
            get => (CameraDO)this.GetValue(CameraInfoProperty);

            set => this.SetValue(CameraInfoProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether is zoomed in.
        /// </summary>
        public bool IsZoomedIn
        {
            get => (bool)this.GetValue(IsZoomedInProperty);

            set => this.SetValue(IsZoomedInProperty, value);
        }

        /// <summary>
        /// Gets or sets the actual width.
        /// </summary>
        public double ActualWidth
        {
            get => (double)this.GetValue(ActualWidthProperty);

            set => this.SetValue(ActualWidthProperty, value);
        }

        /// <summary>
        /// Gets or sets the actual height.
        /// </summary>
        public double ActualHeight
        {
            get => (double)this.GetValue(ActualHeightProperty);

            set => this.SetValue(ActualHeightProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether has audio.
        /// </summary>
        public bool HasAudio
        {
            get => (bool)this.GetValue(HasAudioProperty);

            set => this.SetValue(HasAudioProperty, value);
        }

        /// <summary>
        /// Gets or sets the volume.
        /// </summary>
        public double Volume
        {
            get => (double)this.GetValue(VolumeProperty);

            set => this.SetValue(VolumeProperty, value);
        }

        /// <summary>
        /// Gets the tilt orientation.
        /// </summary>
        public TiltOrientation TiltOrientation
        {
            get
            {
                if (this.CameraInfo == null)
                {
                    // Zero is returned both when there is no camera and when the camera reports an
                    // unknown mounting.
                    return 0;
                }

                // The camera's mounting type is mapped one to one onto the dewarp TiltOrientation;
                // any other value falls to zero.
                switch (this.CameraInfo.Capabilities.TiltOrientation)
                {
                    case TiltOrientationType.Ceiling:
                        return TiltOrientation.Ceiling;
                    case TiltOrientationType.Wall:
                        return TiltOrientation.Wall;
                    case TiltOrientationType.Desk:
                        return TiltOrientation.Desk;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether is dewarp supported.
        /// </summary>
        public bool IsDewarpSupported => this.CameraSupportsDewarp;

        /// <summary>
        /// Gets a value indicating whether is digital zoom enabled.
        /// </summary>
        public bool IsDigitalZoomEnabled => !this.IsDewarpSupported;

        /// <summary>
        /// Gets or sets a value indicating whether is muted.
        /// </summary>
        public bool IsMuted
        {
            get => (bool)this.GetValue(IsMutedProperty);

            set => this.SetValue(IsMutedProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether is mechanical ptz used.
        /// </summary>
        public bool IsMechanicalPtzUsed
        {
            get => (bool)this.GetValue(IsMechanicalPtzUsedProperty);

            set => this.SetValue(IsMechanicalPtzUsedProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether has manual recording access.
        /// </summary>
        public bool HasManualRecordingAccess
        {
            get => (bool)this.GetValue(HasManualRecordingAccessProperty);

            set => this.SetValue(HasManualRecordingAccessProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether is image enhancement enabled.
        /// </summary>
        public bool IsImageEnhancementEnabled
        {
            get => (bool)this.GetValue(ImageEnhancementEnabledProperty);

            set => this.SetValue(ImageEnhancementEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets the image enhancement level.
        /// </summary>
        public double ImageEnhancementLevel
        {
            get => (double)this.GetValue(ImageEnhancementLevelProperty);

            set => this.SetValue(ImageEnhancementLevelProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether camera supports dewarp.
        /// </summary>
        private bool CameraSupportsDewarp
        {
            get
            {
                if (this.CameraInfo == null)
                {
                    return false;
                }

                return this.CameraInfo.Capabilities.SupportsDewarp;
            }
        }

        /// <summary>
        /// The reset zoom.
        /// </summary>
        public void ResetZoom()
        {
            this.IsZoomedIn = false;
        }

        /// <summary>
        /// The update ptz mode.
        /// </summary>
        public void UpdatePtzMode()
        {
            if (this.CameraInfo != null)
            {
                // Mechanical PTZ can only stay on, never be switched on here: it needs the camera
                // to have PTZ, the user to have PTZ access, and no digital zoom in use.
                this.IsMechanicalPtzUsed = this.IsMechanicalPtzUsed && this.CameraInfo.Capabilities.HasPtz && this.CameraInfo.UserPrivileges.HasPtzAccess && !this.IsZoomedIn;
            }
        }

        /// <summary>
        /// The update camera volume setting.
        /// </summary>
        public void UpdateCameraVolumeSetting()
        {
            if (this.CameraInfo == null)
            {
                return;
            }

            if (this.CameraInfo.Id.HasValue)
            {
                var cameraId = this.CameraInfo.Id.Value;
                // Audio settings are read from the camera's server, where the volume and mute
                // callbacks write them.
                var userSettings = UserSettings.GetUserSetting(this.CameraInfo.ServerId);

                // A camera with no saved volume starts at 0.5 instead of silence.
                this.Volume = userSettings.LiveViewVolume.ContainsKey(cameraId)
                    ? userSettings.LiveViewVolume[cameraId]
                    : 0.5;

                // A camera with no saved mute entry starts unmuted.
                this.IsMuted = userSettings.LiveViewIsMuted.ContainsKey(cameraId)
                               && userSettings.LiveViewIsMuted[cameraId];
            }
        }

        /// <summary>
        /// The remove camera audio setting.
        /// </summary>
        public void RemoveCameraAudioSetting()
        {
            if (this.CameraInfo == null)
            {
                return;
            }

            // The loop stops right after removing its entry, so the collection is never changed
            // while it is still being looped over. Only the volume is removed; the mute entry
            // stays.
            foreach (var item in UserSettings.GetUserSetting(this.CameraInfo.ServerId).LiveViewVolume)
            {
                if (item.Key == this.CameraInfo.Id)
                {
                    UserSettings.GetUserSetting(this.CameraInfo.ServerId).LiveViewVolume.Remove(item.Key);
                    break;
                }
            }
        }

        /// <summary>
        /// The clone.
        /// </summary>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public override object Clone()
        {
            // The copy keeps the id, version and server, so it counts as the same frame in
            // ViewFrameDO.IsSameViewFrame.
            var newCameraViewFrame = new CameraViewFrameDO(this.Id, this.Version, this.ServerId);
            // The copy's camera is looked up again in the cache by id, so it may hold a newer
            // CameraDO than this frame.
            newCameraViewFrame.UpdateObject(this);
            return newCameraViewFrame;
        }

        /// <summary>
        /// The is same view frame.
        /// </summary>
        /// <param name="viewFrame">
        /// The view frame.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool IsSameViewFrame(ViewFrameDO viewFrame)
        {
            var cameraViewFrame = viewFrame as CameraViewFrameDO;

            if (cameraViewFrame == null)
            {
                return false;
            }

            // Frames without a camera never match, not even two empty ones.
            if (this.CameraInfo == null || cameraViewFrame.CameraInfo == null)
            {
                // If either camera is null, the cameras are not the same
                return false;
            }

            // If the ids or versions differ, the cameras are not the same
            if (this.CameraInfo.Id != cameraViewFrame.CameraInfo.Id || this.CameraInfo.Version != cameraViewFrame.CameraInfo.Version)
            {
                return false;
            }

            // And finally the server ids has to match as well.
            return this.CameraInfo.ServerId == cameraViewFrame.CameraInfo.ServerId;
        }

        /// <summary>
        /// The connect.
        /// </summary>
        /// <param name="viewFrameDOList">
        /// The view frame do list.
        /// </param>
        internal override void Connect(ViewFrameDOList viewFrameDOList)
        {
        }

        /// <summary>
        /// The update object.
        /// </summary>
        /// <param name="dependencyObject">
        /// The dependency object.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        protected override bool UpdateObject(DbDo dependencyObject)
        {
            var newCameraViewFrame = (CameraViewFrameDO)dependencyObject;
            // Only the base result is returned, so a change of camera alone does not report an
            // update.
            bool updated = base.UpdateObject(newCameraViewFrame);

            if (newCameraViewFrame.CameraInfo != null)
            {
                // If the cache for that server is not loaded, the current camera is kept
                // unchanged.
                var cameraCache = this.cacheService.TryGetCache<ICameraCache>(newCameraViewFrame.CameraInfo.ServerId);
                if (cameraCache != null)
                {
                    var newCamera = cameraCache.FindById(new CameraId(newCameraViewFrame.CameraInfo.Id, newCameraViewFrame.CameraInfo.ServerId));
                    // If the camera is not in the cache, the old camera is kept rather than being
                    // cleared. The cache holds CameraModels, so a cached camera is taken in the
                    // frame's own CameraDO form.
                    this.CameraInfo = newCamera != null ? newCameraViewFrame.CameraInfo : this.CameraInfo;
                }
            }
            else
            {
                Log.Info("Updating CameraViewFrame, camera == null");
            }

            return updated;
        }

        /// <summary>
        /// The on volume changed.
        /// </summary>
        /// <param name="d">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void OnVolumeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cameraViewFrame = (CameraViewFrameDO)d;

            CameraDO cameraDo = cameraViewFrame.CameraInfo;
            if (cameraDo != null)
            {
                // A volume is saved only for cameras that have an id and audio, so changing the
                // volume on a silent camera is not stored.
                if (cameraDo.Id != null && cameraViewFrame.HasAudio)
                {
                    var cameraId = cameraDo.Id.Value;

                    // The per-camera volume goes into the settings of the camera's server.
                    UserSettings userSettings = UserSettings.GetUserSetting(cameraDo.ServerId);

                    if (userSettings.LiveViewVolume.ContainsKey(cameraId))
                    {
                        userSettings.LiveViewVolume[cameraId] = cameraViewFrame.Volume;
                    }
                    else
                    {
                        userSettings.LiveViewVolume.Add(cameraId, cameraViewFrame.Volume);
                    }
                }
            }
        }

        /// <summary>
        /// The on is muted changed.
        /// </summary>
        /// <param name="d">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void IsMutedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cameraViewFrame = (CameraViewFrameDO)d;

            CameraDO cameraDo = cameraViewFrame.CameraInfo;
            if (cameraDo != null)
            {
                // Unlike volume, mute is saved even when the camera has no audio.
                if (cameraDo.Id != null)
                {
                    var cameraId = cameraDo.Id.Value;

                    UserSettings userSettings = UserSettings.GetUserSetting(cameraDo.ServerId);

                    if (userSettings.LiveViewIsMuted.ContainsKey(cameraId))
                    {
                        userSettings.LiveViewIsMuted[cameraId] = cameraViewFrame.IsMuted;
                    }
                    else
                    {
                        userSettings.LiveViewIsMuted.Add(cameraId, cameraViewFrame.IsMuted);
                    }
                }
            }
        }

        /// <summary>
        /// The property changed callback_ is mechanical ptz used.
        /// </summary>
        /// <param name="d">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void PropertyChangedCallback_IsMechanicalPtzUsed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cameraViewFrame = (CameraViewFrameDO)d;

            // Zoom is reset only when PTZ switches from off to on, because digital zoom and
            // mechanical PTZ cannot both be used.
            if ((bool)e.NewValue && !((bool)e.OldValue))
            {
                cameraViewFrame.ResetZoom();
            }

            // The PTZ choice is written back to the camera so the next frame showing that camera
            // picks it up. This assumes CameraInfo is set whenever this property changes.
            cameraViewFrame.CameraInfo.IsLiveViewMechanicalPtzUsed = (bool)e.NewValue;
        }

        /// <summary>
        /// The image enhancement level changed.
        /// </summary>
        /// <param name="d">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void ImageEnhancementLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cameraViewFrame = (CameraViewFrameDO)d;

            // Changing the enhancement level turns enhancement on, so a level the user has picked
            // always takes effect.
            if (cameraViewFrame.IsImageEnhancementEnabled == false)
            {
                cameraViewFrame.IsImageEnhancementEnabled = true;
            }
        }

        /// <summary>
        /// The on camera info property changed.
        /// </summary>
        /// <param name="d">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void OnCameraInfoPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                var camera = (CameraDO)e.NewValue;
                var cameraViewFrame = (CameraViewFrameDO)d;
                // The camera's saved PTZ choice is loaded first, then UpdatePtzMode checks it
                // against the camera's capabilities, privileges and zoom.
                cameraViewFrame.IsMechanicalPtzUsed = camera.IsLiveViewMechanicalPtzUsed;
                cameraViewFrame.HasManualRecordingAccess = camera.UserPrivileges.HasManualRecordingAccess;
                cameraViewFrame.UpdatePtzMode();
                // This runs after CameraInfo has been set, so the capability it writes lands on
                // the camera that was just assigned.
                cameraViewFrame.UpdateDewarpSupport(camera);
            }
        }

        private void UpdateDewarpSupport(CameraDO camera)
        {
            // The capability is copied only when both sides have capabilities data.
            if (this.CameraInfo != null && camera.Capabilities != null)
            {
                this.CameraInfo.Capabilities.SupportsDewarp = camera.Capabilities.SupportsDewarp;
            }
        }

        /// <summary>
        /// The on is zoomed in changed.
        /// </summary>
        /// <param name="d">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void OnIsZoomedInChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cameraViewFrame = (CameraViewFrameDO)d;
            if (cameraViewFrame == null)
            {
                return;
            }

            // Zooming in saves the enhancement state and turns enhancement off; zooming out brings
            // the saved state back.
            if ((bool)e.NewValue)
            {
                cameraViewFrame.storedIsImageEnhancementEnabled = cameraViewFrame.IsImageEnhancementEnabled;
                cameraViewFrame.IsImageEnhancementEnabled = false;
            }
            else
            {
                cameraViewFrame.IsImageEnhancementEnabled = cameraViewFrame.storedIsImageEnhancementEnabled;
            }
        }
    }
}
