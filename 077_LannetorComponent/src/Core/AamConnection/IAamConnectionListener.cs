using System.Net.Sockets;
using Lannetor.Component.Core.LicensingStatus.Messages;
using Lannetor.Component.Core.LicensingStatus.Models;
using Lannetor.Component.Core.Metrics.Services;
using Lannetor.Component.Core.ServerInfo.Dto;
using Lannetor.Component.Core.ServerInfo.Services;
using MassTransit;
using static Microsoft.Extensions.Logging.LogLevel;

namespace Lannetor.Component.Core.AamConnection;

public interface IAamConnectionListener
{
    Task StartAsync(CancellationToken ct);

    Task StopAsync(CancellationToken ct);

    AamConnectionMessage GetCurrentConnectionStatus();

    Task RestartConnectionListenerAsync();

    AamConnectionMessage ConnectionMessage { get; }
}
