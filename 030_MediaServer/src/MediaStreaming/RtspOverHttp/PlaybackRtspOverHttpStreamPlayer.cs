/*
 * Plays back a stored recording as a stream of RTSP packets. The constructor reads the recording's
 * start and stop times and builds a chain: the file reader feeds a filter thread, which passes
 * frames through a pre-roller and a conversion filter into a splitter. The splitter first feeds
 * only the header parser; GetSdpData runs the chain once to parse headers, stops it, and then
 * attaches the tempo filter, which writes into the RTSP write filter and the packet buffer that
 * Read drains. Start and Stop block on events that the filter thread's Started and Stopped
 * handlers signal. When the thread stops at the end of one file, the Stopped handler either sends
 * end-of-media or restarts at the next file.
 */
using Telvonex.Core.Exceptions;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.MediaStreaming;
using AcsCore.MediaFileFormat;
using MediaServer.MediaStreaming.Filters;
using Server.Common;
using Server.Common.TimeHandling;
using Server.Common.Transactions;
using Server.Video.Recording;
using System;
using System.Linq;
using System.Threading;
using MediaServer.Sdp;
using MediaServer.Rtsp;
using Server.Video.Recording.Private.Adapters.Persistence;
using CA.Core.Text;
using System.Collections.Generic;
using Server.Video.Recording.TimeUtility;
using System.Runtime.CompilerServices;

namespace MediaServer.MediaStreaming.RtspOverHttp
{
    public class PlaybackRtspOverHttpStreamPlayer : MediaFrameStreamPlayer
    {
        /// <summary>
        /// Start and Stop set this on the caller's thread, and the filter thread's Started and
        /// Stopped handlers set it too. Stop and Dispose read it to decide whether the thread still
        /// needs interrupting.
        /// </summary>
        private enum FilterState
        {
            Started,
            Starting,
            Stopping,
            Stopped
        }

        private static readonly TimeSpan TempoBufferInSecs = TimeSpan.FromSeconds(0.5);

        /// <summary>
        /// Auto-reset signals from the filter thread to callers. headersParsed is waited on for up
        /// to 10 s in GetSdpData, the started signal for up to 15 s in Start, and the stopped
        /// signal for up to 15 s in Stop.
        /// </summary>
        private readonly AutoResetEvent headersParsed = new AutoResetEvent(false);
        private readonly AutoResetEvent mediaFrameFilterThreadStarted = new AutoResetEvent(false);
        private readonly AutoResetEvent mediaFrameFilterThreadStopped = new AutoResetEvent(false);
        private readonly DateTime recordingStopTime;
        private readonly bool hasAudioAccess;
        private readonly IRecordingService recordingService;
        private readonly IRecordingRepository recordingRepository;
        private readonly IDatabase database;
        private readonly RecordingId recordingId;
        private readonly HeaderFrameParser headerFrameParser;
        private readonly MediaFrameFilterThread mediaFrameFilterThread;
        private readonly TempoFilter mediaFrameOutput;
        private readonly MediaFrameToRtspWriteFilter mediaFrameToRtspFilter;
        private readonly RtspFrameBuffer mediaFrameOutputBuffer;

        private bool disposed;
        private DateTime recordingStartTime;
        private MultipleFileReader mediaFileReader;
        private FilterState filterState = FilterState.Stopped;
        private FileVO currentFileVO;
        /// <summary>
        /// True when the interval loaded into the reader ends with the recording's last file in
        /// range. The Stopped handler uses it to choose between sending end-of-media and moving on
        /// to the next file.
        /// </summary>
        private bool isLastRecordingBlock;
        private SdpSessionDescription sessionDescription;
        /// <summary>
        /// These two flags are written from the filter thread's event handlers and read on the
        /// caller's thread.
        /// </summary>
        private volatile bool hasErrorOccurred;
        private volatile bool isGettingSdpData;
        private MediaFrameStreamSplitter splitter;
        private AudioEncoding audioEncoding;
        private VideoEncoding videoEncoding;

        public PlaybackRtspOverHttpStreamPlayer(
            IRecordingService recordingService,
            IRecordingRepository recordingRepository,
            IDatabase database,
            ITimeService timeService,
            RecordingId recordingId,
            bool hasAudioAccess)
        {
            Log.Debug($"PlaybackRtspOverHttpStreamPlayer Create");
            this.recordingService = recordingService;
            this.recordingRepository = recordingRepository;
            this.database = database;
            this.recordingId = recordingId;
            this.hasAudioAccess = hasAudioAccess;

            using (var session = database.Legacy.BeginReadSession())
            {
                var recording = recordingRepository.TryGetRecording(recordingId, session);
                if (recording == null)
                {
                    throw new ServerException($"Could not find {recordingId}");
                }
                this.recordingStartTime = recording.StartTime;
                this.recordingStopTime = recording.StopTime;
                // Offsets in seconds from the recording start. For a recording with no stop time,
                // the length is measured up to now. For example, a start of 10:00:00 and a current
                // time of 10:05:30 give 330.
                MaxStopTime = recording.StopTime == RecordingVO.NoStopTime
                    ? timeService.UtcNow.Subtract(recordingStartTime).TotalSeconds
                    : this.recordingStopTime.Subtract(recordingStartTime).TotalSeconds;
            }
            this.StartTime = 0;
            this.StopTime = MaxStopTime;

            // Frames written to mediaFrameOutput are paced by the tempo filter, turned into RTSP
            // packets by the write filter and queued in this buffer.
            mediaFrameOutputBuffer = new RtspFrameBuffer(5);
            mediaFrameToRtspFilter = new MediaFrameToRtspWriteFilter(mediaFrameOutputBuffer);
            mediaFrameOutput = new TempoFilter(mediaFrameToRtspFilter, TempoBufferInSecs);

            headerFrameParser = new HeaderFrameParser();
            headerFrameParser.HeaderFramesParsed += HeaderFrameParserHeaderFramesParsed;

            // The thread is only created and wired here; it first runs when Start is called.
            mediaFrameFilterThread = SetupFilters();
            mediaFrameFilterThread.Stopped += FilterThreadStopped;
            mediaFrameFilterThread.Started += FilterThreadStarted;
            mediaFrameFilterThread.ErrorOccurred += FilterThreadErrorOccurred;
        }

        public override double Speed
        {
            get => mediaFrameOutput.Speed;
            set => mediaFrameOutput.Speed = value;
        }

        public override bool Pull
        {
            get => mediaFrameOutput.Pull;
            set => mediaFrameOutput.Pull = value;
        }

        public override bool HasAudioAccess => hasAudioAccess;

        public override uint VideoFrequency => (uint)SdpDescriptionBuilder.VideoFrequency;

        /// <summary>
        /// Stays 0 until the header parser has reported audio information.
        /// </summary>
        public override uint AudioSampleFrequency => headerFrameParser.AudioInformation?.SampleFrequency ?? 0;

        public override VideoEncoding VideoEncoding => headerFrameParser.VideoInformation.VideoEncoding;

        public override void Start()
        {
            Log.Debug("Start");

            if (disposed)
            {
                Log.Debug($"Start: Disposed.");
                return;
            }

            try
            {
                // StartTime and StopTime are offsets from the recording start, so they are turned
                // into absolute times here. An out-of-range interval throws a ServerException,
                // which the general catch below turns into an error.
                PrepareFileReader(mediaFileReader, recordingStartTime.AddSeconds(StartTime), recordingStartTime.AddSeconds(StopTime));
                hasErrorOccurred = false;
                filterState = FilterState.Starting;
                mediaFrameFilterThread.Start();

                Log.Debug($"Start: Wait.");
                // On timeout this returns and leaves filterState at Starting. Reset makes sure no
                // leftover signal carries into the next Start.
                if (!mediaFrameFilterThreadStarted.WaitOne(15000))
                {
                    Log.Warn($"Start: Wait timeout.");
                    return;
                }
                mediaFrameFilterThreadStarted.Reset();
                Log.Debug($"Start: Wait done.");
            }
            catch (ObjectDisposedException ex)
            {
                Log.Debug($"Start: Wait Exception.");
                Log.Warn($"Start: {ex.Message}");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not start playback for {recordingId}: {ex.Message}");
                hasErrorOccurred = true;
                // While GetSdpData is probing, a failure is reported through hasErrorOccurred and
                // a null result instead of an end-of-media packet.
                if (!isGettingSdpData)
                {
                    SendByePacket();
                }
            }
        }

        public override void Stop()
        {
            // Repeated calls, such as one from the error handler and one from a caller, interrupt
            // the thread only once.
            if (filterState == FilterState.Stopped || filterState == FilterState.Stopping)
            {
                Log.Debug($"Stop: Already stopped. Filterstate={filterState}");
                return;
            }

            Log.Debug($"Stop: Filterstate={filterState}");
            // The state must read Stopping before the interrupt. FilterThreadStopped signals the
            // waiting event only in that state.
            filterState = FilterState.Stopping;
            mediaFrameFilterThread.Interrupt();

            try
            {
                // After Dispose the events are closed, so waiting on them would throw.
                if (disposed)
                {
                    Log.Debug("Stop: Disposed.");
                    return;
                }
                Log.Debug("Stop: Wait.");
                if (!mediaFrameFilterThreadStopped.WaitOne(15000))
                {
                    Log.Debug("Stop: Wait timeout.");
                    return;
                }
                Log.Debug("Stop: Wait done.");
            }
            catch (ObjectDisposedException ex)
            {
                Log.Debug("Stop: Wait Exception.");
                Log.Warn($"Stop: {ex.Message}");
            }
        }

        public override RtspPacket Read()
        {
            return mediaFrameOutputBuffer.Read();
        }

        /// <summary>
        /// The response is queued in the same buffer that Read returns packets from.
        /// </summary>
        public override void Write(RtspResponse response)
        {
            mediaFrameOutputBuffer.Write(response);
        }

        /// <summary>
        /// The result is cached after the first success. isGettingSdpData stops Start from sending
        /// end-of-media on failure and makes the Stopped handler simply clear the flag. The chain
        /// then runs only long enough for the header parser to raise its event, or for up to 10 s.
        /// </summary>
        public override SdpSessionDescription GetSdpData(string serverAddress)
        {
            Log.Debug($"GetSdpData");

            if (sessionDescription != null)
            {
                return sessionDescription;
            }

            isGettingSdpData = true;
            Start();
            if (hasErrorOccurred)
            {
                isGettingSdpData = false;
                return null;
            }

            try
            {
                if (!headersParsed.WaitOne(10000))
                {
                    Stop();
                    return null;
                }
            }
            catch (ObjectDisposedException ex)
            {
                Log.Warn($"GetSdpData: {ex.Message}");
                return null;
            }
            Log.Debug($"GetSdpData: Done.");

            Stop();

            // Audio and video outputs are attached only after probing, so frames read while
            // parsing headers never reach the RTSP output. Both formats go to the same tempo
            // filter.
            splitter.AddOutput(MajorFormat.Audio, mediaFrameOutput);
            splitter.AddOutput(MajorFormat.Video, mediaFrameOutput);

            // The session duration comes from MaxStopTime, which for a recording still in
            // progress is measured up to the time the player was created.
            sessionDescription = SdpDescriptionBuilder.BuildSdpSessionDescription(serverAddress, TimeSpan.FromSeconds(MaxStopTime));
            sessionDescription.SessionName = "Playback Media Presentation";
            sessionDescription.AddMediaDescription(headerFrameParser.BuildVideoDescription());
            if (hasAudioAccess)
            {
                sessionDescription.AddMediaDescription(headerFrameParser.BuildAudioDescription());
            }
            // A missing audio header leaves audioEncoding at 0. SendByePacket then marks
            // end-of-media for video only.
            audioEncoding = headerFrameParser.AudioInformation?.AudioEncoding ?? 0;
            videoEncoding = headerFrameParser.VideoInformation?.VideoEncoding ?? 0;
            // This needs the encodings set just above, because the payload ids are derived from
            // them.
            InitRtspFilter(recordingStartTime);
            return sessionDescription;
        }

        public override uint GetTimestampOfFirstMediaPacket(double timeInSec, int frequency)
        {
            return mediaFrameToRtspFilter.Timestamp(timeInSec, frequency);
        }

        /// <summary>
        /// Packets already queued are dropped. A paused player with no new start time resumes where
        /// it was. Otherwise playback moves to the given offset, or to 0; for example, 12.5 moves
        /// the tempo filter to 12.5 s after the recording start. StopTime keeps its previous value
        /// unless a stop time is passed.
        /// </summary>
        public override void PreparePlay(double? startTimeSec, double? stopTimeSec)
        {
            mediaFrameOutputBuffer.Reset();
            if (IsPaused && !startTimeSec.HasValue)
            {
                Log.Debug("PreparePlay from Paused");
                mediaFrameOutput.PreparePaused();
                return;
            }
            else
            {
                if (startTimeSec.HasValue)
                {
                    StartTime = (double)startTimeSec;
                }
                else
                {
                    StartTime = 0;
                }
                Log.Debug("PreparePlay: StartTime = {0}", StartTime);
                mediaFrameOutput.PreparePausedAndMoved(recordingStartTime.AddSeconds(StartTime));
            }
            if (stopTimeSec.HasValue)
            {
                StopTime = (double)stopTimeSec;
            }
        }

        public override void Shutdown()
        {
            mediaFrameOutputBuffer.Shutdown();
        }

        public override ushort NextSequenceNumber(MajorFormat mediaFormat)
        {
            return mediaFrameToRtspFilter.NextSequenceNumber(mediaFormat);
        }

        /// <summary>
        /// disposed is set first so that later Start and Stop calls return early. Handlers are
        /// detached before the events are closed, and the thread is interrupted only if it may
        /// still be running.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    disposed = true;

                    Log.Debug($"PlaybackRtspOverHttpStreamPlayer Dispose");
                    Log.Debug($"Disposing");
                    mediaFrameFilterThread.Started -= FilterThreadStarted;
                    mediaFrameFilterThread.Stopped -= FilterThreadStopped;
                    mediaFrameFilterThread.ErrorOccurred -= FilterThreadErrorOccurred;
                    headerFrameParser.HeaderFramesParsed -= HeaderFrameParserHeaderFramesParsed;

                    if (filterState == FilterState.Starting || filterState == FilterState.Started)
                    {
                        mediaFrameFilterThread.Interrupt();
                    }

                    headersParsed.Close();
                    mediaFrameFilterThreadStopped.Close();
                    mediaFrameFilterThreadStarted.Close();
                    mediaFrameOutput.Dispose();
                    mediaFrameToRtspFilter.Dispose();
                    mediaFrameOutputBuffer.Dispose();
                    Log.Debug($"Disposed");
                }
            }
        }

        /// <summary>
        /// The reader is both the thread's input and its source. Only the header parser is attached
        /// to the splitter here, under the generic format.
        /// </summary>
        private MediaFrameFilterThread SetupFilters()
        {
            mediaFileReader = CreateFileReader();
            var framePreRoller = new FramePreRoller(DateTime.MinValue.ToUniversalTime());
            splitter = new MediaFrameStreamSplitter();
            splitter.AddOutput(MajorFormat.Generic, headerFrameParser);


            var reconstructionFilterThread = new MediaFrameFilterThread(System.Threading.ThreadPriority.Normal)
            {
                ThreadName = "SDK_playback"
            };

            var conversionFilter = new MediaTypeConversionFilter(
                DirectShowMediaSubtype.None,
                DirectShowMediaSubtype.Null)
            {
                Output = splitter
            };

            reconstructionFilterThread.Input = mediaFileReader;
            reconstructionFilterThread.Source = mediaFileReader;
            reconstructionFilterThread.Output = framePreRoller;
            framePreRoller.Output = conversionFilter;
            return reconstructionFilterThread;
        }

        private void InitRtspFilter(DateTime startTime)
        {
            mediaFrameToRtspFilter.Init(
                startTime,
                (int)(headerFrameParser.AudioInformation?.SampleFrequency ?? 0),
                SdpDescriptionBuilder.VideoFrequency,
                SdpDescriptionBuilder.AudioPayloadId(audioEncoding),
                SdpDescriptionBuilder.VideoPayloadId(videoEncoding),
                audioEncoding,
                videoEncoding);
        }

        /// <summary>
        /// Releases the wait in Start.
        /// </summary>
        private void FilterThreadStarted(object sender, EventArgs e)
        {
            Log.Debug($"FilterThreadStarted");
            filterState = FilterState.Started;
            mediaFrameFilterThreadStarted.Set();
        }

        /// <summary>
        /// The stopped signal is raised only for a requested stop. The remaining cases are checked
        /// in order: SDP probing, pause, error, last file, and otherwise continuing with the next
        /// file.
        /// </summary>
        private void FilterThreadStopped(object sender, EventArgs e)
        {
            Log.Debug($"FilterThreadStopped. State: {filterState} IsPaused: {IsPaused}");
            try
            {
                if (filterState == FilterState.Stopping)
                {
                    mediaFrameFilterThreadStopped.Set();
                }
            }
            catch (ObjectDisposedException ex)
            {
                Log.Error($"FilterThreadStopped: {ex.Message}");
                return;
            }

            filterState = FilterState.Stopped;
            mediaFileReader.EndStreaming();

            if (isGettingSdpData)
            {
                isGettingSdpData = false;
            }
            else if (IsPaused)
            {
                //Stopped because pause was requested. Don't try to start or send EOM.
                return;
            }
            else if (hasErrorOccurred)
            {
                return;
            }
            else if (isLastRecordingBlock)
            {
                //File interval has stopped, send Bye package if PlaybackEnd is reached.
                SendByePacket();
                return;
            }
            else
            {
                // This starts 1 ms past the end of the current file, so PrepareFileReader selects
                // the next file. For example, a recording start of 10:00:00 and a file stopping at
                // 10:02:00 give a StartTime of 120.001.
                StartTime = currentFileVO.StopTime.Subtract(recordingStartTime).TotalSeconds + 0.001;
                Start();
            }
        }

        private void SendByePacket()
        {
            // Audio end is flagged only when audio was requested from the reader and an audio
            // encoding was parsed from the headers.
            mediaFrameOutput.Write(new EndOfMedia(video: true, audio: mediaFileReader.IsAudioRequested && audioEncoding != 0));
        }

        private void FilterThreadErrorOccurred(object sender, EventArgs e)
        {
            Log.Debug($"FilterThreadErrorOccurred");
            // The flag is set before Stop so the Stopped handler neither restarts nor sends
            // end-of-media.
            hasErrorOccurred = true;
            Stop();
        }

        private void HeaderFrameParserHeaderFramesParsed(object sender, EventArgs e)
        {
            headersParsed.Set();
        }

        private MultipleFileReader CreateFileReader()
        {
            return new MultipleFileReader(
                    recordingService.GetRecordingStreamSearcher(recordingId),
                    ServiceResolver.Resolve<ITelvonexMediaTypeService>(),
                    ServiceResolver.Resolve<IMediaFileFormatHandler>());
        }

        /// <summary>
        /// Each run loads only one file, from the requested start to that file's stop time. The
        /// Stopped handler restarts to load the following files until the last one in the range has
        /// played.
        /// </summary>
        private void PrepareFileReader(MultipleFileReader fileReader, DateTime requestedStartTime, DateTime requestedStopTime)
        {
            Log.Debug("Prepare file reader");

            if (requestedStartTime < recordingStartTime || requestedStopTime > recordingStopTime ||
                requestedStartTime > recordingStopTime || requestedStopTime < recordingStartTime)
            {
                throw new ServerException($"Incorrect start or stop time given for {recordingId}");
            }

            currentFileVO = null;
            isLastRecordingBlock = true;
            fileReader.EndStreaming();
            fileReader.IsAudioRequested = hasAudioAccess;

            using (var session = database.Legacy.BeginReadSession())
            {
                var filesInRecording = GetFilesOrderedByStartTime(requestedStartTime, requestedStopTime, session);
                var firstFileInRecording = filesInRecording.First();
                var lastFileInRecording = filesInRecording.Last();

                // When the requested start falls in a gap before the first matching file, reading
                // begins at that file's start.
                if (firstFileInRecording.StartTime > requestedStartTime)
                {
                    //If we are *just* before the recording start time..
                    requestedStartTime = firstFileInRecording.StartTime;
                }
                Log.Debug(Txt.I($"Prepare file reader with interval: ({requestedStartTime.ToLongTimeString()}, {firstFileInRecording.StopTime.ToLongTimeString()})"));

                // StartPosition.OnFirstSync is passed to the reader together with the interval.
                fileReader.SetTimeInterval(requestedStartTime, firstFileInRecording.StopTime, StartPosition.OnFirstSync);
                currentFileVO = firstFileInRecording;
                isLastRecordingBlock = firstFileInRecording.Id == lastFileInRecording.Id;
            }
        }

        private IReadOnlyList<FileVO> GetFilesOrderedByStartTime(DateTime requestedStartTime, DateTime requestedStopTime,
            ILegacyReadSession session)
        {
            var recording = recordingRepository.TryGetRecording(recordingId, session);
            if (recording == null)
            {
                throw new ServerException($"Could not find {recordingId}");
            }

            // The start of the search is clamped to the recording start.
            var requestedStartTimeOrRecordingStartTime = new DateTime(Math.Max(requestedStartTime.Ticks, recordingStartTime.Ticks));
            var filesInPlay = recordingRepository
                .GetFilesOrderedByStartTime(recordingId, new TimeInterval(requestedStartTimeOrRecordingStartTime, requestedStopTime), session)
                .ToList();

            // Throwing here means the caller's First and Last calls always see at least one file.
            if (!filesInPlay.Any())
            {
                throw new ServerException($"Could not find files for {recordingId}");
            }

            return filesInPlay;
        }
    }
}
