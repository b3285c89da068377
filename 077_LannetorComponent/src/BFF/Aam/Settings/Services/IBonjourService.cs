using Lannetor.Component.BFF.Aam.Settings.Consumers.Messages;
using Lannetor.Component.BFF.Aam.Settings.Dto;
using Lannetor.Component.BFF.WS;
using Lannetor.Component.Telemetry;
using Makaretu.Dns;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.BFF.Aam.Settings.Services;

public interface IBonjourService
{
    bool IsRunning();

    IReadOnlyList<AamBonjourServerDto> GetDiscoveredServers();

    void Start();
}
