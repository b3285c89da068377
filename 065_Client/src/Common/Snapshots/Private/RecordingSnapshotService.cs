namespace Client.Common.Snapshots.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;

    using Client.Common.FrameDecoding;
    using Client.Recordings.Scrubbing.Private;

    using WindowsClientApi.Common;
    using WindowsClientApi.Video.RecordingSnapshot;

    /// <summary>
    /// Fetches recording snapshots from the camera's server (IRecordingSnapshotFacade); the decoded forms go through
    /// the snapshot decoding service. A server that has no frame at the time gives null.
    /// </summary>
    [SingleInstance]
    internal class RecordingSnapshotService : IRecordingSnapshotService
    {
        private readonly IRecordingSnapshotFacade recordingSnapshotFacade;
        private readonly ISnapshotDecodingService snapshotDecodingService;

        public RecordingSnapshotService(IRecordingSnapshotFacade recordingSnapshotFacade, ISnapshotDecodingService snapshotDecodingService)
        {
            this.recordingSnapshotFacade = recordingSnapshotFacade;
            this.snapshotDecodingService = snapshotDecodingService;
        }

        public async Task<SnapshotBitmap> GetSnapshotAsync(
            ServerId serverId,
            int cameraId,
            SnapshotQualityRequestDto snapshotQualityRequest,
            DateTime dateTime,
            bool useDeltaFrames = false,
            CancellationToken ct = default,
            FrameTransformConfiguration frameTransformConfiguration = null)
        {
            var frame = await this.GetEncodedSnapshotAsync(serverId, cameraId, snapshotQualityRequest, dateTime, useDeltaFrames, ct).ConfigureAwait(false);
            return frame == null ? null : this.snapshotDecodingService.DecodeFrame(frame, frameTransformConfiguration);
        }

        /// <summary>
        /// The server's contract takes no direction: the frame is the one the server picks at dateTime (forward);
        /// ensureIFrame asks for a frame made without delta frames.
        /// </summary>
        public Task<SnapshotBitmap> GetSnapshotAsync(
            ServerId serverId,
            int cameraId,
            SnapshotQualityRequestDto snapshotQualityRequest,
            DateTime dateTime,
            bool forward,
            bool ensureIFrame,
            CancellationToken ct = default)
        {
            return this.GetSnapshotAsync(serverId, cameraId, snapshotQualityRequest, dateTime, !ensureIFrame, ct);
        }

        public async Task<SnapshotBitmap> GetSnapshotObsoleteAsync(
            ServerId serverId,
            int cameraId,
            int sequenceId,
            DateTime dateTime,
            bool useDeltaFrames,
            FrameTransformConfiguration frameTransformConfiguration = null)
        {
            var frame = await this.recordingSnapshotFacade.ObsoleteGetFrameAsync(serverId, cameraId, sequenceId, dateTime, useDeltaFrames).ConfigureAwait(false);
            return frame == null ? null : this.snapshotDecodingService.DecodeFrame(ToSnapshotMediaFrame(serverId, cameraId, frame), frameTransformConfiguration);
        }

        public async Task<SnapshotMediaFrame> GetEncodedSnapshotAsync(
            ServerId serverId,
            int cameraId,
            SnapshotQualityRequestDto snapshotQualityRequest,
            DateTime dateTime,
            bool useDeltaFrames,
            CancellationToken ct)
        {
            var frame = await this.recordingSnapshotFacade.GetFrameAsync(serverId, cameraId, snapshotQualityRequest, dateTime, useDeltaFrames, ct).ConfigureAwait(false);
            return frame == null ? null : ToSnapshotMediaFrame(serverId, cameraId, frame);
        }

        public async Task<IEnumerable<SnapshotMediaFrame>> GetEncodedSnapshotsAsync(
            IReadOnlyList<IdDto> cameraIds,
            SnapshotQualityRequestDto snapshotQualityRequest,
            DateTime dateTime,
            bool useDeltaFrames,
            CancellationToken ct)
        {
            var frames = await this.recordingSnapshotFacade.GetFramesAsync(cameraIds, snapshotQualityRequest, dateTime, useDeltaFrames, ct).ConfigureAwait(false);
            return frames?.Where(f => f != null).Select(MediaFrameConverter.To).ToList() ?? new List<SnapshotMediaFrame>();
        }

        private static SnapshotMediaFrame ToSnapshotMediaFrame(ServerId serverId, int cameraId, SnapshotMediaFrameDto frame)
        {
            return new SnapshotMediaFrame(new CameraId(cameraId, serverId), frame.MediaFrames, frame.MediaTypeData);
        }
    }
}
