/*
 * Listens on the MassTransit bus and re-syncs ACS triggers through the service. It syncs whenever
 * a trigger instance changes, or when a cache change leaves both the target and volume-controller
 * caches initialized. Both handlers pass on the message's cancellation token and return the sync
 * task itself, so the bus awaits it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Lannetor.Component.Bus.Messages;
using Lannetor.Component.Core.AcsTriggers.Service;
using Lannetor.Component.Core.Cache.Enums;
using Lannetor.Component.Core.Cache.Messages;
using Lannetor.Component.Telemetry;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AcsTriggers.Consumer
{
  public class AcsTriggersConsumer : 
    IConsumer<CacheStateChangedMessage>,
    IConsumer<TriggerInstanceChangedMessage>
  {
    private IAcsTriggersService acsTriggersService;
    private ITelemetryService telemetryService;
    private readonly ILogger<AcsTriggersConsumer> logger;

    public AcsTriggersConsumer(
      IAcsTriggersService acsTriggersService,
      ITelemetryService telemetryService,
      ILogger<AcsTriggersConsumer> logger
    )
    {
      this.acsTriggersService = acsTriggersService;
      this.telemetryService = telemetryService;
      this.logger = logger;
    }

    public Task Consume(ConsumeContext<CacheStateChangedMessage> context)
    {
      try
      {
        CacheType[] relevantTypes = [CacheType.Target, CacheType.VolumeController];

        if (relevantTypes.Contains(context.Message.ChangedCache))
        {
          // All is true for an empty sequence, so the sync still runs if CachesInitialized lists
          // neither relevant type; {Target: true, VolumeController: false} skips it.
          if (
            context.Message.CachesInitialized
              .Where(cache => relevantTypes.Contains(cache.Key))
              .All(cache => cache.Value)
          )
            return acsTriggersService.SyncTriggersAsync(context.CancellationToken);
        }
      }
      catch (Exception e)
      {
        telemetryService.SendException(TelemetryCategory.Bus, e);
        logger.LogError(e, "Couldn't sync ACS triggers after cache state changed for {ChangedCache}", context.Message.ChangedCache);
      }
      // Reached when the cache is irrelevant, not all relevant caches are initialized yet, or
      // starting the sync threw.
      return Task.CompletedTask;
    }

    public Task Consume(ConsumeContext<TriggerInstanceChangedMessage> context)
    {
      return acsTriggersService.SyncTriggersAsync(context.CancellationToken);
    }
  }
}
