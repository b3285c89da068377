namespace Client.Common.Snapshots
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;

    using Client.Common.FrameDecoding;

    using WindowsClientApi.Common;
    using WindowsClientApi.Video.RecordingSnapshot;

    /// <summary>
    /// Snapshots of recordings: fetched from the server (IRecordingSnapshotFacade) and decoded on the client,
    /// or handed on encoded.
    /// </summary>
    public interface IRecordingSnapshotService
    {
        Task<SnapshotBitmap> GetSnapshotAsync(
            ServerId serverId,
            int cameraId,
            SnapshotQualityRequestDto snapshotQualityRequest,
            DateTime dateTime,
            bool useDeltaFrames = false,
            CancellationToken ct = default,
            FrameTransformConfiguration frameTransformConfiguration = null);

        Task<SnapshotBitmap> GetSnapshotAsync(
            ServerId serverId,
            int cameraId,
            SnapshotQualityRequestDto snapshotQualityRequest,
            DateTime dateTime,
            bool forward,
            bool ensureIFrame,
            CancellationToken ct = default);

        Task<SnapshotBitmap> GetSnapshotObsoleteAsync(
            ServerId serverId,
            int cameraId,
            int sequenceId,
            DateTime dateTime,
            bool useDeltaFrames,
            FrameTransformConfiguration frameTransformConfiguration = null);

        Task<SnapshotMediaFrame> GetEncodedSnapshotAsync(
            ServerId serverId,
            int cameraId,
            SnapshotQualityRequestDto snapshotQualityRequest,
            DateTime dateTime,
            bool useDeltaFrames,
            CancellationToken ct);

        Task<IEnumerable<SnapshotMediaFrame>> GetEncodedSnapshotsAsync(
            IReadOnlyList<IdDto> cameraIds,
            SnapshotQualityRequestDto snapshotQualityRequest,
            DateTime dateTime,
            bool useDeltaFrames,
            CancellationToken ct);
    }
}
