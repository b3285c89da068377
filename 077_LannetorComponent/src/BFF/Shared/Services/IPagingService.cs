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
using System.Net.WebSockets;

namespace Lannetor.Component.BFF.Shared.Services;

public interface IPagingService
{
    Task<string> CreateSessionAsync(List<string> targets, CancellationToken ct, string? duplexDevice = null, CodecDto? codecDto = null);

    Task PipeAudioStreamAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct);

    Task ReceiveAudioStreamAsync(int targetId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct);

    Task SendReceiveAudioStreamAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct);

    List<string> GetTargetIds(string audioSessionId);
}
