/*
 * Serves buffered recordings to local playback clients over a TCP socket bound to the loopback
 * address. AddBuffer creates and starts one stream buffer per recording through the factory. It
 * indexes the buffer by recording and by URI token, and returns a URI built from the socket's
 * address, port and that token. An incoming client sends one request line: its GUID-shaped id
 * selects a buffer, an optional tick count sets the start, and a ClientConnection then serves it.
 * Buffer level, error and tampered-frame events are re-raised from the manager, and client
 * position updates prepare all buffers for that position at most once per five seconds. Start and
 * Stop must alternate, and syncRoot guards both buffer maps, the client list and the socket swap.
 */
namespace Client.Recording.StreamBuffer
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.MediaStreaming;

    using Client.Configuration.Cameras.ScheduledExport.Data;
    using Client.Recording.StreamBuffer.Private;

    using CA.Core.Threading;

    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Reviewed.")]
    public class StreamManager
    {
        private const string StreamSourceFormat = "axacsstream://{0}:{1}/?mode=playback&connections={2}";
        /// <summary>
        /// Floor for the computed video memory cap, 300 MiB in bytes, applied even when the probe
        /// reserved less than that.
        /// </summary>
        private const int MinimumAllowedVideoMemorySize = 300 * 1024 * 1024;
        /// <summary>
        /// Backlog passed to Listen in Start.
        /// </summary>
        private const int ConnectionQueueSize = 75;

        /// <summary>
        /// Static, so every instance's memory probe runs one at a time and reservations from two
        /// managers do not overlap.
        /// </summary>
        private static readonly object MemoryGateSyncObject = new object();
        /// <summary>
        /// Minimum gap between two buffer-preparation sweeps triggered by client position updates.
        /// </summary>
        private static readonly TimeSpan PrepareBufferingUpdateInterval = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Keyed by URI token so an incoming request's stream id can be resolved. It holds the same
        /// buffer objects as recordingBuffers, and both are changed together under syncRoot.
        /// </summary>
        private readonly Dictionary<string, IStreamBuffer> activeBuffers = new Dictionary<string, IStreamBuffer>();
        private readonly List<ClientConnection> connectedClients = new List<ClientConnection>();
        private readonly Dictionary<RecordingViewModel, IStreamBuffer> recordingBuffers = new Dictionary<RecordingViewModel, IStreamBuffer>();
        /// <summary>
        /// Time of the last forwarded tampered-frame event per recording. It is used to throttle
        /// FrameTampered and is cleared whenever a client is accepted.
        /// </summary>
        private readonly Dictionary<RecordingViewModel, DateTime> previousDigitalSignatureError = new Dictionary<RecordingViewModel, DateTime>();
        private readonly IStreamBufferFactory streamBufferFactory;
        private Socket serverSocket;
        /// <summary>
        /// Delegates are created once in the constructor and reused for every subscribe and
        /// unsubscribe on buffers and client connections.
        /// </summary>
        private readonly EventHandler<EventArgs> sessionEndedHandler;
        private readonly EventHandler<PositionUpdateEventArgs> sessionPositionHandler;
        private readonly EventHandler<BufferLevelEventArgs> bufferLevelHandler;
        private readonly EventHandler<StreamErrorEventArgs> streamErrorHandler;
        private readonly EventHandler<FrameTamperedEventArgs> frameTamperedHandler;
        private readonly object syncRoot = new object();
        /// <summary>
        /// Guards only previousPrepareBufferingTime, so throttling position updates never waits on
        /// syncRoot.
        /// </summary>
        private readonly object syncPrepareBufferingTime = new object();
        /// <summary>
        /// Start proceeds only when TryTake succeeds, and Stop acts only when TryRelease succeeds,
        /// so each effective Stop follows a Start.
        /// </summary>
        private readonly Token isStartedToken = new Token();

        /// <summary>
        /// Reset to MinValue by Start, so the first position update after starting always passes
        /// the five-second throttle.
        /// </summary>
        private DateTime previousPrepareBufferingTime;
        /// <summary>
        /// Cap in bytes compared against the summed buffer memory usage in CheckHasBufferedTooMuch.
        /// </summary>
        private int maximumVideoMemorySize;
        /// <summary>
        /// Set by Stop after closing the socket; Start then creates and binds a replacement before
        /// listening.
        /// </summary>
        private bool isServerSocketClosed;

        /// <summary>
        /// The cast holds because the chained constructor received this factory. The too-much
        /// callback is attached after DetermineMaximumVideoMemory has already set the cap it reads.
        /// </summary>
        public StreamManager(TimeSpan bufferNormalDuration)
            : this(new PlaybackPartialMemoryBufferFactory(bufferNormalDuration))
        {
           ((PlaybackPartialMemoryBufferFactory)this.streamBufferFactory).HasBufferedTooMuch = this.CheckHasBufferedTooMuch;
        }

        /// <summary>
        /// Binds to loopback port 0 so the operating system picks a free port, but listening begins
        /// only in Start. Because Start binds a new socket after a Stop, URIs returned before the
        /// Stop carry the old port.
        /// </summary>
        public StreamManager(IStreamBufferFactory streamBufferFactory)
        {
            this.ShouldBufferRecordingsAhead = true;
            this.streamBufferFactory = streamBufferFactory;
            this.serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            this.serverSocket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.Debug, true);
            this.serverSocket.Bind(new IPEndPoint(IPAddress.Loopback, 0));

            this.sessionEndedHandler = this.ClientConnectionSessionEnded;
            this.sessionPositionHandler = this.ClientConnectionPositionUpdate;
            this.bufferLevelHandler = this.StreamBufferLevelChanged;
            this.streamErrorHandler = this.StreamBufferStreamError;
            this.frameTamperedHandler = this.StreamBufferFrameTampered;

            this.DetermineMaximumVideoMemory();
        }

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event EventHandler<BufferLevelEventArgs> BufferLevelChanged = (s, e) => { };

        public event EventHandler<StreamErrorEventArgs> StreamError = (s, e) => { };

        public event EventHandler<FrameTamperedEventArgs> FrameTampered = (s, e) => { };

        /// <summary>
        /// Defaults to true. When false, client position updates no longer trigger
        /// PrepareBufferingForPosition on the buffers.
        /// </summary>
        public bool ShouldBufferRecordingsAhead { get; set; }

        public void Start()
        {
            if (!this.isStartedToken.TryTake())
            {
                throw new InvalidOperationException("Cannot start since already started");
            }

            lock (this.syncRoot)
            {
                Log.Info("Starting stream manager.");
                // A socket closed by Stop cannot listen again, so a new one is bound for this start.
                if (this.isServerSocketClosed)
                {
                    this.serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    this.serverSocket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.Debug, true);
                    this.serverSocket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                    this.isServerSocketClosed = false;
                }

                // Listen must come before BeginAccept. After that, each accept callback arms the
                // next one, forming the accept loop.
                this.serverSocket.Listen(ConnectionQueueSize);
                this.serverSocket.BeginAccept(this.AcceptClientConnection, this.serverSocket);
            }

            lock (this.syncPrepareBufferingTime)
            {
                this.previousPrepareBufferingTime = DateTime.MinValue;
            }
        }

        public void Stop()
        {
            // Stop without a matching Start returns silently.
            if (!this.isStartedToken.TryRelease())
            {
                return;
            }

            List<IStreamBuffer> streamBuffers;
            lock (this.syncRoot)
            {
                Log.Info("Stopping stream manager.");
                foreach (var connectedClient in this.connectedClients)
                {
                    connectedClient.Dispose();
                }

                // Buffers are copied before both maps are cleared, so they can still be stopped
                // after the lock is released.
                streamBuffers = this.recordingBuffers.Values.ToList();
                this.recordingBuffers.Clear();
                this.activeBuffers.Clear();
                // Closing the socket ends the pending accept. The resulting
                // ObjectDisposedException reaches AcceptClientConnection, whose handler logs it,
                // and no new accept is armed.
                this.serverSocket.Close();
                this.isServerSocketClosed = true;
            }

            // Stop the buffers on a separate thread not to block the caller.
            var asyncThread = new Thread(() => this.StopStreamBuffers(streamBuffers));
            asyncThread.Name = asyncThread.ManagedThreadId + "_StopBuffersThread";
            asyncThread.Priority = ThreadPriority.BelowNormal;
            asyncThread.Start();
        }

        /// <summary>
        /// Repeated calls for the same recording reuse the existing buffer and return the same URI
        /// until the buffer is removed or the manager stops. A new buffer is started before it is
        /// registered and subscribed to.
        /// </summary>
        public string AddBuffer(RecordingViewModel recording)
        {
            IStreamBuffer streamBuffer;

            lock (this.syncRoot)
            {
                if (!this.recordingBuffers.TryGetValue(recording, out streamBuffer))
                {
                    streamBuffer = this.streamBufferFactory.Create(recording);
                    streamBuffer.Start();
                    this.recordingBuffers.Add(recording, streamBuffer);
                    this.activeBuffers.Add(streamBuffer.UriToken, streamBuffer);

                    streamBuffer.BufferLevelChanged += this.bufferLevelHandler;
                    streamBuffer.StreamError += this.streamErrorHandler;
                    streamBuffer.FrameTampered += this.frameTamperedHandler;
                }
            }

            // The URI is built outside the lock from the socket's current local endpoint.
            var uri = this.CreateUri(streamBuffer.UriToken);
            var message = "Added recording {0} with URI {1}. Sequence id: {2}. Start time: {3:yyyy-MM-dd HH:mm:ss.fffffff}. Stop time {4:yyyy-MM-dd HH:mm:ss.fffffff}.";
            Log.Debug(message, recording.Camera.Name, uri, recording.SequenceId, recording.StartTime, recording.EndTime);

            return uri;
        }

        /// <summary>
        /// Returns null when the recording has no buffer.
        /// </summary>
        public Uri FindUriForBuffer(RecordingViewModel recording)
        {
            IStreamBuffer streamBuffer;

            lock (this.syncRoot)
            {
                if (this.recordingBuffers.TryGetValue(recording, out streamBuffer))
                {
                    return new Uri(this.CreateUri(streamBuffer.UriToken));
                }
            }

            return null;
        }

       /// <summary>
       /// For each recording with a buffer, reads from the requested offset and steps frame groups
       /// in the chosen direction until the last frame of a group is video, or frames run out.
       /// Recordings without a buffer are skipped. Forward keeps the earliest resulting position
       /// and backward keeps the latest, with strict comparisons so an equal position does not
       /// replace the earlier pick. Returns null when no recording had a buffer.
       /// </summary>
       public DateTime? GetClosestTime(Dictionary<RecordingViewModel, TimeSpan> times, bool forward)
        {
            DateTime? closestTime = null;
            foreach (var time in times)
            {
                IStreamBuffer streamBuffer;
                if (!this.recordingBuffers.TryGetValue(time.Key, out streamBuffer))
                {
                    continue;           
                }

                // The first frame group read here is not tested for video; testing starts with the
                // next group read inside the loop.
                var position = streamBuffer.RequestTimePosition(time.Value, false);
                var positionable = streamBuffer.GetNextFrame(position);
                while (positionable != null)
                {
                    if (forward)
                    {
                        positionable = streamBuffer.GetNextFrame(position);
                    }
                    else 
                    {
                        positionable = streamBuffer.GetPreviousFrame(position);
                    }

                    if (positionable != null && positionable.Count > 0 &&
                        positionable[positionable.Count - 1].MajorFormat == MajorFormat.Video)
                    {
                        break;
                    }
                }

                // The comparison uses the unadjusted position.Position, while closestTime may
                // already hold a value shifted by 33 ms.
                if (!closestTime.HasValue || (position.Position < closestTime.Value && forward) ||
                    (position.Position > closestTime.Value && !forward))
                { 
                    Log.Debug("GetClosestNextTime - Checking position for possible adjustments.");
                    var maximumAllowedAdjustment = TimeSpan.FromMilliseconds(33);
                    // If the frame found is within 33 ms of the requested offset, the result is
                    // nudged 33 ms further in the search direction. For example, forward with a
                    // requested 10.000 s and a found 10.020 s gives a difference of 20 ms, so the
                    // result is Position + 33 ms. A found 10.500 s differs by 500 ms and is used
                    // unchanged.
                    if (Math.Abs(position.Offset.TotalMilliseconds - time.Value.TotalMilliseconds) < maximumAllowedAdjustment.TotalMilliseconds)
                    {
                        closestTime = position.Position + (forward ? maximumAllowedAdjustment : -maximumAllowedAdjustment);
                    }
                    else
                    {
                        Log.Debug("GetClosestNextTime - No adjustments needed.");
                        closestTime = position.Position;
                    }
                }

                // Releases the read position obtained from RequestTimePosition once the scan of
                // this buffer is done.
                streamBuffer.FinishedReading(position);
                Log.Debug("GetClosestNextTime - Current {0}, Next {1}.", time.Value, position.Offset);
            }

            var closestTimeString = closestTime.HasValue ? closestTime.Value.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture) : "NULL";
            Log.Debug("GetClosestNextTime - Selected time is {0}.", closestTimeString);
            return closestTime;
        }

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#", Justification = "Reviewed.")]
        public void GetBufferedRangeAtPosition(DateTime currentPosition, out DateTime? startTime, out DateTime? stopTime)
        {
            startTime = null;
            stopTime = null;

            List<IStreamBuffer> buffers;
            lock (this.syncRoot)
            {
                buffers = new List<IStreamBuffer>(this.activeBuffers.Values);
            }

            var bufferedRange = BufferedRangeMerger.Merge(buffers, currentPosition);
            if (bufferedRange != null)
            {
                startTime = bufferedRange.StartTime;
                stopTime = bufferedRange.StopTime;
            }
        }

        /// <summary>
        /// Disposes clients reading this buffer, removes it from both maps, and unsubscribes and
        /// stops it synchronously while holding the lock, unlike Stop, which stops buffers on a
        /// separate thread. An unknown recording does nothing.
        /// </summary>
        public void RemoveBuffer(RecordingViewModel recording)
        {
            IStreamBuffer streamBuffer;

            lock (this.syncRoot)
            {
                if (this.recordingBuffers.TryGetValue(recording, out streamBuffer))
                {
                    foreach (var connectedClient in this.connectedClients)
                    {
                        if (connectedClient.StreamBuffer == streamBuffer)
                        {
                            connectedClient.Dispose();
                        }
                    }

                    this.recordingBuffers.Remove(recording);
                    this.activeBuffers.Remove(streamBuffer.UriToken);
                    this.StopStreamBuffer(streamBuffer);

                    Log.Debug("Removed buffer {0}.", streamBuffer.UriToken);
                }
            }
        }

        /// <summary>
        /// Pauses a snapshot of the active buffers on a long-running task, so the caller does not
        /// wait for each buffer.
        /// </summary>
        public void PauseBuffering()
        {
            List<IStreamBuffer> localStreamBuffers;
            lock (this.syncRoot)
            {
                localStreamBuffers = this.activeBuffers.Values.ToList();
            }

            Log.Debug("Pause all buffering");
            LongRunningTask.Run(() => { foreach (var buffer in localStreamBuffers) { buffer.PauseBuffering(); } }).FailOnFaulted();
        }

        /// <summary>
        /// Holds syncRoot for the whole dump, which reads every frame of every active buffer.
        /// </summary>
        public void DumpAllStreamBuffers()
        {
            lock (this.syncRoot)
            {
                foreach (var streamBuffer in this.activeBuffers.Values)
                {
                    DumpStreamBuffer(streamBuffer);
                }
            }
        }

        /// <summary>
        /// Returns null when the recording has no buffer.
        /// </summary>
        internal IStreamBuffer GetStreamBuffer(RecordingViewModel recording)
        {
            IStreamBuffer streamBuffer;
            lock (this.syncRoot)
            {
                this.recordingBuffers.TryGetValue(recording, out streamBuffer);
            }

            return streamBuffer;
        }

        /// <summary>
        /// Returns true if any connected client currently reads from this buffer.
        /// </summary>
        internal bool IsStreamBufferUsed(IStreamBuffer buffer)
        {
            bool isStreamBufferUsed;
            lock (this.syncRoot)
            {
                isStreamBufferUsed = this.connectedClients.Any(client => client.StreamBuffer == buffer);
            }

            return isStreamBufferUsed;
        }

        /// <summary>
        /// The position is a tick count in 100 ns units, so "10000000" gives one second. Text that
        /// is not a long, including digit strings that overflow it, yields TimeSpan.Zero.
        /// </summary>
        private static TimeSpan StringToTimeSpan(string position)
        {
            long ticks;
            if (long.TryParse(position, out ticks))
            {
                return TimeSpan.FromTicks(ticks);
            }

            return TimeSpan.Zero;
        }

        /// <summary>
        /// Starts from the configured cap in bytes and probes by reserving 150 MB MemoryFailPoints
        /// until the configured size in MB is reached. On the first failure the cap becomes 70% of
        /// what was reserved, with a floor of MinimumAllowedVideoMemorySize. For example, a failure
        /// after four reservations (600 MB) gives 600 × 1048576 × 0.7 = 440,401,920 bytes. A
        /// failure after one reservation gives 105 MiB, which is raised to 300 MiB. If every
        /// reservation succeeds, the configured value stays.
        /// </summary>
        private void DetermineMaximumVideoMemory()
        {
            lock (MemoryGateSyncObject)
            {
                this.maximumVideoMemorySize = Properties.Settings.Default.MaximumVideoMemoryBufferSize;
                var increment = 150;
                var totalMemoryTried = 0;
                var maximumMemory = Properties.Settings.Default.MaximumVideoMemoryBufferSize / 1024 / 1024;
                var failPoints = new LinkedList<MemoryFailPoint>();
                try
                {
                    while (totalMemoryTried < maximumMemory)
                    {
                        // Request fail point
                        try
                        {
                            MemoryFailPoint failPoint = new MemoryFailPoint(increment);
                            failPoints.AddLast(failPoint);
                            totalMemoryTried += increment;
                        }
                        catch (InsufficientMemoryException)
                        {
                            this.maximumVideoMemorySize = (int)((totalMemoryTried * 1024.0 * 1024.0) * 0.7);
                            if (this.maximumVideoMemorySize < MinimumAllowedVideoMemorySize)
                            {
                                Log.Warn("We are using minimum allowed video memory size, even if there isn't enough available memory.");
                                this.maximumVideoMemorySize = MinimumAllowedVideoMemorySize;
                            }

                            break;
                        }
                    }
                }
                finally
                {
                    // All reservations are released whatever happens, so the probe holds no memory
                    // afterwards.
                    foreach (var freePoint in failPoints)
                    {
                        freePoint.Dispose();
                    }

                    failPoints.Clear();
                }

                // Logs the cap as a percentage of the configured size, truncated to an integer.
                var memoryRatio = (double)this.maximumVideoMemorySize / (double)Properties.Settings.Default.MaximumVideoMemoryBufferSize;
                Log.Info("Available memory for video buffers {0} ({1}% of default size)", this.maximumVideoMemorySize, (int)(memoryRatio * 100.0));
            }
        }

        /// <summary>
        /// Detaches from the ended connection and drops it from the client list, so RemoveBuffer
        /// and Stop no longer see it.
        /// </summary>
        private void ClientConnectionSessionEnded(object sender, EventArgs e)
        {
            lock (this.syncRoot)
            {
                var clientConnection = (ClientConnection)sender;
                Log.Debug("Client session ended removing.");
                clientConnection.PositionUpdate -= this.sessionPositionHandler;
                clientConnection.SessionEnded -= this.sessionEndedHandler;
                this.connectedClients.Remove(clientConnection);
            }
        }

        /// <summary>
        /// Throttled through previousPrepareBufferingTime, so at most one caller per five seconds
        /// starts a sweep. For example, updates at 0 s, 2 s, 5 s and 6 s trigger sweeps at 0 s and
        /// 6 s only, since a gap of exactly five seconds is rejected. The sweep runs on a
        /// long-running task over a copy of the buffers, preparing each one for the reported
        /// position.
        /// </summary>
        private void ClientConnectionPositionUpdate(object sender, PositionUpdateEventArgs e)
        {
            if (this.ShouldBufferRecordingsAhead)
            {
                lock (this.syncPrepareBufferingTime)
                {
                    if (DateTime.Now - this.previousPrepareBufferingTime <= PrepareBufferingUpdateInterval)
                    {
                        return;
                    }

                    this.previousPrepareBufferingTime = DateTime.Now;
                }

                LongRunningTask.Run(new Action(() =>
                {
                    List<IStreamBuffer> localStreamBuffers;
                    lock (this.syncRoot)
                    {
                        localStreamBuffers = new List<IStreamBuffer>(this.recordingBuffers.Values);
                    }

                    foreach (var buffer in localStreamBuffers)
                    {
                        buffer.PrepareBufferingForPosition(e.Position);
                    }
                })).FailOnFaulted();
            }
        }

        /// <summary>
        /// Forwards the buffer's event unchanged, with the manager as the sender.
        /// </summary>
        private void StreamBufferLevelChanged(object sender, BufferLevelEventArgs e)
        {
            this.BufferLevelChanged(this, e);
        }

        /// <summary>
        /// Finds the recording for the sending buffer by reference and re-raises the error with
        /// that recording. A buffer already removed from the map produces no event.
        /// </summary>
        private void StreamBufferStreamError(object sender, StreamErrorEventArgs e)
        {
            var streamBuffer = (IStreamBuffer)sender;
            var isFound = false;
            var recording = default(RecordingViewModel);
            lock (this.syncRoot)
            {
                foreach (var recordingBuffer in this.recordingBuffers)
                {
                    if (recordingBuffer.Value == streamBuffer)
                    {
                        recording = recordingBuffer.Key;
                        isFound = true;
                        break;
                    }
                }
            }

            if (isFound)
            {
                this.StreamError(this, new StreamErrorEventArgs(e.StreamError, recording));
            }
        }

        /// <summary>
        /// The first tampered frame per recording is forwarded at once. Later ones are forwarded
        /// only when their error time is more than five seconds after the last forwarded one. For
        /// example, errors at 0 s, 3 s, 6 s and 8 s forward those at 0 s and 6 s. The times come
        /// from the event arguments, not the clock.
        /// </summary>
        private void StreamBufferFrameTampered(object sender, FrameTamperedEventArgs e)
        {
            if (this.previousDigitalSignatureError.ContainsKey(e.Recording))
            {
                if (e.DigitalSignatureErrorTime.Subtract(this.previousDigitalSignatureError[e.Recording]) > TimeSpan.FromSeconds(5))
                {
                    this.FrameTampered(this, e);
                    this.previousDigitalSignatureError[e.Recording] = e.DigitalSignatureErrorTime;
                }
            }
            else
            {
                this.previousDigitalSignatureError.Add(e.Recording, e.DigitalSignatureErrorTime);
                this.FrameTampered(this, e);
            }
        }

        /// <summary>
        /// Arms the next accept immediately, so another client can connect while this one's request
        /// line is read. The line must contain "/&lt;GUID&gt;", optionally followed by
        /// "?position=&lt;ticks&gt;". Without a position, playback starts at zero. The id must
        /// match a token exactly as stored, since the dictionary lookup is ordinal and
        /// case-sensitive.
        /// </summary>
        private void AcceptClientConnection(IAsyncResult ar)
        {
            try
            {
                var client = this.TryEndAcceptClientConnection(ar);
                this.TryBeginAcceptClientConnection();
                // A null socket means EndAccept failed and was already logged; the next accept is
                // armed anyway.
                if (client == null) return;

                var stream = new NetworkStream(client);
                var streamReader = new StreamReader(stream);
                var request = streamReader.ReadLine();

                const string PositionRegExWithPosition = @"/(?<streamId>{?[\dA-Fa-f]{8}-[\dA-Fa-f]{4}-[\dA-Fa-f]{4}-[\dA-Fa-f]{4}-[\dA-Fa-f]{12}}?)\?position=(?<position>\d+)";
                const string PositionRegExNoPosition = @"/(?<streamId>{?[\dA-Fa-f]{8}-[\dA-Fa-f]{4}-[\dA-Fa-f]{4}-[\dA-Fa-f]{4}-[\dA-Fa-f]{12}}?)";
                if (request != null)
                {
                    // The pattern with a position is tried first, because the pattern without one
                    // also matches that request and would drop the position.
                    var match = Regex.Match(request, PositionRegExWithPosition);
                    var startTime = TimeSpan.Zero;
                    if (match.Success)
                    {
                        startTime = StringToTimeSpan(match.Groups["position"].Value);
                    }
                    else
                    {
                        match = Regex.Match(request, PositionRegExNoPosition);
                    }

                    IStreamBuffer streamBuffer;
                    var isAccepted = false;
                    lock (this.syncRoot)
                    {
                        if (match.Success && this.activeBuffers.TryGetValue(match.Groups["streamId"].Value, out streamBuffer))
                        {
                            isAccepted = true;
                            var connection = new ClientConnection(
                                streamBuffer,
                                client,
                                stream,
                                streamReader,
                                startTime);
                            connection.SessionEnded += this.sessionEndedHandler;
                            connection.PositionUpdate += this.sessionPositionHandler;
                            // The connection takes over the socket, stream and reader, and it
                            // leaves the list when its SessionEnded event fires.
                            this.connectedClients.Add(connection);
                            Log.Debug("AcceptClientConnection - Accepted client to {0} at position {1} ({2}).", streamBuffer.UriToken, startTime, startTime.Ticks);
                            Log.Debug("AcceptClientConnection - Total amount of connected clients is {0}.", this.connectedClients.Count);

                            // Clearing the throttle history lets the new client's first tampered
                            // frame be reported at once.
                            this.previousDigitalSignatureError.Clear();
                            connection.Start();
                        }
                    }

                    // An unmatched request or unknown stream id receives an HTTP 404 reply, and
                    // the socket is then closed.
                    if (!isAccepted)
                    {
                        var message = "<html><body>NotFiniteNumberException Found</body></html>";
                        var contentMessage = new StringBuilder();
                        contentMessage.Append("HTTP/1.1 404 Not Found\r\n");
                        contentMessage.Append("Content-Type: text/html\r\n");
                        // The body is ASCII, so its character count equals the byte count that
                        // BinaryWriter writes with its default UTF-8 encoding.
                        contentMessage.AppendFormat(CultureInfo.CurrentCulture, "Content-Length: {0}\r\n\r\n", message.Length);
                        contentMessage.Append(message);
                        var binaryWriter = new BinaryWriter(stream);
                        binaryWriter.Write(contentMessage.ToString().ToCharArray());
                        binaryWriter.Close();

                        stream.Close();
                        client.Close();
                    }
                }
                else
                {
                    // A null line means the client closed the stream before sending a request.
                    Log.Debug("AcceptClientConnection, got NULL request!");

                    stream.Close();
                    client.Close();
                }
            }
            catch (SocketException exception)
            {
                Log.Debug("AcceptClientConnection failed {0}", exception);
            }
            catch (IOException exception)
            {
                Log.Debug("AcceptClientConnection failed {0}", exception);
            }
            catch (InvalidOperationException exception)
            {
                Log.Debug("AcceptClientConnection failed {0}", exception);
            }
        }

        /// <summary>
        /// Returns null after logging a SocketException or InvalidOperationException, so the accept
        /// loop continues.
        /// </summary>
        private Socket TryEndAcceptClientConnection(IAsyncResult asyncResult)
        {
            try
            {
                return ((Socket)asyncResult.AsyncState).EndAccept(asyncResult);
            }
            catch (SocketException exception)
            {
                Log.Debug("TryEndAcceptClientConnection failed {0}", exception);
            }
            catch (ObjectDisposedException)
            {
                // Rethrowing makes AcceptClientConnection skip TryBeginAcceptClientConnection,
                // ending the loop on a closed socket. If it were caught here instead, the next
                // BeginAccept would be attempted on the closed socket.
                throw;
            }
            catch (InvalidOperationException exception)
            {
                Log.Debug("TryEndAcceptClientConnection failed {0}", exception);
            }

            return null;
        }

        /// <summary>
        /// On failure the error is only logged and no further accept is pending, so no new clients
        /// connect until the next Start.
        /// </summary>
        private void TryBeginAcceptClientConnection()
        {
            try
            { 
                this.serverSocket.BeginAccept(this.AcceptClientConnection, this.serverSocket);
            }
            catch (SocketException exception)
            {
                Log.Warn("TryBeginAcceptClientConnection failed {0}", exception);
            }
            catch (InvalidOperationException exception)
            {
                Log.Warn("TryBeginAcceptClientConnection failed {0}", exception);
            }
        }

        /// <summary>
        /// Only RecordingPartialMemoryBuffer instances are counted; any other buffer type adds
        /// nothing to the total.
        /// </summary>
        private bool CheckHasBufferedTooMuch()
        {
            var totalMemoryUsed = 0;
            lock (this.syncRoot)
            {
                foreach (var streamBuffer in this.activeBuffers.Values.OfType<RecordingPartialMemoryBuffer>())
                {
                    totalMemoryUsed += streamBuffer.MemoryUsage;
                }
            }

            return totalMemoryUsed > this.maximumVideoMemorySize;
        }

        /// <summary>
        /// Reads the endpoint on each call, so the port reflects the socket bound by the latest
        /// Start.
        /// </summary>
        private string CreateUri(string uriToken)
        {
            var localIpEndPoint = (IPEndPoint)this.serverSocket.LocalEndPoint;
            return string.Format(CultureInfo.InvariantCulture, StreamSourceFormat, localIpEndPoint.Address, localIpEndPoint.Port, uriToken);
        }

        /// <summary>
        /// Pausing every buffer before stopping any of them halts all buffering first, rather than
        /// leaving later buffers running while earlier ones stop.
        /// </summary>
        private void StopStreamBuffers(IEnumerable<IStreamBuffer> buffersToStop)
        {
            foreach (var buffer in buffersToStop)
            {
                buffer.PauseBuffering();
            }

            foreach (var buffer in buffersToStop)
            {
                this.StopStreamBuffer(buffer);
            }
        }

        /// <summary>
        /// Unsubscribing before Stop means events raised while the buffer stops are not forwarded
        /// by the manager.
        /// </summary>
        private void StopStreamBuffer(IStreamBuffer buffer)
        {
            buffer.BufferLevelChanged -= this.bufferLevelHandler;
            buffer.StreamError -= this.streamErrorHandler;
            buffer.FrameTampered -= this.frameTamperedHandler;
            buffer.Stop();
        }

        /// <summary>
        /// Reads every frame from offset zero to the end and logs each one. It flags frames whose
        /// timestamp is earlier than, or equal to, the previous frame's, then releases the read
        /// position.
        /// </summary>
        private static void DumpStreamBuffer(IStreamBuffer buffer)
        {
            Log.Debug("Dumping stream buffer \"{0}\", {1} -- {2}.", buffer.UriToken, buffer.StartTime, buffer.StopTime);
            var mediaPosition = buffer.RequestTimePosition(TimeSpan.Zero, false);
            IList<MediaFrame> frames;
            DateTime? previousStartTime = null;
            while ((frames = buffer.GetNextFrame(mediaPosition)) != null)
            {
                foreach (var frame in frames)
                {
                    Log.Debug("Frame {0} {3} {1} {2}", frame.MajorFormat, frame.PreRoll ? "PreRoll" : string.Empty, frame.IsSyncPoint ? "SyncPoint" : string.Empty, frame.StartTime.ToString("hh:mm:ss.fffffff", CultureInfo.InvariantCulture));

                    if (previousStartTime.HasValue && previousStartTime.Value > frame.StartTime)
                    {
                        Log.Debug("Frame out of order!");
                    }

                    if (previousStartTime.HasValue && previousStartTime.Value == frame.StartTime)
                    {
                        Log.Debug("Frames with same timestamp!");
                    }

                    previousStartTime = frame.StartTime;
                }
            }

            buffer.FinishedReading(mediaPosition);
        }
    }
}
