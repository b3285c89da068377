/*
 * Hosted service that subscribes to trigger instance change events from an external service API
 * and mirrors them into the local trigger instance cache. StartAsync opens one subscription and
 * keeps its disposable in acsSubscription, and StopAsync disposes it and clears the field, so a
 * repeated start or stop only logs a warning. Each incoming event is filtered by component and
 * group id, converted to a trigger instance DTO and applied to the cache by HandleTriggerChange.
 * When the result is an enabled instance, a TriggerInstanceChangedMessage is published on the bus.
 * Startup failures become an alarm rather than an exception, and subscription errors go to the log
 * and telemetry.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lannetor.Component.Bus.Messages;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Lannetor.Component.Telemetry;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.Subscription;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.InstanceChanged.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.InstanceChanged.V1.Models;
using MassTransit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AcsTriggers.Listener;

public class AcsTriggerListener(
    IServiceProvider serviceProvider,
    IUserClient userClient, IBus bus, ITelemetryService telemetryService, ILogger<AcsTriggerListener> logger)
    : IAcsTriggerListener,
        IHostedService,
        IMessageHandler<IInstanceChangedEventsChannelV1, InstanceChangedEventV1>,
        INotifySubscriptionError<IInstanceChangedEventsChannelV1>
{

    /// <summary>
    /// Null means not subscribed; it is set only by a successful StartAsync and cleared by
    /// StopAsync.
    /// </summary>
    private IAsyncDisposable? acsSubscription;

    public async Task StartAsync(CancellationToken ct)
    {
        if (acsSubscription is not null)
        {
            logger.LogWarning("Tried to start PribeVo Pro trigger listener, but it was already started.");
            return;
        }

        try
        {
            var subscriber = userClient.GetSubscriber<IInstanceChangedEventsChannelV1>();
            // Passing this as the handler routes events to HandleMessageAsync and failures to
            // OnSubscriptionError.
            acsSubscription = await subscriber.SubscribeAsync<IInstanceChangedEventsChannelV1, InstanceChangedEventV1>(this, ct);
            logger.LogInformation("Started PribeVo trigger listener");
        }
        catch (Exception e)
        {
            // Notify here, inside an instance of AcsTriggerListener, because we know that AcsTriggerListener is used for TELVONEX triggers
            using var scope = serviceProvider.CreateScope();
            // The alarm service is resolved from a new scope that is disposed when the catch block
            // ends.
            var alarmLoggingService = scope.ServiceProvider.GetRequiredService<IAlarmLoggingService>();

            logger.LogError(e, "Could not start PribeVo Pro trigger listener");
            // The exception is not rethrown, so host startup continues and acsSubscription stays
            // null, which lets a later StartAsync try again.
            await alarmLoggingService.SendAlarmLogAsync("CouldNotStartBackgroundServiceForTriggersSeeLogsForDetails", ct: ct);
        }
    }

    public async Task StopAsync(CancellationToken ct)
    {
        if (acsSubscription is not null)
        {
            await acsSubscription.DisposeAsync();
            // Clearing the field lets StartAsync subscribe again afterwards.
            acsSubscription = null;
            logger.LogInformation("Stopped PribeVo Pro trigger listener");
        }
        else
        {
            logger.LogWarning("Tried to stop PribeVo pro trigger listener, but it was already stopped.");
        }
    }

    public async Task HandleMessageAsync(InstanceChangedEventV1 message, CancellationToken ct)
    {
        // The cache is resolved from the root provider on each message.
        var triggerInstanceCache = serviceProvider.GetRequiredService<IDtoCache<BaseTriggerInstanceDto>>();

        var instance = message.Instance;
        // Events for any other component or group are logged and dropped without touching the
        // cache.
        if (instance.ComponentId != "telvonex_lannetor" ||
            instance.GroupId != "LanneTorComponentTriggers")
        {
            logger.LogInformation("Ignoring trigger with {ComponentId} and {GroupId}",
                                  message.Instance.ComponentId, message.Instance.GroupId);
            return;
        }
        logger.LogInformation("Trigger Instance Changed. {TriggerId}, {ParameterValues}",
                              message.Instance.TriggerId, instance.ParameterValues);

        var triggerDto = DtoTriggerConversionExtensions.ToTriggerInstanceDto(instance);

        var trigger = HandleTriggerChange(triggerInstanceCache, triggerDto);
        // Null means the instance was removed or was already absent, so nothing is published.
        if (trigger is not null)
        {
            await bus.Publish(new TriggerInstanceChangedMessage { TriggerId = trigger.TriggerId, TriggerInstanceId = trigger.InstanceId }, ct);
        }
    }

    public void OnSubscriptionError(Exception exception)
    {
        logger.LogError(exception, "Subscription to Acs Trigger failed");
        telemetryService.SendException(TelemetryCategory.Ops, exception);
    }

    private BaseTriggerInstanceDto? HandleTriggerChange(IDtoCache<BaseTriggerInstanceDto> triggerCache, BaseTriggerInstanceDto instance)
    {
        // The cache is keyed by the instance id as a string; only presence matters, so the cached
        // value is discarded.
        var exists = triggerCache.TryGet(instance.InstanceId.ToString(), out _);

        // Outcomes: present and disabled is removed and returns null; present and enabled is
        // updated and returned; absent and disabled is only logged; absent and enabled is added
        // and returned.
        if (exists)
        {
            if (!instance.Enabled)
            {
                triggerCache.Remove(instance);
                return null;
            }
            else
            {
                triggerCache.Update(instance);
                return instance;
            }
        }
        else if (!instance.Enabled)
        {
            logger.LogInformation("Already removed {TriggerId}", instance.InstanceId);
            return null;
        }
        else
        {
            triggerCache.Add(instance);
            return instance;
        }
    }
}
