/*
 * Downloads a stretch of recorded media from a recording server and hands each decoded frame to
 * listeners. StartDownloadAsyncronously stores the request values and runs DownloadRecording on a
 * long-running task. That method asks the playback facade to prepare a stream and maps a refusal
 * onto a StreamErrorCode. Otherwise it feeds raw network bytes into a deserializer whose output is
 * this object, so each frame comes back through Write, which raises FrameReceived. Two stopwatches
 * split the elapsed time between network waiting and listener delivery. A run that returns
 * normally ends by raising DownloadCompleted and clearing IsBusy.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaStreaming;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Playback;

namespace Client.Recording.StreamBuffer.Private
{
    /// <summary>
    /// The class is both the connection and the deserializer's write target, so decoded frames flow
    /// back into Write on the download task's thread.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design"
        , "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable"
        , Justification = "Unlinked CancellationTokenSource managed by garbage collector"
        )]
    internal class ServerConnection : IServerConnection, IWriteFilter<MediaFrame>
    {
        // 15 seconds read timeout, in milliseconds
        const int ReadTimeout = 15 * 1000;

        private readonly ServerInformation serverInformation;
        private readonly IPlaybackFacade playbackFacade;

        /// <summary>
        /// Request values are written by StartDownloadAsyncronously on the caller's thread and read
        /// by DownloadRecording on the background task.
        /// </summary>
        private DateTime startTime;
        private DateTime stopTime;
        private TimeSpan position;
        private int sequenceId;
        /// <summary>
        /// Start time of the newest video or audio frame in the current run. It is null until the
        /// first data frame arrives and is cleared before each read loop.
        /// </summary>
        private DateTime? currentPosition;
        /// <summary>
        /// Volatile because the background task writes it while other threads read it through
        /// RequestStatus.
        /// </summary>
        private volatile StreamErrorCode requestStatus;
        /// <summary>
        /// The network stopwatch runs while waiting for bytes, and the delivery stopwatch runs only
        /// while FrameReceived handlers execute.
        /// </summary>
        private Stopwatch networkStopwatch;
        private Stopwatch deliveryStopwatch;
        private double speedRatio;
        private uint? dataRateLimit;
        private bool isPositionIncluded;

        private object syncBusy = new object();
        /// <summary>
        /// Replaced on every CancelDownload, so a cancelled source is never reused for a later
        /// download.
        /// </summary>
        private CancellationTokenSource cts;
        private bool isBusy;
        /// <summary>
        /// The empty delegate initialisers let both events be raised without a null check when
        /// nobody has subscribed.
        /// </summary>
        private EventHandler<MediaFrameEventArgs> frameReceived = delegate { };
        private EventHandler<DownloadCompletedEventArgs> downloadCompleted = delegate { };

        public ServerConnection(ServerInformation serverInformation)
        {
            this.serverInformation = serverInformation;
            playbackFacade = ServiceLocator.Get<IPlaybackFacade>();
            networkStopwatch = new Stopwatch();
            deliveryStopwatch = new Stopwatch();
            cts = new CancellationTokenSource();
        }

        public event EventHandler<MediaFrameEventArgs> FrameReceived
        {
            add { frameReceived += value; }
            remove { frameReceived -= value; }
        }

        public event EventHandler<DownloadCompletedEventArgs> DownloadCompleted
        {
            add { downloadCompleted += value; }
            remove { downloadCompleted -= value; }
        }

        public StreamErrorCode RequestStatus
        {
            get { return requestStatus; }
        }

        public DateTime StartTime
        {
            get { return startTime; }
        }

        public DateTime StopTime
        {
            get { return stopTime; }
        }

        public TimeSpan Position
        {
            get { return position; }
        }

        public int SequenceId
        {
            get { return sequenceId; }
        }

        public bool IsBusy
        {
            // Both accessors lock syncBusy, so readers on other threads see the flag the task last
            // wrote.
            get { lock (syncBusy) return isBusy; }
            private set { lock (syncBusy) isBusy = value; }
        }

        public void StartDownloadAsyncronously(
            int sequenceId
            , DateTime startTime
            , DateTime stopTime
            , TimeSpan position
            , bool includePosition = true
            , double speedRatio = 1
            , uint? dataRateLimit = null
            )
        {
            // Non-UTC times are relabelled as UTC rather than converted; see SpecifyUtc.
            this.startTime = SpecifyUtc(startTime, "Start time");
            this.stopTime = SpecifyUtc(stopTime, "Stop time");
            this.sequenceId = sequenceId;
            this.position = position;
            this.speedRatio = speedRatio;
            this.dataRateLimit = dataRateLimit;
            this.isPositionIncluded = includePosition;
            // The status stays CommunicationError until the stream is prepared, so a caller
            // polling during preparation does not see None.
            this.requestStatus = StreamErrorCode.CommunicationError;
            // The lambda reads the cts field only when the task runs, so it uses whichever token
            // source is current at that moment.
            LongRunningTask.Run(() => DownloadRecording(cts.Token)).FailOnFaulted();
        }

        public void Write(MediaFrame mediaFrame)
        {
            // Only video and audio frames advance currentPosition; media type (header) frames are
            // logged but do not move it.
            if (mediaFrame.MajorFormat == MajorFormat.VideoData ||
                mediaFrame.MajorFormat == MajorFormat.AudioData)
            {
                if (!currentPosition.HasValue)
                {
                    Log.Debug(
                        "First data frame has time {0:yyyy-MM-dd HH:mm:ss.fffffff} ({1})."
                        , mediaFrame.StartTime
                        , mediaFrame.StartTime.Kind
                        );
                }

                currentPosition = mediaFrame.StartTime;
            }

            // Video and audio headers arrive as media type frames.
            if (mediaFrame.MajorFormat == MajorFormat.MediaType)
            {
                Log.Debug("Got header frame, {0}.", mediaFrame.MajorFormat);
            }

            // Network time is paused while listeners run, so handler time is counted only by the
            // delivery stopwatch. The finally makes sure delivery timing stops even if a handler
            // throws.
            networkStopwatch.Stop();
            try
            {
                deliveryStopwatch.Start();
                frameReceived(this, new MediaFrameEventArgs(mediaFrame));
            }
            finally
            {
                deliveryStopwatch.Stop();
            }

            networkStopwatch.Start();
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void CancelDownload()
        {
            // The running download keeps the old, now cancelled token and checks it between reads;
            // later downloads get a fresh token.
            cts.Cancel();
            cts = new CancellationTokenSource();
        }

        protected void DownloadRecording(CancellationToken ct)
        {
            IsBusy = true;
            Log.Debug(
                "Starting to download recording for time {0:yyyy-MM-dd HH:mm:ss.fffffff} ({1}), position offset is {2}."
                , startTime + position
                , startTime.Kind
                , position
                );

            // Convert.ToInt32 throws OverflowException for limits above int.MaxValue; a limit of
            // 2048 passes through as 2048.
            int? dataRateLimitKbps = dataRateLimit.HasValue
                                         ? Convert.ToInt32(dataRateLimit, CultureInfo.InvariantCulture)
                                         : (int?)null;

            var request = new PlaybackStreamRequestDto(
                          (Guid)serverInformation.ServerId
                          , sequenceId
                          , startTime
                          , stopTime
                          , position
                          , isPositionIncluded
                          , speedRatio
                          , TimeSpan.FromSeconds(0)
                          , dataRateLimitKbps
                          , true
                          );

            PreparedStreamResultDto preparedStreamResult;
            try
            {
                Task<PreparedStreamResultDto> prepareStream = playbackFacade.PreparePlaybackStreamAsync(request, ct);
                // Result blocks this task until preparation finishes, and any failure arrives
                // wrapped in an AggregateException.
                preparedStreamResult = prepareStream.Result;
            }
            catch (AggregateException ex)
            {
                // Communication failures and cancellation become an UnknownError result, so they
                // go through the failure branch below. Any other inner exception is rethrown after
                // logging, without DownloadCompleted being raised.
                if (ex.InnerException is System.ServiceModel.CommunicationException)
                {
                    Log.Warn("CommunicationException occurred while preparing stream");
                    preparedStreamResult = new PreparedStreamResultDto(PreparedStreamStatusDto.UnknownError, ModeDto.Playback);
                }
                else if (ex.InnerException is OperationCanceledException)
                {
                    Log.Warn("OperationCanceledException occurred while preparing stream");
                    preparedStreamResult = new PreparedStreamResultDto(PreparedStreamStatusDto.UnknownError, ModeDto.Playback);
                }
                else
                {
                    Log.Warn("Unexpected exception thrown from PreparePlaybackStreamAsync. " + ex);
                    throw;
                }
            }

            if (preparedStreamResult.Status != PreparedStreamStatusDto.Ok)
            {
                // Maps each refusal reason onto the matching StreamErrorCode; unlisted statuses
                // become UnknownError.
                switch (preparedStreamResult.Status)
                {
                    case PreparedStreamStatusDto.AuthorizationFailed:
                        requestStatus = StreamErrorCode.AuthorizationFailed;
                        break;
                    case PreparedStreamStatusDto.CameraNotFound:
                        requestStatus = StreamErrorCode.CameraNotFound;
                        break;
                    case PreparedStreamStatusDto.RecordingNotFound:
                        requestStatus = StreamErrorCode.RecordingNotFound;
                        break;
                    case PreparedStreamStatusDto.IsInMaintenance:
                        requestStatus = StreamErrorCode.Maintenance;
                        break;
                    case PreparedStreamStatusDto.VideoChannelNotLicensed:
                        requestStatus = StreamErrorCode.VideoChannelNotLicensed;
                        break;
                    default:
                        requestStatus = StreamErrorCode.UnknownError;
                        break;
                }

                // Report the failure as a CommunicationException
                var downloadCompletedArgs = new DownloadCompletedEventArgs(new System.ServiceModel.CommunicationException(requestStatus.ToString()), ct.IsCancellationRequested);
                // Listeners get the mapped status as a CommunicationException message, plus
                // whether the token had been cancelled by then.
                downloadCompleted(this, downloadCompletedArgs);
                IsBusy = false;
                return;
            }

            Guid recordingToken = preparedStreamResult.StreamId;
            // None is set only once the server has issued a stream id.
            requestStatus = StreamErrorCode.None;
            Log.Debug("Got recording URI, {0}", recordingToken);

            // Connects to the server's streaming port using the prepared stream id; each read
            // waits at most 15 seconds.
            var mediaFrameReader = new MediaFrameNetworkReader(serverInformation.IPAddress.ToString(), serverInformation.ServerStreamingPort, recordingToken.ToString())
            {
                ReadTimeout = TimeSpan.FromMilliseconds(ReadTimeout)
            };
            var deserializer = new MediaFrameDeserializer { Output = this };
            deserializer.Start();
            Exception caughtException = null;
            Log.Info("Starting to read frames...");

            // Both stopwatches and currentPosition are reset per run, so the speed figures and the
            // first-frame log cover only this download.
            networkStopwatch.Reset();
            deliveryStopwatch.Reset();
            networkStopwatch.Start();
            currentPosition = null;

            try
            {
                mediaFrameReader.Start();
                var buffer = new byte[20000];
                int bytesRead;
                // Cancellation is checked only after a read returns, so bytes from that last read
                // are discarded. A read that waits for data is bounded by the read timeout.
                while ((bytesRead = mediaFrameReader.Read(buffer, 0, buffer.Length)) != 0 && !ct.IsCancellationRequested)
                {
                    deserializer.Write(buffer, bytesRead);
                }
            }
            catch (WebException e)
            {
                Log.Error("Download from server caused an exception, {0}, aborting download.", e);
                caughtException = e;
                requestStatus = StreamErrorCode.CommunicationError;
            }
            catch (IOException e)
            {
                Log.Error("Download from server caused an exception, {0}, aborting download.", e);
                caughtException = e;
                requestStatus = StreamErrorCode.CommunicationError;
            }

            networkStopwatch.Stop();
            if (currentPosition.HasValue)
            {
                // Media time covered versus wall time. Example: start 10:00:00, position 30 s,
                // last frame 10:02:00 gives 90,000 ms. Over 30,000 ms of network time that is 3x.
                // Zero delivery time divides a double by zero and logs infinity rather than
                // throwing.
                var dataPeriod = currentPosition.Value - (startTime + position);
                var rateVsNetwork = dataPeriod.TotalMilliseconds / networkStopwatch.ElapsedMilliseconds;
                var rateVsDelivery = dataPeriod.TotalMilliseconds / deliveryStopwatch.ElapsedMilliseconds;
                Log.Info(
                    "Download speed is {0}x/{1}x realtime.",
                    rateVsNetwork,
                    rateVsDelivery
                    );
            }

            // Reader and deserializer are stopped before completion is reported, so no further
            // frames reach Write afterwards.
            mediaFrameReader.Stop();
            deserializer.Stop();
            if (ct.IsCancellationRequested)
            {
                Log.Debug("Aborting download due to cancellation.");
            }
            else
            {
                Log.Debug("Download of recording complete.");
            }

            // On a normal finish caughtException is null, and the flag says whether the loop ended
            // because of cancellation.
            downloadCompleted(this, new DownloadCompletedEventArgs(caughtException, ct.IsCancellationRequested));
            IsBusy = false;
        }

        private static DateTime SpecifyUtc(DateTime dateTime, string description)
        {
            if (dateTime.Kind != DateTimeKind.Utc)
            {
                Log.Warn("{0} must be explicitly set to UTC, found {1}. Time: {2:yyyy-MM-dd HH:mm:ss.fffffff}",
                description, dateTime.Kind, dateTime);

                // SpecifyKind keeps the ticks and only changes the kind: a Local 08:00 becomes
                // 08:00 UTC, with no offset applied.
                return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            }
            return dateTime;
        }
    }
}
