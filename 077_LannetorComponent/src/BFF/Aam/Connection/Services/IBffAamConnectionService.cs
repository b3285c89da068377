using Lannetor.Component.BFF.Aam.Connection.Exceptions;
using Lannetor.Component.BFF.Aam.Connection.Models;
using Lannetor.Component.BFF.Aam.Settings.Models;
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.AamConnection.Services;
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Core.Shared.Exceptions;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.BFF.Aam.Connection.Services;

public interface IBffAamConnectionService
{
    Task ConnectAsync(CancellationToken ct = default);

    Task DisconnectAsync(CancellationToken ct = default);

    string? GetLanneTorEndpoint();

    Task<ValidateResponseModel> ValidateAamCertificate(AamSettingsModel settings, CancellationToken ct);

    Task<ValidateResponseModel> ValidateAamSettings(AamSettingsModel settings, CancellationToken ct);

    ConnectionModel GetConnectionMessage();

    ConnectionModel GetConnectionMessage(AamConnectionMessage connectionMessage);
}
