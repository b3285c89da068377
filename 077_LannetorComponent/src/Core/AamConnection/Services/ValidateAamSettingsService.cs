/*
 * Checks server connection settings by sending one probe request and turning the outcome into a
 * ValidateResponseModel. The request is sent through the single-use digest client, with a
 * certificate callback built from the settings' thumbprint. If the response is not successful, its
 * body is read as an error DTO, and the status inside that body decides the result: an
 * unauthorized status and one exact not-found message each become a localized invalid result, and
 * any other status throws. Transport failures come back to the caller as ConnectException. Every
 * other exception becomes a generic invalid result.
 */
using System.Net;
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

public class ValidateAamSettingsService : IValidateAamSettingsService {
    private readonly ILogger<ValidateAamSettingsService> logger;
    private readonly ISingleUseDigestClient singleUseDigestClient;
    private readonly IStringLocalizer localizer;
    /// <summary>
    /// Case-insensitive property matching, shared by the error-body and success-body
    /// deserializations.
    /// </summary>
    private readonly JsonSerializerOptions options;

    public ValidateAamSettingsService(ISingleUseDigestClient singleUseDigestClient, ILogger<ValidateAamSettingsService> logger, IStringLocalizer localizer) {
        this.singleUseDigestClient = singleUseDigestClient;
        this.logger = logger;
        this.localizer = localizer;
        options = new JsonSerializerOptions {
            PropertyNameCaseInsensitive = true
        };
    }

    public async Task<ValidateResponseModel> ValidateAamSettings(AamSettingsDto settings, CancellationToken ct, bool verbose = false) {
        try {
            // A null thumbprint is passed on as an empty string.
            var certificateWrapper = new RemoteCertificateWrapper(settings.CertificateThumbprint ?? string.Empty);
            var response = await singleUseDigestClient.ProbeSettings(settings, ct, certificateWrapper.ValidateCertificate);

            if (!response.IsSuccessStatusCode) {
                var errorJson = await response.Content.ReadAsStringAsync(ct);
                var errorResponse = JsonWrapper.Deserialize<AamErrorResponseDto>(errorJson, options, true)!;

                // The switch reads the status field from the error body, not the HTTP status code
                // of the response.
                switch (errorResponse.Status) {
                    case HttpStatusCode.Unauthorized:
                        return new ValidateResponseModel {
                            IsValid = false,
                            Message = localizer["TheAPIUsernameOrPasswordIsIncorrect"]
                        };
                    // string.Equals is an ordinal, exact match, so a not-found body with any other
                    // wording falls through to the default branch.
                    case HttpStatusCode.NotFound when errorResponse.Message.Equals("Public api is disabled. You can enable it from the GUI."):
                        return new ValidateResponseModel {
                            IsValid = false,
                            Message = localizer["PublicAPIIsDisabledYouCanEnableItFromTheTELVONEXAudioManagerProGUI"]
                        };
                    default:
                        // This throws HttpRequestException, which the first catch below rethrows
                        // as ConnectException.
                        response.EnsureSuccessStatusCode();
                        break;
                }
            }

            var responseJson = await response.Content.ReadAsStringAsync(ct);
            // The result is thrown away. The body is parsed only to check it, and an exception
            // from parsing ends in the generic catch.
            _ = JsonWrapper.Deserialize<ServerInfoDto>(responseJson, options, true)!;

            return new ValidateResponseModel {
                IsValid = true
            };
        } catch (HttpRequestException htx) {
            throw new ConnectException(htx.Message, htx);
        } catch (Exception ex) {
            // Reached by everything except HttpRequestException, including cancellation through
            // ct, which gives an invalid result rather than propagating. The warning is logged
            // only when verbose is set.
            if (verbose) {
                logger.LogWarning(ex, "Could not access TELVONEX Audio Manager Pro server with the provided settings. Url: {url}", settings.Url);
            }

            return new ValidateResponseModel {
                IsValid = false,
                Message = localizer["CouldNotConnectToAAMP"]
            };
        }
    }
}
