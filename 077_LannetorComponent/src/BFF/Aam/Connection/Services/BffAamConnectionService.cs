/*
 * Adapts the core AAM connection and settings services for the BFF layer. Connect, disconnect and
 * certificate validation go through IAamConnectionService and rethrow CoreException as
 * ConnectException. Settings validation goes through the one-use settings service and lets its
 * exceptions pass unchanged. Incoming AamSettingsModel values are copied field by field into a new
 * AamSettingsDto before each validation call. GetConnectionMessage combines the stored settings
 * with a connection status to build a ConnectionModel with localized status messages.
 */
using Lannetor.Component.Clients.Aam.Dto;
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

public class BffAamConnectionService : IBffAamConnectionService
{
    private readonly ISettingsService _settingsService;
    private readonly IAamConnectionService _connectionService;
    private readonly IOneUseAamSettingsService _oneUseAamConnectionService;
    private readonly IStringLocalizer _localizer;
    private readonly ILogger<BffAamConnectionService> _logger;

    public BffAamConnectionService(ISettingsService settingsService, IAamConnectionService connectionService, IOneUseAamSettingsService oneUseAamConnectionService, IStringLocalizer localizer, ILogger<BffAamConnectionService> logger)
    {
        _settingsService = settingsService;
        _connectionService = connectionService;
        _oneUseAamConnectionService = oneUseAamConnectionService;
        _localizer = localizer;
        _logger = logger;
    }

    public async Task ConnectAsync(CancellationToken ct = default)
    {
        try
        {
            await _connectionService.ConnectAsync(ct);
        }
        catch (CoreException e)
        {
            throw new ConnectException($"Could not connect to TELVONEX Audio manager Pro", e);
        }
    }

    public async Task DisconnectAsync(CancellationToken ct = default)
    {
        try
        {
            await _connectionService.DisconnectAsync(ct);
        }
        catch (CoreException e)
        {
            throw new ConnectException($"Could not disconnect from TELVONEX Audio manager Pro", e);
        }
    }

    /// <summary>
    /// Returns null when no AAM settings are stored, otherwise the stored URL.
    /// </summary>
    public string? GetLanneTorEndpoint()
    {
        return _settingsService.TryGetAamSettings(out AamSettingsDto? settings) ? settings.Url : null;
    }

    /// <summary>
    /// Calls with verbose set to true. A CoreException is logged here and rethrown as
    /// ConnectException, which ValidateSettings in the controller handles with its general handler
    /// by disconnecting and answering 500.
    /// </summary>
    public async Task<ValidateResponseModel> ValidateAamCertificate(AamSettingsModel settings, CancellationToken ct)
    {
        try
        {
            return await _connectionService.ValidateAamCertificate(new AamSettingsDto()
            {
                Url = settings.Url,
                Username = settings.Username,
                Password = settings.Password,
                CertificateThumbprint = settings.CertificateThumbprint
            }, cancellationToken: ct, verbose: true);
        }
        catch (CoreException e)
        {
            _logger.LogError(e, "Couldn't connect to TELVONEX Audio Manager Pro using new settings.");
            throw new ConnectException("Couldn't connect to TELVONEX Audio Manager Pro using new settings.", e);
        }
    }

    /// <summary>
    /// Unlike the certificate check, this method does not wrap exceptions from the one-use service.
    /// </summary>
    public async Task<ValidateResponseModel> ValidateAamSettings(AamSettingsModel settings, CancellationToken ct)
    {
        return await _oneUseAamConnectionService.ValidateAamSettings(new AamSettingsDto()
        {
            Url = settings.Url,
            Username = settings.Username,
            Password = settings.Password,
            CertificateThumbprint = settings.CertificateThumbprint
        }, cancellationToken: ct, verbose: true);
    }

    /// <summary>
    /// Reads the core service's current status and leaves the mapping to the overload below.
    /// </summary>
    public ConnectionModel GetConnectionMessage()
    {
        return GetConnectionMessage(_connectionService.GetCurrentConnectionStatus());
    }

    /// <summary>
    /// Starts from Disconnected. With no stored settings it returns that state without Url or
    /// SiteId, whatever the incoming status.
    /// </summary>
    public ConnectionModel GetConnectionMessage(AamConnectionMessage connectionMessage)
    {
        var response = new ConnectionModel()
        {
            Status = ConnectionStatus.Disconnected
        };
        if (!_settingsService.TryGetAamSettings(out AamSettingsDto? settings))
        {
            return response;
        }

        response.Url = settings.Url;
        response.SiteId = settings.AamSiteId;

        switch (connectionMessage.ConnectionStatus)
        {
            // Untrusted certificate and disabled API are marked Reconnecting. Unsupported versions
            // and Unlicensed carry a localized message and are not marked Reconnecting here.
            case AamConnectionStatus.UntrustedCertificate:
                response.Status = ConnectionStatus.UntrustedCertificate;
                response.StatusMessage = _localizer["CouldNotValidateServerCertificate"];
                response.Reconnecting = true;
                return response;
            case AamConnectionStatus.AamApiNotEnabled:
                response.Status = ConnectionStatus.AamApiNotEnabled;
                response.Reconnecting = true;
                return response;
            case AamConnectionStatus.UnsupportedAamVersion:
                response.Status = ConnectionStatus.UnsupportedAamVersion;
                response.StatusMessage = _localizer["ThisComponentRequiresTheLatestVersionOfAamToUpdateFollowTheLink"];
                return response;
            case AamConnectionStatus.UnsupportedAcsVersion:
                response.Status = ConnectionStatus.UnsupportedAcsVersion;
                response.StatusMessage = _localizer["ThisComponentRequiresTheLatestVersionOfAcsToUpdateFollowTheLink"];
                return response;
            case AamConnectionStatus.Connected:
                response.Status = ConnectionStatus.Connected;
                return response;
            // Disconnected returns the initial status unchanged but keeps the Url and SiteId
            // filled in above.
            case AamConnectionStatus.Disconnected:
                return response;
            case AamConnectionStatus.Unlicensed:
                response.Status = ConnectionStatus.Unlicensed;
                response.StatusMessage = _localizer["TheTELVONEXAudioManagerProServerIsUnlicensed"];
                return response;
            // Any other status counts as Failed. If either stored credential is missing, it
            // reports that the settings could not be retrieved and leaves Reconnecting unset.
            // Otherwise it sets Reconnecting with no message.
            default:
                if (string.IsNullOrEmpty(settings.Username) || string.IsNullOrEmpty(settings.Password))
                {
                    response.Status = ConnectionStatus.Failed;
                    response.StatusMessage = _localizer["CouldNotRetrieveCurrentSettings"];
                }
                else
                {
                    response.Status = ConnectionStatus.Failed;
                    response.Reconnecting = true;
                }
                return response;
        }
    }
}
