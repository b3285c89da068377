/*
 * Handles sync-components requests by making the broker's user configuration match the listed
 * component IDs. Each listed component gets a user added or updated with publish and subscribe
 * permissions from the permissions service, and users not listed are removed unless their username
 * is required. The changed configuration is then saved and reloaded, and telemetry is sent early
 * when the user count changed. A failure anywhere is answered with a Failed reply and starts a
 * broker crash scan, as does a subscription error.
 */
using System.Diagnostics.CodeAnalysis;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.Client.RequestHandling;
using Telvonex.Acs.ServiceApi.AsyncApi.Subscription;
using Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1;
using Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1;
using Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Models;
using NatsAdmin.Common;
using NatsAdmin.NatsBroker.CrashDetection;
using NatsAdmin.NatsConfiguration;
using NatsAdmin.NatsConfiguration.Model;
using NatsAdmin.Telemetry;

namespace NatsAdmin.ComponentOnboarding;

[SuppressMessage("Design", "CA1031:Do not catch general exception types")]
internal class SyncComponentsRequestsChannelHandler(
    ILogger<SyncComponentsRequestsChannelHandler> logger,
    ITelemetryScheduleService telemetryScheduleService,
    INatsUserConfigurationService natsUserConfigurationService,
    IComponentPermissionsService componentPermissionsService,
    INatsBrokerCrashDetectionService natsBrokerCrashDetectionService)
    : IRequestHandler<ISyncComponentsRequestsChannelV1, SyncComponentsRequestV1, SyncComponentsReplyV1>,
        INotifySubscriptionError<ISyncComponentsRequestsChannelV1>
{
    public async Task<SyncComponentsReplyV1> HandleRequestAsync(SyncComponentsRequestV1 request, CancellationToken ct)
    {
        try
        {
            var componentIds = new List<string>();
            // A null list is treated as empty, which removes every user that is not required.
            componentIds.AddRange(request.ComponentIds ?? []);

            logger.LogDebug("Received sync components request with {ComponentCount} components", componentIds.Count);

            var users = natsUserConfigurationService.GetUserConfiguration();
            // Only counts are compared, so adding one user and removing another gives equal counts
            // and no early telemetry.
            var numberOfUsersBeforeSync = users.Users.Count();

            SyncUsers(users, componentIds);

            var numberOfUsersAfterSync = users.Users.Count();

            await natsUserConfigurationService.SetUserConfigurationAndReloadAsync(users, ct, false);

            if (numberOfUsersBeforeSync != numberOfUsersAfterSync)
                telemetryScheduleService.TriggerTelemetrySending();

            logger.LogDebug("Synced users and triggered config reload");
            return CreateSyncComponentsReply(ReplyStatusCode.Ok, "OK");
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed to sync users");
            natsBrokerCrashDetectionService.TriggerCrashScan();
            // The exception message is passed back to the requester in the reply text.
            return CreateSyncComponentsReply(ReplyStatusCode.Failed, $"Failed to sync components: {e.Message}");
        }
    }

    public void OnSubscriptionError(Exception exception)
    {
        try
        {
            // Guarded separately so a failing scan does not stop the original subscription error
            // from being logged below.
            natsBrokerCrashDetectionService.TriggerCrashScan();
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed starting scan for broker crash.");
        }

        logger.LogError(exception, "A subscription error has been detected by the sync components request handler.");
    }

    private void SyncUsers(IUserConfiguration userConfiguration,
        IEnumerable<string> componentIds)
    {
        // Ensure that all components that should be synced have been resolved to a username before syncing.
        var components = componentIds
            .Select(componentIdText =>
            {
                var componentId = new ComponentId(componentIdText);
                // Usernames are lowercased, so IDs differing only in letter case map to the same
                // user.
                return (componentId, username: UsernameProvider.GetUsername(componentId));
            })
            .ToList();

        foreach (var (componentId, username) in components)
        {
            var publishPermissions = componentPermissionsService.GetPublishPermissions(componentId);
            var subscribePermissions = componentPermissionsService.GetSubscribePermissions(componentId);

            userConfiguration.AddOrUpdateUser(username, publishPermissions, subscribePermissions);
        }

        // Except works as a set difference with ordinal string comparison; ToList materialises the
        // result before removal so the users collection isn't changed while it is being
        // enumerated.
        var componentsToRemove = userConfiguration.Users
            .Select(user => user.Username)
            .Except(components.Select(component => component.username))
            .ToList();

        foreach (var username in componentsToRemove)
        {
            // Required users stay even when the request does not list them.
            if (ComponentOnboardingService.RequiredComponentUsernames.Contains(username))
                logger.LogDebug("Skipped removing user {User} from the user configuration as it is a required user.",
                    username);
            else
                userConfiguration.RemoveUser(username);
        }
    }

    private static SyncComponentsReplyV1 CreateSyncComponentsReply(int code, string message)
    {
        return new SyncComponentsReplyV1
        {
            ReplyStatus = new ReplyStatusV1 { StatusCode = code, StatusMessage = message }
        };
    }
}
