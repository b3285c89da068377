/*
 * Wraps the audio session service for paging: creating sessions, streaming audio between a
 * WebSocket and a session, and reading a session's targets. Each streaming method deletes its
 * session in a finally block, so the session ends with its stream whether the stream completes,
 * fails or is cancelled. A CoreException from the session service is logged and rethrown as
 * PagingException. The send path and the duplex path also push telemetry aggregations, pairing a
 * start count with a stop count and the elapsed seconds.
 */
using Lannetor.Component.BFF.Aam.Paging.Exceptions;
using Lannetor.Component.BFF.Shared;
using Lannetor.Component.BFF.Shared.Services;
using Lannetor.Component.BFF.WS.Messages;
using Lannetor.Component.Core.AudioSessions.Dto;
using Lannetor.Component.Core.AudioSessions.Services;
using Lannetor.Component.Core.Shared.Exceptions;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;
using Microsoft.Extensions.Primitives;

namespace Lannetor.Component.BFF.Shared.Services;

using System.Net.WebSockets;

public class PagingService (
	IAudioSessionsService audioSessionsService, 
	ILogger<PagingService> logger,
  ITelemetryService telemetryService) : IPagingService
{
  public async Task<string> CreateSessionAsync(List<string> targets, CancellationToken ct, string? duplexDevice = null, CodecDto? codec = null)
	{
    try
    {
      // Every session created here passes the literal "HIGH" as the first argument; targets,
      // duplex device and codec are forwarded as given.
      return await audioSessionsService.CreateSessionAsync("HIGH", targets, ct, duplexDevice, codec);
    }
    catch (CoreException ex)
    {
      logger.LogError(ex, "Failed to create audio session");

      throw new PagingException("Failed to create audio session", ex);
    }
  }

  public async Task PipeAudioStreamAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct)
  {
    var startTime = DateTime.UtcNow;
    // Streaming-profile pages and plain pages are aggregated under separate message types, and the
    // stop record in the finally uses the same type as this start.
    this.LogPagingStartAggregation(isStreamingProfiles ? TelemetryMessageType.StremingProfilesPagingStart : TelemetryMessageType.PagingStart);

    try
    {
      await audioSessionsService.SendAudioAsync(sessionId, socket, isStreamingProfiles, ct);
    }
    catch (CoreException ex)
    {
      logger.LogError(ex, "Failed to upload audio stream");

      throw new PagingException("Failed to upload audio stream", ex);
    }
    finally
    {
      var stopTime = DateTime.UtcNow;
      var duration = stopTime.Subtract(startTime);

      // CancellationToken.None lets the deletion run even after ct has been cancelled.
      await audioSessionsService.DeleteSessionAsync(sessionId, CancellationToken.None, false);

      this.LogPagingStopAggregation(isStreamingProfiles ? TelemetryMessageType.StremingProfilesPagingStart : TelemetryMessageType.PagingStart, duration);
    }
  }

  public async Task ReceiveAudioStreamAsync(int targetId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct)
  {
    // Stays empty if session creation throws, and the finally then skips deletion because there is
    // no session to remove.
    var sessionId = string.Empty;
    try
    {
      // Fixed codec for this session: mono, G.711 µ-law, 16-bit samples, 8000 Hz.
      var codecDto = new CodecDto()
      {
        ChannelLayout = "MONO",
        Codec = "G711_ULAW",
        SampleFormat = "S16",
        SampleRate = 8000,
      };

      // No targets are passed; the duplex device is named from the id, so targetId 12 gives
      // "dev_12".
      sessionId = await CreateSessionAsync([], ct, $"dev_{targetId}", codecDto);

      await audioSessionsService.ReceiveAudioAsync(sessionId, socket, isStreamingProfiles, ct);
    }
    catch (CoreException ex)
    {
      logger.LogError(ex, "Failed to receive and upload audio stream");

      throw new PagingException("Failed to receive and upload audio stream", ex);
    }
    finally
    {
      if (!string.IsNullOrEmpty(sessionId))
      {
        await audioSessionsService.DeleteSessionAsync(sessionId, CancellationToken.None, false);
      }
    }
  }

  public async Task SendReceiveAudioStreamAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct)
  {
    // As in PipeAudioStreamAsync, stop telemetry and session deletion run in finally, also when
    // streaming fails or is cancelled.
    var startTime = DateTime.UtcNow;
    this.LogPagingStartAggregation(TelemetryMessageType.DuplexAudioStart);

    try
    {
      await audioSessionsService.SendReceiveAudioAsync(sessionId, socket, isStreamingProfiles, ct);
    }
    catch (CoreException ex)
    {
      logger.LogError(ex, "Failed to receive and upload audio stream");

      throw new PagingException("Failed to receive and upload audio stream", ex);
    }
    finally
    {
      var stopTime = DateTime.UtcNow;
      // Example: a stream started at 10:00:00 and stopped at 10:01:30 adds 90 to
      // TotalTimeInSeconds.
      var duration = stopTime.Subtract(startTime);

      this.LogPagingStopAggregation(TelemetryMessageType.DuplexAudioStart, duration);

      await audioSessionsService.DeleteSessionAsync(sessionId, CancellationToken.None, false);
    }
  }

  public List<string> GetTargetIds(string audioSessionId)
  {
    return audioSessionsService.GetTargetIds(audioSessionId);
  }

  private void LogPagingStartAggregation(TelemetryMessageType messageType)
  {
    var telemetryMessage = new TelemetryMessage(messageType, TelemetryAggregationInterval.Now,
    [
      new CountAggregation("NumberOfStarts", 1),
    ]);

    telemetryService.AggregateMessage(telemetryMessage);
  }

  /// <summary>
  /// Dividing the summed TotalTimeInSeconds by the summed NumberOfStops over an interval gives the
  /// mean stream length.
  /// </summary>
  private void LogPagingStopAggregation(TelemetryMessageType messageType, TimeSpan duration)
  {
    var telemetryMessage = new TelemetryMessage(messageType, TelemetryAggregationInterval.Now,
    [
      new CountAggregation("NumberOfStops", 1),
      new AdditiveAggregation("TotalTimeInSeconds", duration.TotalSeconds),
    ]);

    telemetryService.AggregateMessage(telemetryMessage);
  }
}
