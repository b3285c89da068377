/*
 * Registers owner and user NATS clients as singletons, each built by an IClientFactory taken from
 * the container when the client is first resolved. Both clients share one resilience pipeline
 * factory, which is created once at registration. Its retry policy allows up to three retries,
 * caps each delay at five seconds and logs every failed attempt as an error. IClientFactory must
 * be registered before either client is first resolved.
 */
using System;
using System.Buffers;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.RetrialHandling;
using Telvonex.Acs.ServiceApi.NatsCommunication.Resilience;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Polly.Retry;
using IClientFactory = Telvonex.Acs.ServiceApi.AsyncApi.Client.IClientFactory;

namespace Lannetor.Component.Config.Extensions.DependencyInjection;

public static class NatsConnectionBuilderExtensions
{
    public static Microsoft.Extensions.DependencyInjection.IServiceCollection ConfigureAcsNatsServices(
        this Microsoft.Extensions.DependencyInjection.IServiceCollection services)
    {
        // Built outside the lambdas, so the owner and user clients receive the same pipeline
        // factory instance.
        var resiliencePipelineFactory = CreateResiliencePipelineFactory();

        services.AddSingleton<IOwnerClient>(provider => CreateOwnerClient(provider, resiliencePipelineFactory));
        services.AddSingleton<IUserClient>(provider => CreateUserClient(provider, resiliencePipelineFactory));

        return services;
    }

    private static IOwnerClient CreateOwnerClient(IServiceProvider provider,
        IResiliencePipelineFactory resiliencePipelineFactory)
    {
        // Throws if IClientFactory is not registered; the error surfaces on first resolution of
        // IOwnerClient, not at registration.
        var clientFactory = provider.GetRequiredService<IClientFactory>();

        return clientFactory.CreateOwnerClient(name: "telvonex_lannetor",
            account: "AcsTriggersClient",
            resilliencePipelineFactory: resiliencePipelineFactory);
    }

    private static IUserClient CreateUserClient(IServiceProvider provider,
        IResiliencePipelineFactory resiliencePipelineFactory)
    {
        var clientFactory = provider.GetRequiredService<IClientFactory>();

        return clientFactory.CreateUserClient(name: "telvonex_lannetor",
            account: "AcsTriggersClient",
            resilliencePipelineFactory: resiliencePipelineFactory);
    }
    
    private static IResiliencePipelineFactory CreateResiliencePipelineFactory() =>
    new NatsResiliencePipelineFactory(
        configure: (options, _, _) =>
        {
            // Upper bound on the wait between retries, whatever backoff the options compute.
            options.MaxDelay = TimeSpan.FromSeconds(5);
            options.MaxRetryAttempts = 3;
        },
        onRetryHandler: (log, _, onRetryArgument) =>
        {
            // AttemptNumber is logged with each retry, so three retries give at most three error
            // entries per operation.
            log.LogError("Failed attempt {Opt}", onRetryArgument.AttemptNumber);
            return Task.CompletedTask;
        });
}
