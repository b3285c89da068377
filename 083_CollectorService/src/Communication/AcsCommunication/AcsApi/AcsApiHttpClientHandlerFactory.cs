/*
 * Builds a new HttpClientHandler on each call. Its server certificate check is delegated to the
 * certificate service, and it sends the process's default credentials.
 */
using System.Net.Http;
using Microsoft.Extensions.Logging;

namespace CollectorService.Communication.AcsCommunication.AcsApi;

public class AcsApiHttpClientHandlerFactory(ILogger<IAcsApiHttpClientHandlerFactory> logger, IAcsCertificateService acsCertificateService) : IAcsApiHttpClientHandlerFactory
{
    public HttpClientHandler GetClientHandler()
    {
        logger.LogDebug("Creating new client handler");
        return new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = acsCertificateService.ValidateCertificateAgainstAcs,
            UseDefaultCredentials = true
        };
    }
}
