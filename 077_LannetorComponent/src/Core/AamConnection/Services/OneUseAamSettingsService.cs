/*
 * Makes a one-off probe of an AAM server with the given settings through the single-use digest
 * client, checking the server certificate against the configured thumbprint. ValidateAamSettings
 * turns the probe into a ValidateResponseModel: known error bodies become localized messages and
 * other failures become a generic message. HTTP-level failures are the exception and surface as
 * ConnectException. GetServerInfoAsync returns the parsed ServerInfoDto and turns every failure
 * into ConnectException. Both methods share one JSON options instance.
 */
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

public class OneUseAamSettingsService(
    ISingleUseDigestClient singleUseDigestClient, 
    ILogger<OneUseAamSettingsService> logger,
    IStringLocalizer localizer
    ) : IOneUseAamSettingsService
{
    /// <summary>
    /// Case-insensitive matching lets the server's JSON property casing differ from the DTO
    /// property names.
    /// </summary>
    private readonly JsonSerializerOptions options = new() { PropertyNameCaseInsensitive = true};

    public async Task<ValidateResponseModel> ValidateAamSettings(AamSettingsDto settings, CancellationToken ct, bool verbose = false)
    {
        try
        {
            // A missing thumbprint is passed on as an empty string; the wrapper's
            // ValidateCertificate becomes the probe's certificate callback.
            var wrapper = new RemoteCertificateWrapper(settings.CertificateThumbprint ?? string.Empty);
            
            var response = await singleUseDigestClient
                .ProbeSettings(settings, ct, wrapper.ValidateCertificate);

            if (!response.IsSuccessStatusCode)
            {
                // The switch reads the Status from the error body, not the response's own status
                // code.
                var errorResponse = JsonWrapper.Deserialize<AamErrorResponseDto>(
                    await response.Content.ReadAsStringAsync(ct), 
                    options);
                
                switch (errorResponse.Status) 
                {
                    case HttpStatusCode.Unauthorized:
                        return new ValidateResponseModel
                        {
                            IsValid = false,
                            Message = localizer["TheAPIUsernameOrPasswordIsIncorrect"]
                        };
                    case HttpStatusCode.NotFound:
                        // Exact, case-sensitive match; a 404 with any other message falls through
                        // to the throw below.
                        if (errorResponse.Message.Equals("Public api is disabled. You can enable it from the GUI."))
                        {
                            return new ValidateResponseModel
                            {
                                IsValid = false,
                                Message = localizer["ThePublicAPIIsDisabledYouCanEnableItInTheTELVONEXAudioManagerProUserInterface"]
                            };
                        }
                        break;
                }
                
                // Unmatched error statuses throw HttpRequestException here, which the first catch
                // turns into ConnectException instead of a result.
                response.EnsureSuccessStatusCode();
            }

            // The parsed value is discarded; parsing only checks the body. If it throws, the
            // general catch reports the settings as invalid.
            JsonWrapper.Deserialize<ServerInfoDto>(await response.Content.ReadAsStringAsync(ct), options);

            return new ValidateResponseModel
            {
                IsValid = true
            };
        }
        catch (HttpRequestException ex)
        {
            // This also covers transport failures thrown by ProbeSettings itself.
            throw new ConnectException(ex.Message, ex);
        }
        catch (Exception ex)
        {
            // A warning is logged only on request; the caller gets the generic message either way.
            if (verbose)
                logger.LogWarning(ex, "Could not access TELVONEX Audio Manager Pro server with the provided settings. Url: {url}", settings.Url);

            return new ValidateResponseModel
            {
                IsValid = false,
                Message = localizer["CouldNotConnectToAAMP"]
            };
        }
    }

    public async Task<ServerInfoDto> GetServerInfoAsync(AamSettingsDto settings, CancellationToken ct)
    {
        try
        {
            var wrapper = new RemoteCertificateWrapper(settings.CertificateThumbprint ?? string.Empty);
            var response = await singleUseDigestClient.ProbeSettings(settings, ct, wrapper.ValidateCertificate);

            if (!response.IsSuccessStatusCode)
                throw new ConnectException("Unexpected error trying to get settings from Audio Manager Pro", null);

            var resultString = await response.Content.ReadAsStringAsync(ct);

            return JsonWrapper.Deserialize<ServerInfoDto>(resultString, options);
        }
        catch (Exception ex)
        {
            throw new ConnectException("Unexpected error trying to get settings from Audio Manager Pro", ex);
        }
    }
}
