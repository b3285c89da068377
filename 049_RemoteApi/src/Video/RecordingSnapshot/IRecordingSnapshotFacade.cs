/*
 * Declares the calls that read frames from a camera's recordings at a given time, and the quality
 * levels they can ask for. ObsoleteGetFrameAsync picks by sequence id, GetFrameAsync by quality,
 * GetFramesAsync serves several cameras at once, and GetSnapshotFramesAsync takes a list of
 * requests.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.RecordingSnapshot
{
    [ServiceContract]
    public interface IRecordingSnapshotFacade
    {
        /// <summary>
        /// Unlike GetFrameAsync, it takes a sequenceId instead of a quality and has no cancellation
        /// token.
        /// </summary>
        Task<SnapshotMediaFrameDto> ObsoleteGetFrameAsync(
            ServerIdDto serverId,
            int cameraId,
            int sequenceId,
            DateTime dateTime,
            bool useDeltaFrames);

        Task<SnapshotMediaFrameDto> GetFrameAsync(
            ServerIdDto serverId,
            int cameraId,
            SnapshotQualityRequestDto snapshotQualityRequest,
            DateTime dateTime,
            bool useDeltaFrames,
            CancellationToken ct);

        Task<IEnumerable<SnapshotMediaFrameDto>> GetFramesAsync(
            IEnumerable<IdDto> cameraIds, 
            SnapshotQualityRequestDto snapshotQualityRequest, 
            DateTime dateTime, 
            bool useDeltaFrames, 
            CancellationToken ct);

        /// <summary>
        /// One result per camera that has a frame at the requested time.
        /// </summary>
        Task<IReadOnlyList<SnapshotMediaFrameDto>> GetSnapshotFramesAsync(
            IReadOnlyList<SnapshotRequestDto> requests,
            CancellationToken ct);
    }

    /// <summary>
    /// Has no DataContract attribute; the members after HighestAvailable get implicit numbers: High
    /// 1, Medium 2, Low 3 and LowestAvailable 4.
    /// </summary>
    public enum SnapshotQualityRequestDto
    {
        HighestAvailable = 0,
        High,
        Medium,
        Low,
        LowestAvailable,

        // The scrubbing service's name for the best quality.
        Highest = HighestAvailable,

        // The timeline tooltip's name for the best quality.
        ExtremelyHigh = HighestAvailable
    }
}
