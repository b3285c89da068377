/*
 * Registers the component's outbound HTTP clients. The ACS typed client gets Basic authentication
 * and a custom certificate callback. The digest-authenticated AAM client takes its base address,
 * credentials and certificate check from stored settings. The remaining API client classes are
 * added as singletons or scoped services. The AAM client and handler setups each open a scope so
 * they can reach the scoped settings and certificate services.
 */
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Clients.Aam;
using Lannetor.Component.Config.AcsSystemInfo.Clients;
using Lannetor.Component.Config.Extensions.DependencyInjection;
using Lannetor.Component.Config.Telemetry.Clients;
using Lannetor.Component.Telemetry.Clients;
using Lannetor.Component.Core.Destination;
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Core.Target.Client;
using System.Net;
using System.Security.Authentication;
using System.Text;
using Lannetor.Component.Core.AcsActions.Clients;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Clients;
using Lannetor.Component.Core.AcsLogging.AuditLogging.Clients;
using Lannetor.Component.Core.AcsLogging.Events.Clients;
using Lannetor.Component.Core.AcsTriggers.Client;
using Lannetor.Component.Core.AudioFiles.Client;
using Lannetor.Component.Core.AudioSessions.Client;
using Lannetor.Component.Core.Data.Database.Nats.Client;
using Lannetor.Component.Core.ServerInfo.Client;
using Lannetor.Component.Core.StreamingProfiles.Clients;
using Lannetor.Component.Core.UserPermissions.Clients;
using Lannetor.Component.Core.VolumeControllers.Client;
using Lannetor.Component.Core.WebPages.Clients;
using Lannetor.Component.EventBridge.EventListener.Clients;
using Lannetor.Component.Shared;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System.Net.Security;

namespace Lannetor.Component.Config.ServiceRegistrations;

/// <summary>
/// Registers HTTP clients and outbound integrations used by the component.
/// </summary>
public static class HttpClientsRegistrator
{
    public static IServiceCollection ConfigureHttpClients(
        this IServiceCollection services)
    {
        services.RegisterAcsHttpClient();
        services.RegisterAamHttpClient();
        services.RegisterClients();

        return services;
    }

    private static void RegisterClients(this IServiceCollection services)
    {
        // These three are singletons shared across all scopes, while the clients below are created
        // once per scope.
        services.AddSingleton<ITelemetryClient, TelemetryClient>();
        services.AddSingleton<IAcsSystemInfoClient, AcsSystemInfoClient>();
        services.AddSingleton<IEventSubscriptionClient, EventSubscriptionClient>();
        
        services.AddScoped<IWebPageClient, WebPageClient>();
        services.AddScoped<IAcsActionClient, AcsActionClient>();
        services.AddScoped<ITargetClient, TargetClient>();
        services.AddScoped<IWebPageFeatureClient, WebPageFeatureClient>();
        services.AddScoped<IUserPermissionsClient, UserPermissionsClient>();
        services.AddScoped<IAudioFilesClient, AudioFilesClient>();
        services.AddScoped<IAudioSessionClient , AudioSessionClient>();
        services.AddScoped<IAuditLoggingClient, AuditLoggingClient>();
        services.AddScoped<IVolumeControllerClient, VolumeControllerClient>();
        services.AddScoped<IAlarmLoggingClient, AlarmLoggingClient>();
        services.AddScoped<IEventLoggingClient, EventLoggingClient>();
        services.AddScoped<IServerInfoClient, ServerInfoClient>();
        services.AddScoped<IAcsTriggersClient, AcsTriggersClient>();
        services.AddScoped<IDatabaseConnectionClient, DatabaseConnectionClient>();
        services.AddScoped<IStreamingProfilesClient, StreamingProfilesClient>();
        
        services.AddScoped<ISingleUseDigestClient, SingleUseDigestClient>();
    }

    private static void RegisterAcsHttpClient(this IServiceCollection services)
    {
        services.AddHttpClient<IAcsClient, AcsClient>(client =>
            {
                // The Basic credential is user:password with an empty user and the external API
                // key as the password; for example, key k1 gives ":k1", which is then Base64
                // encoded. This lambda runs each time the factory creates the client, so the key
                // and base URL are read again for every new client.
                var bytes = Encoding.UTF8.GetBytes(":" + ComponentConfiguration.GetExternalApiKey());
                var base64Secret = Convert.ToBase64String(bytes);
                
                client.DefaultRequestHeaders.Authorization =
                    new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", base64Secret);
                client.BaseAddress = new Uri(ComponentConfiguration.AcsApiBaseUrl);
            })
            .ConfigurePrimaryHttpMessageHandler(() =>
            {
                // UseDefaultCredentials makes the handler answer integrated-authentication
                // challenges with the process account's credentials, in addition to the Basic
                // header set above.
                return new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback =
                    CertificateService.ValidateCertificate,
                    UseDefaultCredentials = true
                };
            });
    }

    private static void RegisterAamHttpClient(this IServiceCollection services)
    {
        // AAM settings are read twice: once per client for the base address and once per handler
        // for the credentials. If settings change between handler builds, the two can differ.
        services.AddDigestHttpClient<IAamClient, AamClient>()
            .ConfigureHttpClient(ConfigureAamHttpClient)
            .ConfigurePrimaryHttpMessageHandler(ConfigureHandler);
    }

    private static void ConfigureAamHttpClient(IServiceProvider sp, HttpClient client)
    {
        using var scope = sp.CreateScope();
        var settingsService = scope.ServiceProvider.GetRequiredService<ISettingsService>();

        // Without stored AAM settings the base address stays unset. With a Url value U, the base
        // address becomes U + "/api/", and relative request paths resolve under it.
        if (settingsService.TryGetAamSettings(out var settings))
            client.BaseAddress = new Uri(settings?.Url + "/api/");
    }

    private static SocketsHttpHandler ConfigureHandler(IServiceProvider sp)
    {
        var scope = sp.CreateScope();
        var scopedSp = scope.ServiceProvider;
        var certificateService = scopedSp.GetRequiredService<CertificateService>();
        var settingsService = scopedSp.GetRequiredService<ISettingsService>();

        var credentials = new CredentialCache();
        // Only TLS 1.2 and 1.3 are offered, and the server certificate is checked by the AAM
        // validation method on CertificateService.
        var sslOptions = new SslClientAuthenticationOptions
        {
            EnabledSslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13,
            RemoteCertificateValidationCallback = certificateService.ValidateAamCertificateOrThrowThumbprint
        };

        // When no settings exist, the empty cache stays in place and digest challenges get no
        // credentials. With settings, credentials are stored only for URIs under Url + "/api/",
        // the same prefix used as the base address.
        if (settingsService.TryGetAamSettings(out var settings))
        {
            var serviceUrl = settings?.Url + "/api/";
            credentials = new CredentialCache
            {
                {
                    new Uri(serviceUrl),
                    "Digest",
                    new NetworkCredential(settings?.Username, settings?.Password)
                }
            };
        }

        // Credentials are fixed when the factory builds this handler, so changed AAM settings
        // reach requests only after a new handler is created. The two-minute pooled connection
        // lifetime recycles sockets but does not reread settings.
        return new SocketsHttpHandler
        {
            Credentials = credentials,
            PooledConnectionLifetime = TimeSpan.FromMinutes(2),
            SslOptions = sslOptions
        };
    }
}
