using System;
using System.Text.Json;
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Config.AcsSystemInfo.Dtos;
using Lannetor.Component.Config.AcsSystemInfo.Exceptions;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Config.AcsSystemInfo.Clients;

public interface IAcsSystemInfoClient
{
    Task<AcsServerIdDto> GetAcsServerId(CancellationToken ct);
}
