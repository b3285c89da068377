/*
 * Creates the HttpClientHandler for the API clients, handing server certificate checks to the
 * certificate service and sending the process's default credentials.
 */
namespace NatsAdmin.Communication.HttpCommunication;

public class AcsApiHttpClientHandlerFactory(
    ILogger<IAcsApiHttpClientHandlerFactory> logger,
    IAcsCertificateService acsCertificateService)
    : IAcsApiHttpClientHandlerFactory
{
    private readonly ILogger<IAcsApiHttpClientHandlerFactory> logger = logger;
    private readonly IAcsCertificateService acsCertificateService = acsCertificateService;

    public HttpClientHandler GetClientHandler()
    {
        logger.LogDebug("Creating new client handler");

        // A new handler is built per call, so each handler has its own connection pool.
        return new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = acsCertificateService.ValidateCertificateAgainstAcs,
            UseDefaultCredentials = true
        };
    }
}
