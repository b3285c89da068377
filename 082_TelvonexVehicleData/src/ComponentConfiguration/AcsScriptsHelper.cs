/*
 * Picks the external IP address by trying each address found in the server certificate in turn.
 * Each candidate is written into the shared configuration and then a version request is made. The
 * loop stops at the first success. If no attempt succeeds, the last address tried stays in the
 * configuration.
 */
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Microsoft.Extensions.DependencyInjection;

namespace Telvonex.Vehicle.Data.ComponentConfiguration;

public static class AcsScriptsHelper
{

    public static async Task AssignAcsIpAddressAsync(IServiceProvider serviceProvider, CancellationToken ct)
    {
        var certificateService = serviceProvider.GetRequiredService<ICertificateService>();
        var configuration = serviceProvider.GetRequiredService<Configuration>();
        var serviceHelper = serviceProvider.GetRequiredService<IServiceHelper>();

        certificateService.TryGetCertificate();
        var ipAddresses = certificateService.GetIPAddressesFromCertificate(configuration.ServerCertificate);

        foreach (var ipAddress in ipAddresses)
        {
            // The assignment changes the shared configuration instance, so each failed candidate
            // is replaced by the next one.
            configuration.ExternalIPAddress = ipAddress;
            var externalCommunicationIsSuccessful = await serviceHelper.GetAcsApiVersionAsync(ct);
            if (externalCommunicationIsSuccessful)
                break;
        }
    }
}
