/*
 * Wraps a live streaming session as an RTSP-over-HTTP player that delivers RTSP packets through a
 * shared frame buffer. Each session is started by handing a splitter to the injected delegate. The
 * splitter routes H264 RTSP header formats to a HeaderFrameParser and, when an output filter is
 * supplied, routes video and audio to the write filter that fills the buffer. GetSdpData runs a
 * short probe session that waits for the headers, cancels it, builds the SDP from the parser and
 * caches the result under syncRoot. Start and Stop, guarded by the same lock, run and tear down
 * the real session, while callers read packets and write responses through the buffer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using MediaServer.MediaStreaming.Filters;
using MediaServer.Rtsp;
using MediaServer.Sdp;
using Server.Streaming.MediaStreamingServer.LiveView;

namespace MediaServer.MediaStreaming.RtspOverHttp
{
  internal class LiveRtspOverHttpStreamReusePlayer : MediaFrameStreamPlayer
  {
    /// <summary>
    /// Set by OnHeaderFramesParsed; the SDP probe blocks on it to learn that header frames have
    /// arrived.
    /// </summary>
    private readonly ManualResetEventSlim headersParsedResetEvent = new ManualResetEventSlim(false);

    private readonly ILog log = Log.Create();
    /// <summary>
    /// Runs one streaming session with the splitter as its sink and returns the session's task,
    /// which Stop and the probe wait on.
    /// </summary>
    private readonly ExecuteStreamingSessionAsync executeStreamingSession;
    /// <summary>
    /// Shared by the write filter that fills it and by the Read, Write and Shutdown callers; Stop
    /// only resets it, and Dispose releases it.
    /// </summary>
    private readonly RtspFrameBuffer mediaFrameOutputBuffer;
    private readonly MediaFrameToRtspWriteFilter mediaFrameOutput;
    private readonly object syncRoot = new object();

    private bool disposed;
    private bool streamingStarted;

    /// <summary>
    /// Both the splitter and the parser are replaced on every StartStreamingAsync call, so the
    /// properties read the parser of the most recent session, whether probe or live.
    /// </summary>
    private MediaFrameStreamSplitter splitter;
    private HeaderFrameParser headerFrameParser;
    private CancellationTokenSource streamCts;
    private SdpSessionDescription sessionDescription;
    private Task streamTask;

    public LiveRtspOverHttpStreamReusePlayer(ExecuteStreamingSessionAsync executeStreamingSession)
    {
      this.executeStreamingSession = executeStreamingSession;

      log.Debug("Creating");

      mediaFrameOutputBuffer = new RtspFrameBuffer(5);
      mediaFrameOutput = new MediaFrameToRtspWriteFilter(mediaFrameOutputBuffer);
    }

    /// <summary>
    /// This and the other header-based properties throw if no session has created a parser yet;
    /// AudioFrequency also needs audio, so check HasAudioAccess first.
    /// </summary>
    public override bool HasAudioAccess
    {
      get { return headerFrameParser.AudioMediaType != null; }
    }

    public override uint VideoFrequency
    {
      get { return (uint)SdpDescriptionBuilder.VideoFrequency; }
    }

    public override uint AudioFrequency
    {
      get { return headerFrameParser.AudioMediaType.FormatAudioData.SamplesPerSec; }
    }

    public override VideoEncoding VideoEncoding
    {
      get { return headerFrameParser.VideoMediaType.VideoEncoding; }
    }

    public override void Start()
    {
      log.Debug();

      lock (syncRoot)
      {
        // A second Start only logs, so no second session is started over the running one.
        if (streamingStarted)
        {
          Log.Warn("Player is already started.");
          return;
        }

        streamCts = new CancellationTokenSource();
        // The live session passes mediaFrameOutput, so its video and audio frames become packets
        // in the buffer.
        streamTask = StartStreamingAsync(mediaFrameOutput, streamCts.Token);

        streamingStarted = true;
      }

      log.Trace("Started");
    }

    public override void Stop()
    {
      log.Debug();

      lock (syncRoot)
      {
        if (streamingStarted)
        {
          // Cancel before emptying the buffer so the session stops writing, then wait so the
          // token source is not disposed while the task still observes it. The buffer itself
          // stays for the next responses and a later Start; Dispose releases it.
          streamCts.Cancel();

          CleanupEvents();

          mediaFrameOutputBuffer.Reset();

          WaitForStreamTaskToComplete(streamTask);

          streamCts.Dispose();

          streamingStarted = false;
        }
        else
        {
          Log.Warn("Trying to stop when not started.");
        }
      }

      log.Trace("Stopped");
    }

    public override RtspPacket Read()
    {
      return mediaFrameOutputBuffer.Read();
    }

    /// <summary>
    /// Responses go into the same buffer that Read drains, so they are delivered alongside the
    /// media packets.
    /// </summary>
    public override void Write(RtspResponse response)
    {
      mediaFrameOutputBuffer.Write(response);
    }

    public override SdpSessionDescription GetSdpData(string serverAddress)
    {
      lock (syncRoot)
      {
        // Only a non-null result is cached, so after a timed-out probe returns null, the next call
        // probes again.
        if (sessionDescription != null)
        {
          return sessionDescription;
        }

        sessionDescription = GetSdpDataInternal(serverAddress);

        return sessionDescription;
      }
    }

    public override uint GetTimestampOfFirstMediaPacket(double timeInSec, int frequency)
    {
      return mediaFrameOutput.Timestamp(timeInSec, frequency);
    }

    public override void PreparePlay(double? startTimeSec, double? stopTimeSec)
    {
      // Live playback ignores the requested range and always starts at 0 with -1 as the stop time.
      StartTime = 0;
      StopTime = -1;

      // A missing audio or video header gives an Unknown encoding, and missing audio gives a
      // frequency of 0.
      var audio = headerFrameParser.AudioMediaType != null ? headerFrameParser.AudioMediaType.AudioEncoding : AudioEncoding.Unknown;
      var video = headerFrameParser.VideoMediaType != null ? headerFrameParser.VideoMediaType.VideoEncoding : VideoEncoding.Unknown;
      var frequency = headerFrameParser.AudioMediaType != null ? (int)headerFrameParser.AudioMediaType.FormatAudioData.SamplesPerSec : 0;

      mediaFrameOutput.Init(DateTime.MinValue, frequency, SdpDescriptionBuilder.VideoFrequency,
                            SdpDescriptionBuilder.AudioPayloadId(headerFrameParser.AudioMediaType),
                            SdpDescriptionBuilder.VideoPayloadId(headerFrameParser.VideoMediaType), audio, video);
    }

    public override void Shutdown()
    {
      mediaFrameOutputBuffer.Shutdown();
    }

    public override ushort NextSequenceNumber(MajorFormat mediaFormat)
    {
      return mediaFrameOutput.NextSequenceNumber(mediaFormat);
    }

    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "streamCts", Justification = "Stop disposes the token source.")]
    protected override void Dispose(bool disposing)
    {
      Log.Debug("Disposed called");

      // A repeated Dispose does nothing; streamCts is left for Stop to dispose.
      if (!disposed)
      {
        if (disposing)
        {
          CleanupEvents();

          headersParsedResetEvent.Dispose();

          mediaFrameOutput.Dispose();
          mediaFrameOutputBuffer.Dispose();
        }
      }

      disposed = true;
    }

    private SdpSessionDescription GetSdpDataInternal(string serverAddress)
    {
      // The probe gets ten seconds to deliver header frames before it is cancelled.
      using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
      {
        // With a null filter, only the parser is attached, so the probe fills nothing in the
        // buffer.
        var streamTask = StartStreamingAsync(null, cts.Token);

        try
        {
          // On timeout, Wait throws OperationCanceledException and the method returns null.
          headersParsedResetEvent.Wait(cts.Token);
          // Once the headers are in, the probe session has served its purpose and is cancelled.
          cts.Cancel();
        }
        catch (OperationCanceledException)
        {
          return null;
        }
        finally
        {
          CleanupEvents();

          // The wait also runs on timeout, so the task has finished before the using block
          // disposes cts.
          WaitForStreamTaskToComplete(streamTask);
        }

        // TimeSpan.MaxValue is passed as the length because a live stream has no fixed end.
        var sessionDescription = headerFrameParser.GetSdpData(serverAddress, TimeSpan.MaxValue);
        sessionDescription.SessionName = "Live Media Presentation";

        return sessionDescription;
      }
    }

    private Task StartStreamingAsync(IMediaFrameWriteFilter videoAudioOutputFilter, CancellationToken ct)
    {
      headerFrameParser = new HeaderFrameParser();
      // OnHeaderFramesParsed removes itself on the first event, and CleanupEvents removes it if
      // the event never fired.
      headerFrameParser.HeaderFramesParsed += OnHeaderFramesParsed;

      splitter = new MediaFrameStreamSplitter();
      splitter.AddOutput(MajorFormat.H264InRtsp, headerFrameParser);
      splitter.AddOutput(MajorFormat.H264DataInRtsp, headerFrameParser);

      if (videoAudioOutputFilter != null)
      {
        splitter.AddOutput(MajorFormat.Video, videoAudioOutputFilter);
        splitter.AddOutput(MajorFormat.Audio, videoAudioOutputFilter);
      }

      // Returns the delegate's task without awaiting it, so the caller decides when to wait.
      return executeStreamingSession(splitter, null, ct);
    }

    private static void WaitForStreamTaskToComplete(Task task)
    {
      try
      {
        task.Wait();
      }
      catch (AggregateException ax)
      {
        // Cancellation and MediaException are treated as normal ends; any other inner exception is
        // rethrown by Handle inside a new AggregateException.
        ax.Handle(ex => ex is OperationCanceledException || ex is MediaException);
      }
    }

    private void OnHeaderFramesParsed(object sender, EventArgs e)
    {
      // Unsubscribing before Set means only the first notification is acted on.
      headerFrameParser.HeaderFramesParsed -= OnHeaderFramesParsed;

      headersParsedResetEvent.Set();
    }

    private void CleanupEvents()
    {
      if (headerFrameParser != null)
      {
        headerFrameParser.HeaderFramesParsed -= OnHeaderFramesParsed;
      }
    }
  }
}
