/*
 * Registers the application's outgoing HTTP clients and its data protection in the
 * dependency-injection container. The ACS client sends a Basic authorization header built from the
 * external API key and checks server certificates through CertificateService. The AAM client reads
 * its base URL and Digest credentials from ISettingsService each time the factory configures a
 * client or builds a primary handler. When no AAM settings exist, both the base URL and the
 * credentials stay unset. Data protection keys are saved to disk and wrapped with DPAPI.
 */
using System.Net;
using System.Net.Security;
using Lannetor.Component.Clients.Aam;
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Config;
using Lannetor.Component.Config.Extensions.DependencyInjection;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Shared;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.DependencyInjection;
using System.Security.Authentication;

namespace Lannetor.Component;

public static class WebApplicationFactoryExtensions
{
    public static IServiceCollection RegisterAcsHttpClient(this IServiceCollection services)
    {

        services.AddHttpClient<IAcsClient, AcsClient>(client =>
        {
            // The Basic credential is an empty user name with the API key as password: ":" plus
            // the key, UTF-8 encoded, then Base64.
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(":" + ComponentConfiguration.GetExternalApiKey())));
            client.BaseAddress = new Uri(ComponentConfiguration.AcsApiBaseUrl);
        })
        .ConfigurePrimaryHttpMessageHandler(() =>
        new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = CertificateService.ValidateCertificate,
            UseDefaultCredentials = true,
        });

        return services;
    }

    public static IServiceCollection RegisterAamHttpClient(this IServiceCollection services)
    {
        services.AddDigestHttpClient<IAamClient, AamClient>()
                .ConfigureHttpClient((sp, client) =>
                {
                    var adminAamSettings = sp.CreateScope().ServiceProvider.GetRequiredService<ISettingsService>().GetAamSettings();
                    if (adminAamSettings != null)
                    {
                        // Without settings, BaseAddress stays unset, so relative request URIs
                        // cannot be resolved.
                        client.BaseAddress = new Uri(adminAamSettings.Url + "/api/");
                    }
                })
               .ConfigurePrimaryHttpMessageHandler(ConfigureHandler);

        return services;
    }

    public static IServiceCollection RegisterDpApiProtection(this IServiceCollection services)
    {
        services.AddDataProtection()
            .SetApplicationName("TELVONEX Audio Manager Pro")
            .PersistKeysToFileSystem(new DirectoryInfo(ComponentConfiguration.ComponentDataPath + @"\Keys"))
            .SetDefaultKeyLifetime(DateTime.UtcNow.AddYears(10) - DateTime.UtcNow)
            .ProtectKeysWithDpapi(true);

        return services;
    }

    /// <summary>
    /// Builds the AAM primary handler: TLS 1.2 or 1.3 only, certificates checked by
    /// CertificateService, and Digest credentials for the configured URL.
    /// </summary>
    private static SocketsHttpHandler ConfigureHandler(IServiceProvider sp)
    {
        using var scope = sp.CreateScope();
        var services = scope.ServiceProvider;

        var settings = services.GetRequiredService<ISettingsService>().GetAamSettings();
        var certificateService = services.GetRequiredService<CertificateService>();

        // Stays empty when no AAM settings exist, so the handler has no credential to answer a
        // Digest challenge.
        var cache = new CredentialCache();
        var sslOptions = new SslClientAuthenticationOptions
        {
            EnabledSslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13,
            RemoteCertificateValidationCallback = certificateService.ValidateAamCertificateOrThrowThumbprint
        };

        if (settings != null)
        {
            var url = settings.Url + "/api/";

            // The credential is keyed to the same "/api/" URL that the client uses as BaseAddress,
            // so requests under that prefix use it.
            cache = new CredentialCache
            {
                {
                    new Uri(url),
                    "Digest",
                    new NetworkCredential(settings.Username, settings.Password)
                }
            };
        }

        // Pooled connections are dropped after two minutes instead of being reused indefinitely.
        return new SocketsHttpHandler
        {
            Credentials = cache,
            PooledConnectionLifetime = TimeSpan.FromMinutes(2),
            SslOptions = sslOptions
        };
    }
}
