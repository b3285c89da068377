namespace Client.LiveView.Views.Data;

using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Prism;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.LiveView.Settings;
using Telvonex.MediaEngine.Dewarp.Data;
using Telvonex.Core.Logging;
using CA.Core.FeatureToggling;
using Client.Common.Cache;
using System.Linq;
using Client.Recording.Settings;
using Client.Common.Cache.Cameras;
using Client.Views.Settings;

/// <summary>
/// Specialized ViewFrame for Cameras.
/// </summary>
public class CameraViewFrame : ViewFrame
{
    /// <summary>
    /// Used for live and recorded volume when no stored value exists for the camera.
    /// </summary>
    private const double DefaultVolume = 0.5;

    private readonly ILiveViewUserSettings liveViewUserSettings;
    private readonly IRecordingUserSettings recordingUserSettings;

    /// <summary>
    /// Every constructor resets zoom and resolves both settings services; only this one sets
    /// HasNoRecordings, and the other two leave it false.
    /// </summary>
    public CameraViewFrame(bool hasNoRecordings = false)
    {
        this.ResetZoom();
        this.liveViewUserSettings = ServiceLocator.Get<ILiveViewUserSettings>();
        this.recordingUserSettings = ServiceLocator.Get<IRecordingUserSettings>();
        this.HasNoRecordings = hasNoRecordings;
    }

    public CameraViewFrame(ServerId serverId)
        : base(null, null, serverId)
    {
        this.ResetZoom();
        this.liveViewUserSettings = ServiceLocator.Get<ILiveViewUserSettings>();
        this.recordingUserSettings = ServiceLocator.Get<IRecordingUserSettings>();
    }

    public CameraViewFrame(int? id, int? version, ServerId serverId)
        : base(id, version, serverId)
    {
        this.ResetZoom();
        this.liveViewUserSettings = ServiceLocator.Get<ILiveViewUserSettings>();
        this.recordingUserSettings = ServiceLocator.Get<IRecordingUserSettings>();
    }

    public bool HasNoRecordings { get; set; }

    public int? CameraId => this.Camera?.Id;

    public ServerId CameraServerId => this.Camera?.ServerId ?? ServerId.Empty;

    public CameraModel Camera
    {
        get { return this.Get<CameraModel>(); }
        set
        {
            this.Set(value);

            // Assigning null stores the null but leaves PTZ mode, recording access and dewarp
            // state as set by the previous camera.
            if (value != null)
            {
                this.IsMechanicalPtzUsed = value.IsLiveViewMechanicalPtzUsed;
                this.HasManualRecordingAccess = value.UserPrivileges.HasManualRecordingAccess;


                // This must come after IsMechanicalPtzUsed is copied from the camera, since
                // UpdatePtzMode can only clear that flag, never set it.
                this.UpdatePtzMode();
                this.UpdateDewarpSupport(value);
                
            }
        }
    }

    /// <summary>
    /// Indicates if the zoom function is currently active.
    /// </summary>
    public bool IsZoomedIn
    {
        get { return this.Get<bool>(); }
        set { this.Set(value); }
    }

    /// <summary>
    /// Set by view. Cannot make two way since it would alter the Height and Width properties.
    /// </summary>
    public double ActualWidth
    {
        get { return this.Get<double>(); }
        set { this.Set(value); }
    }

    /// <summary>
    /// Set by view. Cannot make two way since it would alter the Height and Width properties.
    /// </summary>
    public double ActualHeight
    {
        get { return this.Get<double>(); }
        set { this.Set(value); }
    }

    /// <summary>
    /// Camera has audio support
    /// </summary>
    public bool HasAudio
    {
        get { return this.Get<bool>(); }
        set { this.Set(value); }
    }

    /// <summary>
    /// Camera audio volume set by user. 0.0-1.0
    /// </summary>
    public double Volume
    {
        get { return this.Get<double>(); }
        set
        {
            this.Set(value);
            // The value is always stored on the frame; it is written to user settings only when a
            // camera with an id is assigned. The same rule holds for the three audio setters
            // below.
            if (this.Camera?.Id is not { } cameraId)
            {
                return;
            }

            var settings = this.Camera.Id;
            if (this.liveViewUserSettings.Volume.ContainsKey(settings))
            {
                this.liveViewUserSettings.Volume[settings] = value;
            }
            else
            {
                this.liveViewUserSettings.Volume.Add(settings, value);
            }
        }
    }

    /// <summary>
    /// Camera audio muted set by user.
    /// </summary>
    public bool IsMuted
    {
        get { return this.Get<bool>(); }
        set
        {
            this.Set(value);
            if (this.Camera?.Id is not { } cameraId)
            {
                return;
            }

            var settings = this.Camera.Id;
            if (this.liveViewUserSettings.IsMuted.ContainsKey(settings))
            {
                this.liveViewUserSettings.IsMuted[settings] = value;    
            }
            else
            {
                this.liveViewUserSettings.IsMuted.Add(settings, value);
            }
        }
    }

    /// <summary>
    /// Recordings audio volume set by user. 0.0-1.0
    /// </summary>
    public double RecordingsVolume
    {
        get { return this.Get<double>(); }
        set
        {
            this.Set(value);
            if (this.Camera?.Id is not { } cameraId)
            {
                return;
            }

            var settings = this.Camera.Id;
            if (this.recordingUserSettings.Volume.ContainsKey(settings))
            {
                this.recordingUserSettings.Volume[settings] = value;    
            }
            else
            {
                this.recordingUserSettings.Volume.Add(settings, value);
            }
        }
    }

    /// <summary>
    /// Recordings audio muted set by user.
    /// </summary>
    public bool RecordingsIsMuted
    {
        get { return this.Get<bool>(); }
        set
        {
            this.Set(value);
            if (this.Camera?.Id is not { } cameraId)
            {
                return;
            }

            var settings = this.Camera.Id;
            if (this.recordingUserSettings.IsMuted.ContainsKey(settings))
            {
                this.recordingUserSettings.IsMuted[settings] = value;
            }
            else
            {
                this.recordingUserSettings.IsMuted.Add(settings, value);
            }
        }
    }

    /// <summary>
    /// The tilt orientation configured for the camera.
    /// </summary>
    public TiltOrientation TiltOrientation
    {
        get
        {
            if (this.Camera == null)
            {
                return TiltOrientation.Ceiling;
            }

            switch (this.Camera.Capabilities.TiltOrientation)
            {
                case WindowsClientApi.Video.Cameras.TiltOrientationType.Wall:
                    return TiltOrientation.Wall;
                case WindowsClientApi.Video.Cameras.TiltOrientationType.Desk:
                    return TiltOrientation.Desk;
                default:
                    return TiltOrientation.Ceiling;
            }
        }
    }

    public bool IsDewarpSupported => this.Camera?.Capabilities.SupportsDewarp ?? false;

    /// <summary>
    /// Using this requires a registered transformation table on the server.
    /// </summary>
    public bool IsStitchingSupported => this.Camera?.Capabilities.HasTransformTable ?? false;

    public bool IsDigitalZoomEnabled => !this.IsDewarpSupported;
    
    public bool IsMechanicalPtzUsed
    {
        get { return this.Get<bool>(); }
        set
        {
            // The old value is read before Set so that zoom is reset only on a false to true
            // change.
            var oldValue = this.IsMechanicalPtzUsed;

            this.Set(value);

            if (value && !oldValue)
            {
                // MechPtz was just turned on. Zoom needs to be off.
                this.ResetZoom();
            }

            // Update also CameraModel since it is the one bound for camera settings
            Camera.IsLiveViewMechanicalPtzUsed = value;
        }
    }

    public bool HasManualRecordingAccess
    {
        get { return this.Get<bool>(); }
        set { this.Set(value); }
    }


    /// <summary>
    /// Zoom should always be reset when entering live view.
    /// </summary>
    public void ResetZoom() => this.IsZoomedIn = false;

    /// <summary>
    /// Sets IsMechanicalPtzUsed based on the current settings.
    /// </summary>
    public void UpdatePtzMode()
    {
        if (this.Camera != null)
        {
            // Mechanical PTZ stays on only if it is already on, the camera has PTZ, the user has
            // PTZ access and zoom is off; otherwise it is turned off.
            this.IsMechanicalPtzUsed = this.IsMechanicalPtzUsed && this.Camera.Capabilities.HasPtz && this.Camera.UserPrivileges.HasPtzAccess && !this.IsZoomedIn;
        }
    }

    /// <summary>
    /// Update camera volume and mute setting from stored user setting
    /// </summary>
    public void UpdateCameraVolumeSetting()
    {
        if (this.Camera == null)
        {
            return;
        }

        var settings = this.Camera.Id;
        if (settings == null)
        {
            return;
        }

        // Set is called with the property name instead of the setters, so loading stored values
        // does not write them back to user settings. Missing entries fall back to 0.5 volume and
        // not muted.
        this.Set(this.liveViewUserSettings.Volume.ContainsKey(settings.GetValueOrDefault()) ? this.liveViewUserSettings.Volume[settings.GetValueOrDefault()] : DefaultVolume, nameof(this.Volume));
        this.Set(this.liveViewUserSettings.IsMuted.ContainsKey(settings.GetValueOrDefault()) && this.liveViewUserSettings.IsMuted[settings.GetValueOrDefault()], nameof(this.IsMuted));

        this.Set(this.recordingUserSettings.Volume.ContainsKey(settings.GetValueOrDefault()) ? this.recordingUserSettings.Volume[settings.GetValueOrDefault()] : DefaultVolume, nameof(this.RecordingsVolume));
        this.Set(this.recordingUserSettings.IsMuted.ContainsKey(settings.GetValueOrDefault()) && this.recordingUserSettings.IsMuted[settings.GetValueOrDefault()], nameof(this.RecordingsIsMuted));
    }

    /// <summary>
    /// Remove stored camera setting for volume
    /// </summary>
    public void RemoveCameraAudioSetting()
    {
        if (this.Camera == null)
        {
            return;
        }

        // Only the live volume entry is removed; mute and the recording settings stay stored. The
        // method returns right after the removal, before the loop would go on over the changed
        // dictionary.
        foreach (var volume in this.liveViewUserSettings.Volume)
        {
            if (volume.Key == this.Camera.Id)
            {
                this.liveViewUserSettings.Volume.Remove(volume.Key);
                return;
            }
        }
    }

    #region DatabaseModel Implementation

    /// <summary>
    /// Clones current CameraViewFrame to a new one.
    /// Does NOT clone the database model
    /// </summary>
    public override object Clone()
    {
        var viewFrame = new CameraViewFrame(this.Id, this.Version, this.ServerId);

        // Copies fields through UpdateObject, which looks the camera up again from the cache, so
        // the clone may hold a newer CameraModel than the source.
        viewFrame.UpdateObject(this);

        return viewFrame;
    }

    public override bool IsSameViewFrame(ViewFrame viewFrame)
    {
        if (viewFrame is not CameraViewFrame frame)
        {
            return false;
        }

        // A frame with no camera never matches any frame, itself included.
        if (this.Camera == null || frame.Camera == null)
        {
            return false;
        }

        if (this.Camera.Id != frame.Camera.Id)
        {
            return false;
        }

        if (this.Camera.Version != frame.Camera.Version)
        {
            return false;
        }

        return this.Camera.ServerId == frame.Camera.ServerId;
    }

    /// <summary>
    /// Connects to objects from other models.
    /// This object uses no connected database models.
    /// </summary>
    /// <param name="viewFrameList"></param>
    internal override void Connect(ViewFrameList viewFrameList)
    {
    }

    /// <summary>
    /// Update this objects properties with the values from the provided object.
    /// </summary>
    /// <param name="model">Must be a CameraViewFrame</param>
    /// <returns></returns>
    protected override bool UpdateObject(DatabaseModel model)
    {
        // The cast throws InvalidCastException for any model that is not a CameraViewFrame.
        var modelObject = (CameraViewFrame)model;
        var requireUpdate = base.UpdateObject(modelObject);

        if (modelObject.Camera != null)
        {
            CameraModel newCamera;

            var cameraId = new CameraId(modelObject.Camera.Id, modelObject.Camera.ServerId);
            if (!DevelopmentFeatures.NewClientStructure)
            {
                var cache = ServiceLocator.Get<ICacheService>();
                newCamera = cache.TryGetCache<ICameraCache>(cameraId.ServerId)?.FindById(cameraId);
            }
            else
            {
                var cameraCache = ServiceLocator.Get<ICameraCacheService>();
                newCamera = cameraCache.FindCamera(cameraId);
            }

            //
            // Should always be connected, ViewFrames are only displayed for cameras
            // that actually have been added to the VMS
            //
            // Camera was already loaded, but the database models was updated
            if (this.Camera?.Version == null && newCamera?.Version == 1)
            {
                requireUpdate = true;
            }

            // If the cache has no camera for this id, the current camera is kept and nothing is
            // reported.
            this.Camera = newCamera ?? this.Camera;
        }
        else
        {
            Log.Info("Updating CameraViewFrame, camera == null");
        }

        return requireUpdate;
    }

    private void UpdateDewarpSupport(CameraModel camera)
    {
        if (this.Camera != null && camera.Capabilities != null)
        {
            // When called from the Camera setter, camera and this.Camera are the same object, so
            // this copies the value onto itself.
            this.Camera.Capabilities.SupportsDewarp = camera.Capabilities.SupportsDewarp;
        }
    }

    #endregion
}
