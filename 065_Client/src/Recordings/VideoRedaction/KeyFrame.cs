namespace Client.Recordings.VideoRedaction
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Components.Fonts;
    using Client.Common;
    using Client.Common.Cameras.Data;
    using Client.Common.Snapshots;
    using Client.Common.UI;
    using Client.Common.UI.Controls.TimeLine;
    using Client.Recordings.VideoRedaction.Private.Data.Tooltip;
    using Client.Themes;
    using WindowsClientApi.Video.RecordingSnapshot;

    /// <summary>
    /// Timeline marker for one keyframe of a masking box. Position and Size are fractions of the
    /// frame (0 to 1), with position taken as the box's left/top edge, as the resize and clamp code
    /// elsewhere treats it. The preview snapshot is fetched lazily on first read.
    /// </summary>
    public class KeyFrame : TimelineIcon
    {
        private readonly IRecordingSnapshotService recordingSnapshotService;

        /// <summary>
        /// Constructs a new local <see cref="KeyFrame"/>.
        /// </summary>
        /// <param name="themeImageCache">The theme image cache.</param>
        /// <param name="recordingSnapshotService">The snapshot service.</param>
        /// <param name="cameraModel">The camera.</param>
        /// <param name="position">The position.</param>
        /// <param name="boundingBoxId">The bounding box id.</param>
        public KeyFrame(IThemeImageCache themeImageCache, IRecordingSnapshotService recordingSnapshotService, CameraModel cameraModel, DateTime position, int? boundingBoxId)
            : base(new CameraId(cameraModel), FilterKey, position, themeImageCache.GetCachedImage(Themes.StyleKeys.AcsImageKeys.KeyFrameIcon), new Size(12, 12), TimelineIcons.DiamondIconUnicodeString)
        {
            this.recordingSnapshotService = recordingSnapshotService;
            this.Camera = cameraModel;

            this.ToolTipViewType = typeof(KeyFrameToolTipView);
            // With the default size below, the box is centred in the frame: 0.45 + 0.1 / 2 = 0.5
            // and 0.4 + 0.2 / 2 = 0.5.
            this.BoundingBoxPosition = new BindablePoint(0.45, 0.4);
            this.Size = new BindableSize(0.1, 0.2);
            this.BoundingBoxId = boundingBoxId;
        }

        /// <summary>
        /// Constructs a new KeyFrame.
        /// </summary>
        /// <param name="themeImageCache">The theme image cache.</param>
        /// <param name="id">The id.</param>
        /// <param name="version">The version.</param>
        /// <param name="serverId">The server id.</param>
        /// <param name="cameraId">The camera id.</param>
        /// <param name="position">The position.</param>
        public KeyFrame(IThemeImageCache themeImageCache, int? id, int? version, ServerId serverId, CameraId cameraId, DateTime position)
            : base(id, version, serverId, cameraId, FilterKey, position, themeImageCache.GetCachedImage(Themes.StyleKeys.AcsImageKeys.KeyFrameIcon), new Size(12, 12), TimelineIcons.DiamondIconUnicodeString)
        {
            this.ToolTipViewType = typeof(KeyFrameToolTipView);
        }

        /// <summary>
        /// Gets the camera.
        /// </summary>
        public CameraModel Camera { get; private set; }

        /// <summary>
        /// Gets the filter key.
        /// </summary>
        public static string FilterKey => "VideoRedactionKeyFrame";

        /// <summary>
        /// Gets the snapshot.
        /// </summary>
        public ImageSource Snapshot
        {
            get
            {
                // On first read this returns null while the fetch starts in the background. The
                // bitmap is stored under the Snapshot key, so later reads return it. If the fetch
                // fails or yields null, every read starts a new fetch.
                ImageSource snapshot = this.Get<ImageSource>(nameof(this.Snapshot));
                if (snapshot is null)
                {
                    this.UpdateSnapshot();
                }

                return snapshot;
            }
        }

        ///<summary> Gets or sets if the keyframe is selected </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets if the keyframe is loading.
        /// </summary>
        public bool IsLoading
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets the bounding box center position.
        /// </summary>
        public Point BoundingBoxPosition
        {
            get => this.Get<Point>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets the bounding box size in percentage.
        /// </summary>
        public Size Size
        {
            get => this.Get<Size>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets the bounding box id.
        /// </summary>
        public int? BoundingBoxId
        {
            get => this.Get<int?>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets a bool if the keyframe is the start.
        /// </summary>
        public bool IsStartPoint
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets a bool if the keyframe is the end.
        /// </summary>
        public bool IsEndPoint
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        private void UpdateSnapshot()
        {
            // Repeated reads while a fetch is in flight must not start overlapping requests.
            if (this.IsLoading || this.Camera == null || this.recordingSnapshotService == null)
            {
                return;
            }

            this.IsLoading = true;
            // Runs off the calling thread so a binding reading Snapshot is never blocked by the
            // service call.
            _ = Task.Run(async () =>
            {
                try
                {
                    var snapshotBitmap = await this.recordingSnapshotService.GetSnapshotAsync(this.Camera.ServerId, this.Camera.Id.Value, SnapshotQualityRequestDto.Low, this.Position, true, true).ConfigureAwait(false);
                    this.Set(snapshotBitmap?.Bitmap, nameof(this.Snapshot));
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Info("Unable to fetch keyframe snapshot");
                }
                finally
                {
                    // Cleared in finally so that a failed fetch does not block every later
                    // attempt.
                    this.IsLoading = false;
                }
            }).CrashOnFaulted();
        }
    }
}
