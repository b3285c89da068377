/*
 * Sets up MassTransit with an in-memory transport and registers the component's message consumers
 * on it, so events published inside the process reach core handlers (caches, actions, triggers,
 * logging, zones, web pages, metrics) and backend-for-frontend handlers. ConfigureEventConsumers
 * is the single entry point; the four private helpers group related consumers and are invoked
 * inside the same registration callback, so all consumers end up on one bus. The in-memory
 * transport keeps messages inside the process and does not persist them.
 */
using Lannetor.Component.BFF.Aam.Connection.Consumers;
using Lannetor.Component.BFF.Aam.Settings.Consumers;
using Lannetor.Component.BFF.Aam.Target.Consumers;
using Lannetor.Component.Bus.Consumers;
using Lannetor.Component.Bus.Consumers.AcsActions;
using Lannetor.Component.Bus.Consumers.CacheConsumers;
using Lannetor.Component.Bus.Consumers.CacheConsumers.Targets;
using Lannetor.Component.Bus.Consumers.DbConsumers;
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.AcsActions.Consumers;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Consumers;
using Lannetor.Component.Core.AcsLogging.Events.Consumers;
using Lannetor.Component.Core.AcsTriggers.Consumer;
using Lannetor.Component.Core.Cache;
using Lannetor.Component.Core.LicensingStatus.Consumers;
using Lannetor.Component.Core.Metrics.Consumers;
using Lannetor.Component.Core.StreamingProfiles.Consumers;
using Lannetor.Component.Core.WebPages.Consumers;
using Lannetor.Component.Core.Zone.Consumers;
using Lannetor.Component.EventBridge.EventListener;
using Lannetor.Component.WebSockets.Consumers;
using MassTransit;
using Microsoft.Extensions.DependencyInjection;

namespace Lannetor.Component.Config.ServiceRegistrations;

public static class ConsumersRegistrator
{
    public static IServiceCollection ConfigureEventConsumers(this IServiceCollection services)
    {
        // AddMassTransit takes a callback that collects consumer registrations and the transport
        // choice; the bus itself is built later from this configuration.
        services.AddMassTransit(busRegistrationConfigurator =>
        {
            //CORE
            busRegistrationConfigurator.AddCacheConsumers();
            // The Add*Consumers helpers below are extension methods on the same configurator, so
            // calling them here is equivalent to listing their consumers inline.
            busRegistrationConfigurator.AddActionConsumers();
            busRegistrationConfigurator.AddTriggerConsumers();
            busRegistrationConfigurator.AddLoggingConsumers();
            busRegistrationConfigurator.AddConsumer<NotificationWebsocketConsumer>();
            busRegistrationConfigurator.AddConsumer<AamConnectionConsumer>();
            busRegistrationConfigurator.AddConsumer<ZoneStatusConsumer>();
            busRegistrationConfigurator.AddConsumer<AcsEventSubscriptionConsumer>();
            busRegistrationConfigurator.AddConsumer<TelemetrySettingsChangedConsumer>();
            busRegistrationConfigurator.AddConsumer<ZoneWebPageConsumer>();
            busRegistrationConfigurator.AddConsumer<StreamingProfilesConsumer>();
            busRegistrationConfigurator.AddConsumer<ComponentWebPageConsumer>();
            busRegistrationConfigurator.AddConsumer<AcsActionConsumer>();
            busRegistrationConfigurator.AddConsumer<AcsTriggersConsumer>();
            busRegistrationConfigurator.AddConsumer<AudioSessionDbConsumer>();
            busRegistrationConfigurator.AddConsumer<ConnectionMetricsConsumer>();
            busRegistrationConfigurator.AddConsumer<ComponentWebPageConsumer>();

            //BFF
            busRegistrationConfigurator.AddConsumer<DeviceUpdatesConsumer>();
            // These share the same bus and endpoint configuration as the consumers above; the
            // grouping only mirrors their namespaces.
            busRegistrationConfigurator.AddConsumer<SiteUpdatesConsumer>();
            busRegistrationConfigurator.AddConsumer<ConnectionStatusConsumer>(); 
            busRegistrationConfigurator.AddConsumer<BonjourConsumer>();
            busRegistrationConfigurator.AddConsumer<LicensingStatusConsumer>();

            // ConfigureEndpoints creates a receive endpoint for each registered consumer, named by
            // MassTransit's default formatter, so no consumer needs an explicit endpoint here.
            busRegistrationConfigurator.UsingInMemory((ctx, cfg) =>
            {
                cfg.ConfigureEndpoints(ctx);
            });
        });
        return services;
    }

    /// <summary>
    /// Groups the nine consumers from the cache-consumer namespaces; it only adds registrations and
    /// configures no endpoints itself.
    /// </summary>
    private static void AddCacheConsumers(this IBusRegistrationConfigurator configurator)
    {
        configurator.AddConsumer<CacheStateConsumer>();
        configurator.AddConsumer<TargetCacheConsumer>();
        configurator.AddConsumer<ZoneCacheConsumer>();
        configurator.AddConsumer<DestinationCacheConsumer>();
        configurator.AddConsumer<DeviceCacheConsumer>();
        configurator.AddConsumer<SiteCacheConsumer>();
        configurator.AddConsumer<AudioFileCacheConsumer>();
        configurator.AddConsumer<VolumeControllerCacheConsumer>();
        configurator.AddConsumer<AudioSessionCacheConsumer>();
    }

    /// <summary>
    /// Registers the six consumers for target enable/disable, announcement play and stop, and
    /// volume controller set, mute and offset.
    /// </summary>
    private static void AddActionConsumers(this IBusRegistrationConfigurator configurator)
    {
        configurator.AddConsumer<EnableDisableTargetConsumer>();
        configurator.AddConsumer<PlayAnnouncementConsumer>();
        configurator.AddConsumer<StopAnnouncementConsumer>();
        configurator.AddConsumer<SetVolumeControllerConsumer>();
        configurator.AddConsumer<MuteVolumeControllerConsumer>();
        configurator.AddConsumer<OffsetVolumeControllerConsumer>();
    }

    /// <summary>
    /// Registers the five trigger consumers: the listener plus the volume, target state, playback
    /// state and connection triggers.
    /// </summary>
    private static void AddTriggerConsumers(this IBusRegistrationConfigurator configurator)
    {
        configurator.AddConsumer<TriggerListenerConsumer>();
        configurator.AddConsumer<VolumeChangeTriggerConsumer>();
        configurator.AddConsumer<TargetStateTriggerConsumer>();
        configurator.AddConsumer<TargetPlaybackStateTriggerConsumer>();
        configurator.AddConsumer<TargetConnectionTriggerConsumer>();
    }
    /// <summary>
    /// Registers the alarm and event logging consumers.
    /// </summary>
    private static void AddLoggingConsumers(this IBusRegistrationConfigurator configurator)
    {
        configurator.AddConsumer<AlarmLoggingConsumer>();
        configurator.AddConsumer<EventLoggingConsumer>();
    }
}
