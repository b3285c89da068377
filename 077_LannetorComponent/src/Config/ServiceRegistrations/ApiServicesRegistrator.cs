/*
 * Registers the web API layer in the DI container: an authentication service, a scoped WebSocket
 * request handler, a custom authentication scheme set as the default, controllers with an
 * authorization convention, a named CORS policy, and the NATS-based service API. ConfigureApi is
 * the public entry point and calls ConfigureNats last.
 */
using Lannetor.Component.BFF.Shared.Utils;
using Lannetor.Component.Config.Api;
using Lannetor.Component.Config.Api.Conventions;
using Lannetor.Component.Config.Api.Schemes;
using Lannetor.Component.Config.Extensions.DependencyInjection;
using Lannetor.Component.Core.AcsTriggers;
using Telvonex.Acs.ServiceApi.DependencyInjection;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;

namespace Lannetor.Component.Config.ServiceRegistrations;

public static class ApiServicesRegistrator
{
    public static IServiceCollection ConfigureApi(this IServiceCollection services)
    {
        services.AddSingleton<IApiAuthentication, ApiAuthentication>();
        services.AddScoped<IWebSocketRequestHandler, WebSocketRequestHandler>();
        services.AddAuthentication(options =>
        {
            // Because this is the only scheme added here and it is set as DefaultScheme, ASP.NET
            // Core falls back to its handler for authenticate, challenge and forbid.
            options.AddScheme<AuthorizationSchemeHandler>("customForbidScheme", "Handle forbidden result");
            options.DefaultScheme = "customForbidScheme";
        });
        services.AddControllers(options =>
        {
            // Application model conventions run once at startup over the discovered controllers
            // and their actions.
            options.Conventions.Add(new AuthorizationConvention());
        });
        services.AddCors(options =>
        {
            options.AddPolicy("ComponentFrontend", corsBuilder =>
            {
                corsBuilder.AllowAnyOrigin();
                corsBuilder.AllowAnyHeader();
                corsBuilder.AllowAnyMethod();
            });
        });
        ConfigureNats(services);
        return services;
    }

    private static void ConfigureNats(this IServiceCollection services)
    {
        services.ConfigureAcsNatsServices();
        // Transient lifetime gives every resolution a fresh settings provider.
        services.AddTransient<INatsConnectionSettingsProvider, NatsConnectionSettingsProvider>();
        services.AddAcsServiceApi();
    }
}
