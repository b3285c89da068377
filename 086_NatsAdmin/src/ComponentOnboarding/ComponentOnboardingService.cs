/*
 * Registers the broker users that must always exist, then serves component sync requests over the
 * async API. StartAsync first adds or updates a user for each required component in the current
 * NATS user configuration and reloads it. It then subscribes the injected sync handler through a
 * lazily created owner client. A failure in either step triggers a broker crash scan before the
 * exception propagates, and the subscription is only attempted once the reload has succeeded.
 * StopAsync stops the user configuration service, disposes the subscription if one exists, and
 * disposes the owner client, logging failures instead of throwing them.
 */
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.Client.RequestHandling;
using Telvonex.Acs.ServiceApi.AsyncApi.Subscription;
using Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1;
using Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Models;
using Microsoft.Extensions.Logging;
using NatsAdmin.Common;
using NatsAdmin.NatsBroker.CrashDetection;
using NatsAdmin.NatsConfiguration;
using NatsAdmin.NatsConfiguration.Model;

namespace NatsAdmin.ComponentOnboarding;

internal class ComponentOnboardingService : IComponentOnboardingService, ILongRunningService
{
    private ILogger<ComponentOnboardingService> logger;
    private IComponentPermissionsService componentPermissionsService;
    private IRequestHandler<ISyncComponentsRequestsChannelV1, SyncComponentsRequestV1, SyncComponentsReplyV1> componentsSyncHandler;
    private INatsUserConfigurationService natsUserConfigurationService;
    private INatsBrokerCrashDetectionService brokerCrashDetectionService;
    /// <summary>
    /// Created on first access to Value. StopAsync reads Value too, so it creates a client just to
    /// dispose it if StartAsync never subscribed.
    /// </summary>
    private readonly Lazy<IOwnerClient> ownerClient;

    /// <summary>
    /// Components whose users are bootstrapped at startup, keyed to their usernames.
    /// ImmutableDictionary.Add throws on a duplicate key, so each component can appear only once.
    /// </summary>
    internal static readonly ImmutableDictionary<ComponentId, string> RequiredComponentIdToUsernameMap =
        ImmutableDictionary.Create<ComponentId, string>()
            .Add(ComponentId.NatsAdmin, UsernameProvider.GetUsername(ComponentId.NatsAdmin))
            .Add(ComponentId.AcsServer, UsernameProvider.GetUsername(ComponentId.AcsServer));
    public static readonly ImmutableArray<string> RequiredComponentUsernames =
        [.. RequiredComponentIdToUsernameMap.Values];

    private ISubscriber<ISyncComponentsRequestsChannelV1>? syncComponentsSubscriber;
    private IAsyncDisposable? syncComponentsSubscription;

    public ComponentOnboardingService(
        ILogger<ComponentOnboardingService> logger,
        IClientFactory clientFactory,
        IComponentPermissionsService componentPermissionsService,
        IRequestHandler<ISyncComponentsRequestsChannelV1, SyncComponentsRequestV1, SyncComponentsReplyV1>
            componentsSyncHandler,
        INatsUserConfigurationService natsUserConfigurationService,
        INatsBrokerCrashDetectionService brokerCrashDetectionService)
    {
        this.logger = logger;
        this.componentPermissionsService = componentPermissionsService;
        this.componentsSyncHandler = componentsSyncHandler;
        this.natsUserConfigurationService = natsUserConfigurationService;
        this.brokerCrashDetectionService = brokerCrashDetectionService;
        // The factory captures clientFactory, and the client is identified by the NatsAdmin
        // component id and this class name.
        ownerClient = new Lazy<IOwnerClient>(() =>
            clientFactory.CreateOwnerClient(ComponentId.NatsAdmin.Id, nameof(ComponentOnboardingService)));
    }

    public async Task StartAsync(CancellationToken ct)
    {
        logger.LogDebug("Starting component onboarding service.");
        try
        {
            await BootstrapDefaultComponentOnboardingAsync(ct);
            await StartSubscriptionToSyncComponentsChannel(ct);
        }
        catch (Exception)
        {
            // Any startup failure requests a crash scan first; the bare throw then rethrows the
            // same exception with its original stack trace.
            brokerCrashDetectionService.TriggerCrashScan();

            throw;
        }
    }

    public async Task StopAsync()
    {
        logger.LogDebug("Stopping the service...");

        try
        {
            // A false result is only logged, and shutdown continues with the subscription and
            // client.
            var stopSuccess = await natsUserConfigurationService.StopAsync();
            if (!stopSuccess) logger.LogWarning("Failed to stop NatsUserConfigurationService");
            
            // Still null if StartAsync failed before subscribing or never ran.
            if (syncComponentsSubscription is not null)
                await syncComponentsSubscription.DisposeAsync();

            // Disposed after the subscription, which was obtained from this client.
            await ownerClient.Value.DisposeAsync();

            logger.LogInformation("The service was stopped successfully.");
        }
        catch (Exception ex)
        {
            // Exceptions are logged and swallowed, so StopAsync does not throw; the steps after a
            // failing one are skipped.
            logger.LogError(ex, "Failed stopping the component onboarding service.");
        }
    }

    private async Task StartSubscriptionToSyncComponentsChannel(CancellationToken ct)
    {
        try
        {
            logger.LogDebug("Start subscription to sync components channel");

            syncComponentsSubscriber = ownerClient.Value.GetSubscriber<ISyncComponentsRequestsChannelV1>();
            syncComponentsSubscription =
                await syncComponentsSubscriber.SubscribeAsync(componentsSyncHandler, ct);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Starting subscription failed.");
            // Wrapped so StartAsync's catch sees an InvalidOperationException carrying the
            // original cause.
            throw new InvalidOperationException("Starting subscription failed.", ex);
        }
    }

    private async Task BootstrapDefaultComponentOnboardingAsync(CancellationToken ct)
    {
        try
        {
            logger.LogDebug("Starting default component onboarding");
            // The current configuration is fetched and each required user is added or updated in
            // it, then written back in one step after the loop.
            var userConfiguration = natsUserConfigurationService.GetUserConfiguration();
            foreach (var (componentId, username) in RequiredComponentIdToUsernameMap)
            {
                // Each user combines the mapped username with the component's publish and
                // subscribe permissions from the permissions service.
                var defaultUser = new User(username,
                    componentPermissionsService.GetPublishPermissions(componentId),
                    componentPermissionsService.GetSubscribePermissions(componentId));
                userConfiguration.AddOrUpdateUser(defaultUser);
            }

            // A single write and reload after the loop, so the broker receives all required users
            // together; a failure here aborts startup.
            await natsUserConfigurationService.SetUserConfigurationAndReloadAsync(userConfiguration, ct, useSignalFallback: true);
            logger.LogDebug("Finished default component onboarding");
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to onboard default components");
            // Wrapped with a fixed message; StartAsync then triggers the crash scan and rethrows
            // it.
            throw new InvalidOperationException("Failed to onboard default components", ex);
        }
    }
}
