namespace Client.Common.Snapshots
{
    using System.Collections.Generic;

    using WindowsClientApi.Video.RecordingSnapshot;

    /// <summary>
    /// The encoded frames of one camera's recording snapshot, as the server sent them, to be decoded on the client.
    /// </summary>
    public class SnapshotMediaFrame
    {
        public SnapshotMediaFrame(CameraId cameraId, IList<MediaFrameDto> mediaFrames, IReadOnlyList<byte> mediaTypeData)
        {
            this.CameraId = cameraId;
            this.MediaFrames = mediaFrames;
            this.MediaTypeData = mediaTypeData;
        }

        public CameraId CameraId { get; }

        public IList<MediaFrameDto> MediaFrames { get; }

        public IReadOnlyList<byte> MediaTypeData { get; }
    }
}
