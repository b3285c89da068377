using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Common.Snapshots;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.VideoRedaction.Private.Data.Tooltip;
using Client.Themes;

namespace Client.Recordings.VideoRedaction.Private.Data
{
    /// <summary>
    /// Represents a keyframe in the video redaction timeline.
    /// </summary>
    public class KeyFrame : TimelineIcon
    {
        /// <summary>
        /// Resolved only by the camera-model constructor; stays null when built from stored
        /// identifiers, as does Camera.
        /// </summary>
        private readonly IRecordingSnapshotService recordingSnapshotService;

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyFrame"/> class.
        /// </summary>
        /// <param name="cameraModel">The camera this keyframe belongs to.</param>
        /// <param name="position">The timestamp of the keyframe.</param>
        /// <param name="maskId">The id of the mask this keyframe belongs to.</param>
        public KeyFrame(CameraModel cameraModel, DateTime position, int? maskId) : 
            base(new CameraId(cameraModel), FilterKey, position, ThemeImageConstants.KeyFrameIcon, new Size(12, 12))
        {
            Camera = cameraModel;
            recordingSnapshotService = ServiceResolver.Resolve<IRecordingSnapshotService>();  
            ToolTipViewType = typeof(KeyFrameToolTipView);

            // Mask values look like fractions of the frame: a mask at (0.45, 0.4) sized 0.1 by 0.2
            // spans x 0.45 to 0.55 and y 0.4 to 0.6, centred on the default point.
            MaskPosition = new BindablePoint(0.45, 0.4);
            MaskSize = new BindableSize(0.1, 0.2);
            MaskId = maskId;
        }

        /// <summary>
        /// Initializes a new instance of the KeyFrame class from stored identifiers.
        /// </summary>
        public KeyFrame(int? id, int? version, Telvonex.ClientCommunication.Servers.ServerId serverId, CameraId cameraId, DateTime position)
            : base(id, version, serverId, cameraId, FilterKey, position, Themes.ThemeImageConstants.KeyFrameIcon, new Size(12, 12))
        {
            ToolTipViewType = typeof(KeyFrameToolTipView);
        }

        /// <summary>
        /// Gets the camera this keyframe belongs to.
        /// </summary>
        public CameraModel Camera { get; private set; }

        /// <summary>
        /// Gets the filter key for video redaction keyframes.
        /// </summary>
        public static string FilterKey => "VideoRedactionKeyFrame";

        /// <summary>
        /// Gets the snapshot of what the camera recorded at the timestamp of the keyframe.
        /// </summary>
        public ImageSource Snapshot
        {
            get
            {
                // Returns the cached value; when it is missing, the fetch below only starts and
                // this read still yields null. The new image reaches callers through the Set on
                // the Snapshot property name.
                var snapshot = Get<ImageSource>();
                if (snapshot == null)
                {
                    UpdateSnapshot();
                }

                return snapshot;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the snapshot is still loading.
        /// </summary>
        public bool IsLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the position of the mask in this keyframe.
        /// </summary>
        public Point MaskPosition
        {
            get => Get<Point>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the size of the mask in this keyframe.
        /// </summary>
        public Size MaskSize
        {
            get => Get<Size>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the id of the mask this keyframe belongs to.
        /// </summary>
        public int? MaskId
        {
            get => Get<int?>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this keyframe is the first
        /// keyframe in the mask sequence.
        /// </summary>
        public bool IsStartPoint
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this keyframe is the last
        /// keyframe in the mask sequence.
        /// </summary>
        public bool IsEndPoint
        {
            get => Get<bool>();
            set => Set(value);
        }

        #region Methods

        private void UpdateSnapshot()
        {
            // IsLoading guards against starting a second fetch while one is pending, since every
            // null read of Snapshot calls here.
            if (IsLoading || Camera == null || recordingSnapshotService == null)
            {
                return;
            }

            // Set before Task.Run so that a read arriving before the task starts already sees
            // loading in progress.
            IsLoading = true;
            // Runs off the caller's thread so reading Snapshot never blocks; any fault escaping
            // the try is passed to FailOnFaulted.
            Task.Run(async () =>
            {
                try
                {
                    var snapshot = await recordingSnapshotService.GetSnapshotAsync(
                        Camera.ServerId,
                        Camera.Id.Value,
                        WindowsClientApi.Video.RecordingSnapshot.SnapshotQualityRequestDto.High,
                        Position,
                        preferLocalNeighbors: true);
                    // A null result stores null, so the next read of Snapshot asks again.
                    Set(snapshot?.Bitmap, nameof(Snapshot));
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    // Non-fatal failures are logged and dropped; the snapshot stays null and is
                    // retried on the next read.
                    Log.Info("Unable to fetch keyframe snapshot");
                }
                finally
                {
                    // Cleared in finally so a failed fetch does not leave later fetches blocked
                    // forever.
                    IsLoading = false;
                }
            }).FailOnFaulted();
        }

        #endregion
    }
}
