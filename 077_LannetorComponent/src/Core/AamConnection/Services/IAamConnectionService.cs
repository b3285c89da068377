using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Lannetor.Component.BFF.Aam.Connection.Exceptions;
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Clients.Aam;
using Lannetor.Component.Config;
using Lannetor.Component.Core.AcsActions.Services;
using Lannetor.Component.Core.AcsTriggers.Service;
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Core.Shared.Exceptions;
using Lannetor.Component.Core.WebPages.Services;
using Lannetor.Component.Properties.Translations;
using Lannetor.Component.Shared.Exceptions;
using Lannetor.Component.Telemetry;
using Telvonex.Acs.ServiceApi.Exceptions;
using Microsoft.Extensions.Localization;

namespace Lannetor.Component.Core.AamConnection.Services;

public interface IAamConnectionService
{
    Task<ValidateResponseModel> ValidateAamCertificate(AamSettingsDto settings, CancellationToken cancellationToken, bool verbose = false);

    Task ConnectAsync(CancellationToken ct = default);

    Task DisconnectAsync(CancellationToken ct = default);

    AamConnectionMessage GetCurrentConnectionStatus();
}
