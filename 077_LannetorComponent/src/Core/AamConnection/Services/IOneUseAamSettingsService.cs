using System.Net;
using System.Net.Security;
using System.Text.Json;
using Lannetor.Component.BFF.Aam.Connection.Exceptions;
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Clients.Aam;
using Lannetor.Component.Config.Wrappers;
using Lannetor.Component.Core.ServerInfo.Dto;
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Shared;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AamConnection.Services;

public interface IOneUseAamSettingsService
{
    Task<ValidateResponseModel> ValidateAamSettings(AamSettingsDto settings, CancellationToken cancellationToken, bool verbose = false);

    Task<ServerInfoDto> GetServerInfoAsync(AamSettingsDto settings, CancellationToken ct);
}
