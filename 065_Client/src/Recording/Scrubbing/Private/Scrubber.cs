/*
 * Fetches recording snapshots for one camera as the scrubbing position moves, with at most one
 * request in flight, and always catches up to the newest requested time. The constructor used
 * decides the output: the first gives decoded bitmaps through frameRequestCompleted, the second
 * gives encoded media frames, and performDecoding selects the service call to match. Each public
 * Get method records the requested time and returns at once if a fetch is already running.
 * Otherwise it fetches, delivers the frame, and fetches again while lastRequestTime has moved on.
 */
namespace Client.Recording.Scrubbing.Private
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Client.Common.Snapshots;
    using WindowsClientApi.Video.RecordingSnapshot;

    public class Scrubber : IScrubber
    {
        private readonly int cameraId;
        private readonly Action<SnapshotBitmap> frameRequestCompleted;
        private readonly Action<SnapshotMediaFrame> encodedFrameRequestCompleted;
        private readonly IRecordingSnapshotService recordingSnapshotService;
        private readonly ServerId serverId;
        private readonly bool performDecoding;
        /// <summary>
        /// Time of the last delivered frame. It keeps its default value until a snapshot arrives.
        /// </summary>
        private DateTime lastRequestCompletedTime;
        private int lastSequenceId;
        /// <summary>
        /// Set while a fetch loop runs. Calls made during that time only update lastRequestTime and
        /// lastSequenceId for the loop to pick up.
        /// </summary>
        private bool isSnapshotRequestOngoing;
        private DateTime lastRequestTime = DateTime.MinValue;

        public Scrubber(ServerId serverId, int cameraId, Action<SnapshotBitmap> frameRequestCompleted, IRecordingSnapshotService recordingSnapshotService)
        {
            this.serverId = serverId;
            this.cameraId = cameraId;
            this.frameRequestCompleted = frameRequestCompleted;
            this.recordingSnapshotService = recordingSnapshotService;
            this.performDecoding = true;
        }

        public Scrubber(ServerId serverId, int cameraId, Action<SnapshotMediaFrame> encodedFrameRequestCompleted, IRecordingSnapshotService recordingSnapshotService)
        {
            this.serverId = serverId;
            this.cameraId = cameraId;
            this.encodedFrameRequestCompleted = encodedFrameRequestCompleted;
            this.recordingSnapshotService = recordingSnapshotService;
            this.performDecoding = false;
        }

        public async Task GetFrameObsoleteAsync(int sequenceId, DateTime time, bool useDeltaFrames)
        {
            // This path needs the bitmap callback, which only the first constructor sets.
            Parameter.RequiresNotNull(this.frameRequestCompleted);

            // Stored before the ongoing check so a running loop sees the newer time and sequence
            // id.
            this.lastRequestTime = time;
            this.lastSequenceId = sequenceId;

            if (this.isSnapshotRequestOngoing)
            {
                return;
            }

            this.isSnapshotRequestOngoing = true;

            try
            {
                await this.GetFrameObsoleteInternalAsync(sequenceId, time, useDeltaFrames);
            }
            finally
            {
                // The finally block clears the flag even when the loop throws, so later calls can
                // start a new fetch.
                this.isSnapshotRequestOngoing = false;
            }
        }

        public async Task GetFrameAsync(DateTime time, bool useDeltaFrames)
        {
            this.lastRequestTime = time;

            if (this.isSnapshotRequestOngoing)
            {
                return;
            }

            this.isSnapshotRequestOngoing = true;

            try
            {
                await this.GetFrameInternalAsync(time, useDeltaFrames, CancellationToken.None);
            }
            finally
            {
                this.isSnapshotRequestOngoing = false;
            }
        }

        public DateTime GetLastRequestCompletedTime()
        {
            return this.lastRequestCompletedTime;
        }

        private async Task GetFrameObsoleteInternalAsync(int sequenceId, DateTime time, bool useDeltaFrames)
        {
            try
            {
                var snapshot = await this.recordingSnapshotService.GetSnapshotObsoleteAsync(this.serverId, this.cameraId, sequenceId, time, useDeltaFrames);

                if (snapshot != null)
                {
                    this.frameRequestCompleted(snapshot);
                    // The completed time advances only when a snapshot is returned. A null result
                    // or a communication error leaves it unchanged.
                    this.lastRequestCompletedTime = time;
                }
            }
            catch (CommunicationException ex)
            {
                Log.Warn($"Unable to communicate with server. {ex}");
            }

            // Catching up reuses the first call's delta flag. For example, if calls for 12:00:05
            // and 12:00:09 arrive while 12:00:00 is in flight, the next fetch uses 12:00:09 with
            // the last stored sequence id.
            if (this.lastRequestTime != time)
            {
                await this.GetFrameObsoleteInternalAsync(this.lastSequenceId, this.lastRequestTime, useDeltaFrames);
            }
        }

        private async Task GetFrameInternalAsync(DateTime time, bool useDeltaFrames, CancellationToken ct)
        {
            try
            {
                // The flag set by the constructor picks the decoded or encoded request, and each
                // branch calls only the callback that constructor assigned.
                if (this.performDecoding)
                {
                    var snapshot = await this.recordingSnapshotService.GetSnapshotAsync(this.serverId, this.cameraId, SnapshotQualityRequestDto.Low, time, useDeltaFrames, ct);

                    if (snapshot != null)
                    {
                        this.frameRequestCompleted(snapshot);
                        this.lastRequestCompletedTime = time;
                    }
                }
                else
                {
                    var snapshot = await this.recordingSnapshotService.GetEncodedSnapshotAsync(this.serverId, this.cameraId, SnapshotQualityRequestDto.Low, time, useDeltaFrames, ct);

                    if (snapshot != null)
                    {
                        this.encodedFrameRequestCompleted(snapshot);
                        this.lastRequestCompletedTime = time;
                    }
                }
            }
            catch (CommunicationException ex)
            {
                Log.Warn($"Unable to communicate with server. {ex}");
            }

            // Repeats with the newest requested time until a fetch finishes with no newer request
            // waiting.
            if (this.lastRequestTime != time)
            {
                await this.GetFrameInternalAsync(this.lastRequestTime, useDeltaFrames, ct);
            }
        }
    }
}
