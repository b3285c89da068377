using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Configuration.Application.Settings.Acs;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.StreamBuffer;
using Client.Recording.WorkspaceRecordings.Playback.Process;
using WindowsClientApi.Video.Cameras;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// This class represents the data that is used to display recorded video for one camera in playback.
    /// </summary>
    public class PlaybackViewFrameDO : ViewFrameDO
    {
        /// <summary>
        /// Registered Dependency Property for PlaybackTiltOrientation property.
        /// </summary>
        public static readonly DependencyProperty TiltOrientationProperty = DependencyProperty.Register("TiltOrientation", typeof(TiltOrientationType), typeof(PlaybackViewFrameDO));

        /// <summary>
        /// Registered Dependency Property for RecordingSequenceDO property.
        /// </summary>
        public static readonly DependencyProperty RecordingSequenceProperty = DependencyProperty.Register("CameraRecordings", typeof(CameraRecordingsDO), typeof(PlaybackViewFrameDO));

        /// <summary>
        /// Registered Dependency Property for PlaybackClockDO property.
        /// </summary>
        public static readonly DependencyProperty ClockProperty = DependencyProperty.Register("Clock", typeof(PlaybackClockDO), typeof(PlaybackViewFrameDO));

        /// <summary>
        /// Registered Dependency Property for StreamManager property.
        /// </summary>
        public static readonly DependencyProperty StreamManagerProperty = DependencyProperty.Register("StreamManager", typeof(StreamManager), typeof(PlaybackViewFrameDO));

        /// <summary>
        /// Registered Dependency Property for SelectedViewFrame property.
        /// </summary>
        public static readonly DependencyProperty SelectedViewFrameProperty = DependencyProperty.Register(
            "SelectedViewFrame", typeof(PlaybackViewFrameDO), typeof(PlaybackViewFrameDO), new FrameworkPropertyMetadata(SelectedViewFrameChanged));

        /// <summary>
        /// Registered Dependency Property for IsSelected property.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(PlaybackViewFrameDO));

        /// <summary>
        /// Registered Dependency Property for CameraId property.
        /// </summary>
        public static readonly DependencyProperty CameraIdProperty = DependencyProperty.Register("CameraId", typeof(int), typeof(PlaybackViewFrameDO));

        /// <summary>
        /// Registered Dependency Property for IsImageEnhancementEnabled property.
        /// </summary>
        public static readonly DependencyProperty IsImageEnhancementEnabledProperty = DependencyProperty.Register("IsImageEnhancementEnabled", typeof(bool), typeof(PlaybackViewFrameDO));

        /// <summary>
        /// Registered Dependency Property for ImageEnhancementLevel property.
        /// </summary>
        public static readonly DependencyProperty ImageEnhancementLevelProperty = DependencyProperty.Register(
            "ImageEnhancementLevel", typeof(double), typeof(PlaybackViewFrameDO), new PropertyMetadata(0.5, ImageEnhancementLevelChanged));

        /// <summary>
        /// Registered Dependency Property for ZoomFactor property.
        /// </summary>
        public static readonly DependencyProperty ZoomFactorProperty = DependencyProperty.Register("ZoomFactor", typeof(double), typeof(PlaybackViewFrameDO));

        /// <summary>
        /// Registered Dependency Property for IsZoomedIn property.
        /// </summary>
        public static readonly DependencyProperty IsZoomedInProperty = DependencyProperty.Register("IsZoomedIn", typeof(bool), typeof(PlaybackViewFrameDO));

        /// <summary>
        /// Registered Dependency Property for IsMuted property.
        /// </summary>
        public static readonly DependencyProperty IsMutedProperty = DependencyProperty.Register("IsMuted", typeof(bool), typeof(PlaybackViewFrameDO));

        /// <summary>
        /// The default volume for the audio when playing back recordings.
        /// </summary>
        private const double DefaultVolume = 0.5; //// a value between 0.0 and 1.0

        /// <summary>
        /// Registered Dependency Property for Volume property.
        /// </summary>
        public static readonly DependencyProperty VolumeProperty = DependencyProperty.Register("Volume", typeof(double), typeof(PlaybackViewFrameDO), new PropertyMetadata(OnVolumeChanged));

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackViewFrameDO"/> class.
        /// </summary>
        public PlaybackViewFrameDO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackViewFrameDO"/> class.
        /// </summary>
        /// <param name="id">Id of the object in the server database.</param>
        /// <param name="version">Version of the object in the server database.</param>
        /// <param name="serverId">Identity of the server where the object is stored.</param>
        public PlaybackViewFrameDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackViewFrameDO"/> class.
        /// </summary>
        /// <param name="cameraRecordings">The camera recording for the Playback.</param>
        /// <param name="playbackClock">Specifies the playback clock.</param>
        /// <param name="streamManager">Specifies the application which takes care of starting and stopping streams.</param>
        /// <param name="tiltOrientation">Specifies the playback orientation.</param>
        public PlaybackViewFrameDO(CameraRecordingsDO cameraRecordings, PlaybackClockDO playbackClock, StreamManager streamManager, TiltOrientationType tiltOrientation)
            : base(null, null, cameraRecordings.Camera.ServerId)
        {
            // The camera must already have an id; Id.Value throws InvalidOperationException when
            // it is null. CameraId is the key for the per-camera playback volume in user settings.
            CameraId = cameraRecordings.Camera.Id.Value;
            Name = cameraRecordings.Camera.Name;
            CameraRecordings = cameraRecordings;
            Clock = playbackClock;
            StreamManager = streamManager;
            // The constructor does not set Volume. InitializePlaybackVolumeSetting has to be
            // called to load it.
            TiltOrientation = tiltOrientation;
        }

        /// <summary>
        /// Gets or sets the Volume value.
        /// </summary>
        public double Volume
        {
            get => (double)GetValue(VolumeProperty);

            // Each actual change runs OnVolumeChanged, which clears IsMuted and stores the value
            // for this camera. The callback does not run when the new value equals the current
            // one.
            set => SetValue(VolumeProperty, value);
        }

        /// <summary>
        /// Gets or sets the TiltOrientation value.
        /// </summary>
        public TiltOrientationType TiltOrientation
        {
            get => (TiltOrientationType)GetValue(TiltOrientationProperty);

            set => SetValue(TiltOrientationProperty, value);
        }

        /// <summary>
        /// Gets or sets the CameraRecordings value.
        /// </summary>
        public CameraRecordingsDO CameraRecordings
        {
            // This property is registered under the name "CameraRecordings", so bindings use that
            // name and not the field name.
            get => (CameraRecordingsDO)GetValue(RecordingSequenceProperty);

            set => SetValue(RecordingSequenceProperty, value);
        }

        /// <summary>
        /// Gets or sets the Clock value.
        /// </summary>
        public PlaybackClockDO Clock
        {
            get => (PlaybackClockDO)GetValue(ClockProperty);

            set => SetValue(ClockProperty, value);
        }

        /// <summary>
        /// Gets or sets the StreamManager value.
        /// </summary>
        public StreamManager StreamManager
        {
            get => (StreamManager)GetValue(StreamManagerProperty);

            set => SetValue(StreamManagerProperty, value);
        }

        /// <summary>
        /// Gets or sets the SelectedViewFrame value.
        /// </summary>
        public PlaybackViewFrameDO SelectedViewFrame
        {
            get => (PlaybackViewFrameDO)GetValue(SelectedViewFrameProperty);

            // Setting this re-evaluates IsSelected on this instance only. Other frames pointing at
            // the same selection are not updated by this setter.
            set => SetValue(SelectedViewFrameProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsSelected value.
        /// </summary>
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);

            set => SetValue(IsSelectedProperty, value);
        }

        /// <summary>
        /// Gets or sets the CameraId value.
        /// </summary>
        public int CameraId
        {
            get => (int)GetValue(CameraIdProperty);

            set => SetValue(CameraIdProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsImageEnhancementEnabled value.
        /// </summary>
        public bool IsImageEnhancementEnabled
        {
            get => (bool)GetValue(IsImageEnhancementEnabledProperty);

            set => SetValue(IsImageEnhancementEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets the ImageEnhancementLevel value.
        /// </summary>
        public double ImageEnhancementLevel
        {
            get => (double)GetValue(ImageEnhancementLevelProperty);

            // The level defaults to 0.5. Any change to it also turns image enhancement on, through
            // ImageEnhancementLevelChanged.
            set => SetValue(ImageEnhancementLevelProperty, value);
        }

        /// <summary>
        /// Gets or sets the ZoomFactor value.
        /// </summary>
        public double ZoomFactor
        {
            get => (double)GetValue(ZoomFactorProperty);

            set => SetValue(ZoomFactorProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsZoomedIn value.
        /// </summary>
        public bool IsZoomedIn
        {
            get => (bool)GetValue(IsZoomedInProperty);

            set => SetValue(IsZoomedInProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsMuted value.
        /// </summary>
        public bool IsMuted
        {
            get => (bool)GetValue(IsMutedProperty);

            set => SetValue(IsMutedProperty, value);
        }

        /// <summary>
        /// Sets the Volume value to its last known value, or to a default value if it was never set.
        /// </summary>
        public void InitializePlaybackVolumeSetting()
        {
            // Volumes are read from the user settings of this frame's server and looked up by
            // CameraId. The same camera id on another server is looked up in that server's
            // settings.
            UserSettings userSettings = UserSettings.GetUserSetting(ServerId);
            // A camera with no stored volume gets DefaultVolume, 0.5 on the 0.0 to 1.0 scale.
            if (userSettings.RecordingsVolume.ContainsKey(CameraId))
            {
                // Assigning Volume runs OnVolumeChanged if the value differs from the current one.
                // That clears IsMuted and writes the same value back to settings.
                Volume = userSettings.RecordingsVolume[CameraId];
            }
            else
            {
                // On a new frame Volume starts at 0.0, so setting 0.5 here is a change.
                // OnVolumeChanged then stores 0.5 for this camera, and later calls find the key.
                Volume = DefaultVolume;
            }
        }

        /// <summary>
        /// Creates an exact copy of this instance.
        /// </summary>
        /// <returns>An exact copy of this instance.</returns>
        public override object Clone()
        {
            // The copy gets the identity and whatever UpdateObject copies. Values this override
            // does not copy stay at their defaults on the clone.
            PlaybackViewFrameDO playbackViewFrame = new(Id, Version, ServerId);

            playbackViewFrame.UpdateObject(this);

            return playbackViewFrame;
        }

        /// <summary>
        /// Connects the view frames that contains references to either another DO or itself.
        /// </summary>
        /// <param name="viewFrameDOList">The list of view frames to search.</param>
        internal override void Connect(ViewFrameDOList viewFrameDOList)
        {
            // Because this object is never containing any references to other DO's or containing itself, there is no need to connect anything.
        }

        /// <summary>
        /// Refreshes this instance with data from the object in parameter.
        /// </summary>
        /// <param name="dependencyObject">Object to copy properties from.</param>
        /// <returns>True if the View is modified.</returns>
        protected override bool UpdateObject(DbDo dependencyObject)
        {
            // Hard cast. Any other DbDo type throws InvalidCastException.
            PlaybackViewFrameDO playbackViewFrame = (PlaybackViewFrameDO)dependencyObject;
            bool isModified = base.UpdateObject(playbackViewFrame);

            // Besides what the base copies, this override takes only IsMuted and CameraRecordings.
            // CameraId, Volume, Clock, StreamManager, tilt, zoom and enhancement values stay as
            // they are. Volume is not assigned, so OnVolumeChanged does not run and IsMuted keeps
            // the copied value.
            IsMuted = playbackViewFrame.IsMuted;
            // The recordings object is shared with the source, not copied.
            CameraRecordings = playbackViewFrame.CameraRecordings;
            return isModified;
        }

        /// <summary>
        /// Callback for the ImageEnhancementLevel dependency property changed event.
        /// </summary>
        /// <param name="d">The dependency object raising the event.</param>
        /// <param name="e">Information about the changed event.</param>
        private static void ImageEnhancementLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PlaybackViewFrameDO playbackViewFrameDO = d as PlaybackViewFrameDO;
            // Senders that are not playback frames are ignored.
            if (playbackViewFrameDO is null)
            {
                return;
            }

            // Any change of level enables enhancement. Nothing here ever disables it, and setting
            // the level back to 0.5 leaves it enabled.
            if (!playbackViewFrameDO.IsImageEnhancementEnabled)
            {
                playbackViewFrameDO.IsImageEnhancementEnabled = true;
            }
        }

        /// <summary>
        /// Callback for the SelectedViewFrame dependency property changed event.
        /// </summary>
        /// <param name="o">The dependency object raising the event.</param>
        /// <param name="e">Information about the changed event.</param>
        private static void SelectedViewFrameChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            PlaybackViewFrameDO playbackViewFrameDO = o as PlaybackViewFrameDO;
            // This is reference equality. A frame counts as selected only when its
            // SelectedViewFrame is the frame itself. For example, frame A with SelectedViewFrame =
            // A gets IsSelected true; with SelectedViewFrame = B it gets false.
            if (playbackViewFrameDO == playbackViewFrameDO.SelectedViewFrame)
            {
                playbackViewFrameDO.IsSelected = true;
            }
            else
            {
                playbackViewFrameDO.IsSelected = false;
            }
        }

        /// <summary>
        /// Gets called when the volume value is changed to store the volume value in AcsSetting.
        /// </summary>
        /// <param name="d">Specifies this instance.</param>
        /// <param name="e">Specifies the parameters for this method.</param>
        private static void OnVolumeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only on this type, so the hard cast holds for this class
            // and its subclasses.
            PlaybackViewFrameDO playbackViewFrameDO = (PlaybackViewFrameDO)d;
            int cameraId = playbackViewFrameDO.CameraId;
            UserSettings userSettings = UserSettings.GetUserSetting(playbackViewFrameDO.ServerId);

            // Any volume change unmutes. For example, a muted frame whose volume goes from 0.5 to
            // 0.7 becomes unmuted.
            playbackViewFrameDO.IsMuted = false;

            // The stored value is overwritten or added. Afterwards the camera always has an entry
            // that InitializePlaybackVolumeSetting will find.
            if (userSettings.RecordingsVolume.ContainsKey(cameraId))
            {
                userSettings.RecordingsVolume[cameraId] = playbackViewFrameDO.Volume;
            }
            else
            {
                userSettings.RecordingsVolume.Add(cameraId, playbackViewFrameDO.Volume);
            }
        }
    }
}
