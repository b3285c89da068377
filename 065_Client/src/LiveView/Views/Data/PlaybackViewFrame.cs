namespace Client.LiveView.Views.Data
{
    using System;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.ClientCommunication.Prism;
    using Client.Common;
    using Client.Configuration.Scheduling.Export.Data;
    using Client.Recording.Settings;
    using Client.Recording.WorkspaceRecordings.Playback.Process;
    using WindowsClientApi.Video.Cameras;
    using Client.Configuration.Cameras.ScheduledExport.Data;

    /// <summary>
    /// Data object that holds information about a playback view frame.
    /// </summary>
    public class PlaybackViewFrame : ViewFrame
    {
        /// <summary>
        /// The default volume.
        /// </summary>
        private const double DefaultVolume = 0.5f;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackViewFrame"/> class.
        /// </summary>
        public PlaybackViewFrame()
        {
            // The Volume setter also writes into the shared recording user settings, so even
            // constructing a frame records DefaultVolume for the current CameraId, which is 0 at
            // this point.
            Volume = DefaultVolume;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackViewFrame"/> class.
        /// </summary>
        /// <param name="id">Id of the <see cref="PlaybackViewFrame"/> object.</param>
        /// <param name="version">Version of the <see cref="PlaybackViewFrame"/> object.</param>
        /// <param name="serverId">Server id for the server owning this <see cref="PlaybackViewFrame"/>.</param>
        public PlaybackViewFrame(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
            Volume = DefaultVolume;
        }

        /// <summary>
        /// Gets or sets the volume of the clip.
        /// </summary>
        /// <value>
        /// The volume of the clip.
        /// </value>
        public double Volume
        {
            get
            {
                return Get<double>();
            }

            set
            {
                // Setting any volume also unmutes the frame and saves the value per camera in the
                // user settings.
                Set(value);
                // A service registration for IRecordingUserSettings is needed whenever this setter
                // runs, including from the constructors.
                var recordingUserSettings = ServiceLocator.Get<IRecordingUserSettings>();
                IsMuted = false;
                // Check then assign or add, so the same camera never adds a duplicate key.
                if (recordingUserSettings.Volume.ContainsKey(CameraId))
                {
                    recordingUserSettings.Volume[CameraId] = value;
                }
                else
                {
                    recordingUserSettings.Volume.Add(CameraId, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the tilt orientation.
        /// </summary>
        /// <value>
        /// The tilt orientation.
        /// </value>
        public TiltOrientationType TiltOrientation
        {
            get
            {
                return Get<TiltOrientationType>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the camera recordings.
        /// </summary>
        /// <value>
        /// The camera recordings.
        /// </value>
        public CameraRecordingsDO CameraRecordings
        {
            get
            {
                return Get<CameraRecordingsDO>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the clock.
        /// </summary>
        /// <value>
        /// The clock.
        /// </value>
        public PlaybackClockDO Clock
        {
            get
            {
                return Get<PlaybackClockDO>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this playback view frame is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this playback view frame is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
            }
        }
     
        /// <summary>
        /// Gets or sets the camera id.
        /// </summary>
        /// <value>The camera id.</value>
        public int CameraId
        {
            get
            {
                return Get<int>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the zoom factor.
        /// </summary>
        /// <value>
        /// The zoom factor.
        /// </value>
        public double ZoomFactor
        {
            get
            {
                return Get<double>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets if zoomed in.
        /// </summary>
        /// <value>If zoomed in.</value>
        public bool IsZoomedIn
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the muted state.
        /// </summary>
        /// <value><c>true</c> if muted; <c>false</c> otherwise</value>
        public bool IsMuted
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Initializes the playback volume setting.
        /// </summary>
        public void InitializePlaybackVolumeSetting()
        {
            var recordingUserSettings = ServiceLocator.Get<IRecordingUserSettings>();
            // CameraId should be set before this call, because it reads and then writes back the
            // entry for that camera.
            Volume = recordingUserSettings.Volume.ContainsKey(CameraId) ? 
                recordingUserSettings.Volume[CameraId] : DefaultVolume;
        }

        /// <summary>
        /// Creates a new <see cref="ViewFrame"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>A copy of the current instance.</returns>
        public override object Clone()
        {
            // The constructor sets Volume, so cloning also writes DefaultVolume into the user
            // settings for the camera.
            var clone = new PlaybackViewFrame(Id, Version, ServerId);
            clone.UpdateObject(this);
            return clone;
        }

        /// <summary>
        /// A playback frame links to no other frames, so there is nothing to resolve.
        /// </summary>
        internal override void Connect(ViewFrameList viewFrameList)
        {
        }

        /// <summary>
        /// Copies the supplied model into this object
        /// </summary>
        /// <param name="model">The model to get data from</param>
        /// <returns>True if any value has been updated</returns>
        protected override bool UpdateObject(DatabaseModel model)
        {
            // Selection is not copied, and the recordings object is shared by reference.
            var playbackViewFrame = (PlaybackViewFrame)model;
            var changed = base.UpdateObject(playbackViewFrame);
            CameraId = playbackViewFrame.CameraId;
            Volume = playbackViewFrame.Volume;
            ZoomFactor = playbackViewFrame.ZoomFactor;
            IsZoomedIn = playbackViewFrame.IsZoomedIn;
            TiltOrientation = playbackViewFrame.TiltOrientation;
            Clock = playbackViewFrame.Clock;
            // IsMuted is copied after base.UpdateObject and does not count toward the changed
            // flag.
            IsMuted = playbackViewFrame.IsMuted;
            CameraRecordings = playbackViewFrame.CameraRecordings;

            return changed;
        }
    }
}
