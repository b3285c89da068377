/*
 * Talks to the ACS server's component-trigger service over request channels and one publish
 * channel, always as component "telvonex_lannetor" and, where a group is named, group
 * "LanneTorComponentTriggers". Each request method gets a typed requester from the injected
 * IUserClient, sends one request, then checks the reply status with ReplyStatusCode.IsOk. How a
 * non-OK status is reported depends on the method: list calls log and throw AcsTriggerException,
 * add, remove and update calls log and return false, and the single-trigger lookup returns null.
 * The group must be registered with AddTriggerGroupAsync before triggers in it can be added or
 * fired, and RemoveTriggerGroupAsync targets that same group. The client keeps no state of its own
 * between calls beyond the two injected services.
 */
using Lannetor.Component.Core.AcsLogging.Shared;
using Lannetor.Component.Core.AcsTriggers.Dto;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Exceptions;
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Lannetor.Component.Core.Shared;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.FireInstances.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.FireInstances.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.GetTrigger.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.GetTrigger.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListGroups.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListGroups.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListInstances.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListInstances.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListTriggers.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListTriggers.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterGroup.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterGroup.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterTrigger.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterTrigger.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UnregisterGroup.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UnregisterGroup.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UnregisterTrigger.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UnregisterTrigger.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UpdateTrigger.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UpdateTrigger.V1.Models;
using Microsoft.Extensions.Logging;
namespace Lannetor.Component.Core.AcsTriggers.Client;

/// <summary>
/// Wraps the ACS component trigger request channels for component "telvonex_lannetor". Transport
/// exceptions matched by each catch filter become AcsTriggerException with the original as inner
/// exception. Anything else passes through unchanged, including OperationCanceledException from the
/// token.
/// </summary>
public class AcsTriggersClient : IAcsTriggersClient
{
    /// <summary>
    /// Source of every requester and publisher; a new typed channel handle is requested from it on
    /// each call.
    /// </summary>
    private readonly IUserClient userClient;
    private readonly ILogger<AcsTriggersClient> logger;

    /// <summary>
    /// Both dependencies are stored without null checks, so a null argument only surfaces at the
    /// first call that uses it.
    /// </summary>
    public AcsTriggersClient(IUserClient userClient, ILogger<AcsTriggersClient> logger)
    {
        this.userClient = userClient;
        this.logger = logger;
    }

    #region Triggers

    /// <summary>
    /// Returns the server's group list as is, without mapping to local DTOs, so callers see the
    /// service model type directly.
    /// </summary>
    public async Task<IReadOnlyList<Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models.TriggerGroupV1>> GetTriggerGroupsAsync(CancellationToken ct)
    {
        try
        {
            var requester = userClient.GetRequester<IListGroupsRequestsChannelV1, ListGroupsRequestV1, ListGroupsResponseV1>();

            var listGroupsRequest = new ListGroupsRequestV1 { ComponentId = "telvonex_lannetor" };

            // An OperationCanceledException from the token is not matched by the catch filter
            // below and reaches the caller unwrapped.
            var response = await requester.RequestAsync(listGroupsRequest, ct);

            // A non-OK status is both logged with its code and message and turned into an
            // exception, so callers never receive a partial or empty list for a failed call.
            if(!Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1.ReplyStatusCode.IsOk(response.ReplyStatus.StatusCode))
            {
                logger.LogError("Failed to get trigger groups, {StatusCode}: {StatusMessage}", response.ReplyStatus.StatusCode, response.ReplyStatus.StatusMessage);
                throw new AcsTriggerException("Failed to get trigger groups");
            }

            return response.Groups;
        }
        catch (Exception ex) when (ex is ConnectionException or NATS.Client.NATSException)
        {
            throw new AcsTriggerException("Failed to get trigger groups", ex);
        }
    }

    public async Task<bool> AddTriggerGroupAsync(CancellationToken ct)
    {
        try
        {
            var requester = userClient.GetRequester<IRegisterGroupRequestsChannelV1, RegisterGroupRequestV1, RegisterGroupResponseV1>();

            // The group definition comes from GetLanneTorComponentGroupRequest, which holds the
            // same ComponentId and GroupId that every other call here uses.
            var response = await requester.RequestAsync(GetLanneTorComponentGroupRequest(), ct);
            if(!Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1.ReplyStatusCode.IsOk(response.ReplyStatus.StatusCode))
            {
                logger.LogError("Failed to add trigger group, {StatusCode}: {StatusMessage}", response.ReplyStatus.StatusCode, response.ReplyStatus.StatusMessage);
                // A rejected registration is only logged and reported as false; callers decide
                // whether that is fatal.
                return false;
            }
            return true;
        }
        catch (Exception ex) when (ex is ConnectionException or NATS.Client.NATSException)
        {
            throw new AcsTriggerException("Failed to add trigger groups", ex);
        }
    }

    /// <summary>
    /// ComponentId and GroupId must equal the values in GetLanneTorComponentGroupRequest, or this
    /// removes a different group than the one registered.
    /// </summary>
    public async Task<bool> RemoveTriggerGroupAsync(CancellationToken ct)
    {
        try
        {
            var requester = userClient.GetRequester<IUnregisterGroupRequestsChannelV1, UnregisterGroupRequestV1, UnregisterGroupResponseV1>();

            // The identifiers are written inline and must match those in
            // GetLanneTorComponentGroupRequest.
            var response = await requester.RequestAsync(
                new UnregisterGroupRequestV1
                {
                    ComponentId = "telvonex_lannetor",
                    GroupId = "LanneTorComponentTriggers"
                }, ct);
            if (!Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1.ReplyStatusCode.IsOk(response.ReplyStatus.StatusCode))
            {
                logger.LogError("Failed to remove trigger group, {StatusCode}: {StatusMessage}", response.ReplyStatus.StatusCode, response.ReplyStatus.StatusMessage);
                return false;
            }
            return true;
        }
        catch (Exception ex) when (ex is ConnectionException or NATS.Client.NATSException)
        {
            throw new AcsTriggerException("Failed to remove trigger groups", ex);
        }
    }

    /// <summary>
    /// Lists every trigger of the component across its groups, since the request carries only the
    /// ComponentId.
    /// </summary>
    public async Task<List<AcsTriggerDto>> GetAllTriggersAsync(CancellationToken ct)
    {
        try
        {
            var requester = userClient.GetRequester<IListTriggersRequestsChannelV1, ListTriggersRequestV1, ListTriggersResponseV1>();

            var response = await requester.RequestAsync(
                new ListTriggersRequestV1
                {
                    ComponentId = "telvonex_lannetor"
                }, ct);
            if (!Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1.ReplyStatusCode.IsOk(response.ReplyStatus.StatusCode))
            {
                // Unlike the other failures, this log line carries no status code or message from
                // the reply.
                logger.LogError("Failed to get triggers");
                throw new AcsTriggerException("Failed to get triggers");
            }

            // Each server trigger is mapped with ToTriggerDto; an empty server list yields an
            // empty list, not null.
            return response.Triggers.Select(trigger => trigger.ToTriggerDto()).ToList();
        }
        catch (Exception ex) when (ex is ConnectionException or NATS.Client.NATSException)
        {
            throw new AcsTriggerException("Failed to get triggers", ex);
        }
    }

    public async Task<AcsTriggerDto?> GetTriggerAsync(string triggerId, CancellationToken ct)
    {
        try
        {
            var requester = userClient.GetRequester<IGetTriggerRequestsChannelV1, GetTriggerRequestV1, GetTriggerResponseV1>();
            // The trigger is addressed by component, group and the given triggerId.
            var response = await requester.RequestAsync(
                new GetTriggerRequestV1
                {
                    ComponentId = "telvonex_lannetor",
                    GroupId = "LanneTorComponentTriggers",
                    TriggerId = triggerId
                });

            // Any non-OK status, not only a missing trigger, yields null here and is logged at
            // information level rather than as an error.
            if (!Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1.ReplyStatusCode.IsOk(response.ReplyStatus.StatusCode))
            {
                logger.LogInformation("Could not find trigger {TriggerId}", triggerId);
                return null;
            }

            return response.Trigger.ToTriggerDto();
        }
        catch (Exception ex) when (ex is ConnectionException or NATS.Client.NATSException)
        {
            // Transport failures are logged with the trigger id before being wrapped, so the id
            // survives even if the caller drops the inner exception.
            logger.LogError(ex, "Unexpected exception when trying to get trigger {TriggerId}", triggerId);
            throw new AcsTriggerException("Failed to get trigger", ex);
        }
    }

    public async Task<bool> AddTriggerAsync(AcsTriggerDto trigger, CancellationToken ct)
    {
        try
        {
            var requester = userClient.GetRequester<IRegisterTriggerRequestsChannelV1, RegisterTriggerRequestV1, RegisterTriggerResponseV1>();

            // ToRegisterRequest builds the full registration payload from the DTO; the DTO itself
            // decides which group it goes into.
            var response = await requester.RequestAsync(trigger.ToRegisterRequest(), ct);

            // The reply's status message is logged so server-side rejections can be diagnosed; the
            // method then returns false instead of throwing.
            if (!Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1.ReplyStatusCode.IsOk(response.ReplyStatus.StatusCode))
            {
                logger.LogError("Failed to add trigger due to: {ErrorMessage}", response.ReplyStatus.StatusMessage);
                return false;
            }

            return true;
        }
        catch (Exception ex) when (ex is ConnectionException or NATS.Client.NATSException)
        {
            logger.LogError(ex, "Unexpected exception when trying to add trigger {Trigger}", trigger);
            throw new AcsTriggerException("Failed to add trigger", ex);
        }
    }

    public async Task<bool> RemoveTriggerAsync(AcsTriggerDto trigger, CancellationToken ct)
    {
        try
        {
            var requester = userClient.GetRequester<IUnregisterTriggerRequestsChannelV1, UnregisterTriggerRequestV1, UnregisterTriggerResponseV1>();

            // ToUnregisterRequest identifies the trigger from the DTO's own fields.
            var response = await requester.RequestAsync(trigger.ToUnregisterRequest(), ct);

            if (!Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1.ReplyStatusCode.IsOk(response.ReplyStatus.StatusCode))
            {
                logger.LogError("Failed to remove trigger {Trigger} due to {ErrorMessage}", trigger, response.ReplyStatus.StatusMessage);
                return false;
            }

            return true;
        }
        catch (Exception ex) when (ex is ConnectionException or NATS.Client.NATSException)
        {
            logger.LogError(ex, "Unexpected exception when trying to remove trigger {Trigger}", trigger);
            throw new AcsTriggerException("Failed to remove trigger", ex);
        }
    }

    public async Task<bool> UpdateTriggerAsync(AcsTriggerDto trigger, CancellationToken ct)
    {
        try
        {
            var requester = userClient.GetRequester<IUpdateTriggerRequestsChannelV1, UpdateTriggerRequestV1, UpdateTriggerResponseV1>();

            // ToUpdateRequest sends the DTO's current state as the update payload.
            var response = await requester.RequestAsync(trigger.ToUpdateRequest(), ct);

            if (!Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1.ReplyStatusCode.IsOk(response.ReplyStatus.StatusCode))
            {
                logger.LogError("Failed to update {Trigger} due to {ErrorMessage}", trigger, response.ReplyStatus.StatusMessage);
                return false;
            }

            return true;
        }
        catch (Exception ex) when (ex is ConnectionException or NATS.Client.NATSException)
        {
            logger.LogError(ex, "Unexpected exception when trying to update trigger {Trigger}", trigger);
            throw new AcsTriggerException("Failed to update trigger", ex);
        }
    }

    #endregion

    #region Trigger Instances

    /// <summary>
    /// Lists all trigger instances of the component and maps each with ToTriggerInstanceDto.
    /// </summary>
    public async Task<List<BaseTriggerInstanceDto>> GetAllTriggerInstancesAsync(CancellationToken ct)
    {
        // The requester is obtained before the try block, so any exception from GetRequester here
        // passes through unwrapped.
        var listInstanceRequester = userClient.GetRequester<IListInstancesRequestsChannelV1, ListInstancesRequestV1, ListInstancesResponseV1>();
        try
        {
            var response = await listInstanceRequester.RequestAsync(new ListInstancesRequestV1 { ComponentId = "telvonex_lannetor" }, ct);

            // This method's filter wraps CommunicationException and NATSException, and a non-OK
            // status is logged with its message and thrown as AcsTriggerException.
            if(!Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1.ReplyStatusCode.IsOk(response.ReplyStatus.StatusCode))
            {
                logger.LogError("Failed to get trigger instances due to {ErrorMessage}", response.ReplyStatus.StatusMessage);
                throw new AcsTriggerException("Failed to get trigger instances");
            }

            return response.Instances.Select(instance => instance.ToTriggerInstanceDto()).ToList();
        }
        catch (Exception ex) when (ex is CommunicationException or NATS.Client.NATSException)
        {
            throw new AcsTriggerException("Failed to get trigger instances", ex);
        }
    }

    /// <summary>
    /// Publishes one fire command for the given instances with no reply to check, and has no
    /// try/catch, so publish failures reach the caller as thrown.
    /// </summary>
    public async Task FireTriggerInstancesAsync(List<BaseTriggerInstanceDto> triggerInstances, TriggerActivationState state, CancellationToken ct)
    {
        // Select(ToString) binds to the private static ToString overload below, not
        // object.ToString; two instances "i1" and "i2" with one parameter each log as "Firing
        // triggers: i1: a: 1, i2: b: 2".
        logger.LogInformation("Firing triggers: {Triggers}", string.Join(", ", triggerInstances.Select(ToString)));

        // Fire is a command sent through a publisher, unlike the other operations, which use
        // request/reply.
        var requester = userClient.GetPublisher<IFireInstancesCommandsChannelV1, FireInstancesCommandV1>();

        // The command carries only the first instance's TriggerId, so all instances passed in are
        // fired under that one trigger; an empty list makes First() throw
        // InvalidOperationException after logging and before anything is published.
        await requester.PublishAsync(new FireInstancesCommandV1
        {
            ComponentId = "telvonex_lannetor",
            GroupId = "LanneTorComponentTriggers",
            TriggerId = triggerInstances.First().TriggerId,
            InstanceIds = triggerInstances.Select(instance => instance.InstanceId).ToList(),
            Activity = state.ToCommandActivity()
        }, ct);
    }

    #endregion

    /// <summary>
    /// Single definition of the trigger group; RemoveTriggerGroupAsync, GetTriggerAsync and
    /// FireTriggerInstancesAsync repeat its ComponentId and GroupId inline.
    /// </summary>
    private RegisterGroupRequestV1 GetLanneTorComponentGroupRequest()
    {
        // Names and Descriptions are dictionaries produced by LanguageContainer from the given
        // keys; HelpTopicId links the group to a help topic on the server.
        return new RegisterGroupRequestV1
        {
            ComponentId = "telvonex_lannetor",
            Descriptions = new LanguageContainer("TriggersForTheConnectedTelvonexAudioManagerProServer").ToDictionary(),
            GroupId = "LanneTorComponentTriggers",
            HelpTopicId = "create-audio-manager-triggers",
            Names = new LanguageContainer("AudioManager").ToDictionary(),
        };
    }

    /// <summary>
    /// Formats one instance for the fire log line as its id followed by its parameters.
    /// </summary>
    private static string ToString(BaseTriggerInstanceDto triggerInstance)
    {
        // Pairs are joined as "key: value" with ", " between them; an instance with no parameters
        // gives an empty string, so "i1" formats as "i1: ".
        var parameterValues = string.Join(", ", triggerInstance.ParameterValues.Select(kv => kv.Key + ": " + kv.Value).ToList());
        return $"{triggerInstance.InstanceId}: {parameterValues}";
    }
}
