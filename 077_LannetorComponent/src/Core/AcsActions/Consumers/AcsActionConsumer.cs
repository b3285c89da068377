/*
 * Resyncs ACS actions through IAcsActionService when a cache state change message arrives and the
 * target, volume controller and audio file caches all report initialized. Exceptions are sent to
 * telemetry and logged instead of propagating to MassTransit.
 */
using Lannetor.Component.Core.AcsActions.Services;
using Lannetor.Component.Core.Cache.Enums;
using Lannetor.Component.Core.Cache.Messages;
using Lannetor.Component.Telemetry;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AcsActions.Consumers;

public class AcsActionConsumer : IConsumer<CacheStateChangedMessage>
{
    private readonly IAcsActionService _acsActionService;
    private readonly ITelemetryService _telemetryService;
    private readonly ILogger<AcsActionConsumer> _logger;

    public AcsActionConsumer(IAcsActionService acsActionService, ITelemetryService telemetryService, ILogger<AcsActionConsumer> logger)
    {
        _acsActionService = acsActionService;
        _telemetryService = telemetryService;
        _logger = logger;
    }

	public async Task Consume(ConsumeContext<CacheStateChangedMessage> context)
	{
		try
		{
			CacheType[] relevantTypes =
			{
				CacheType.Target,
				CacheType.VolumeController,
				CacheType.AudioFile
			};

			// A change to any other cache type never starts a sync.
			if (relevantTypes.Contains(context.Message.ChangedCache))
			{
				// Only relevant entries are checked: a relevant type missing from
				// CachesInitialized is not waited on, and if none are present, All returns true
				// and the sync runs.
				if (context.Message.CachesInitialized
					.Where(cache => relevantTypes.Contains(cache.Key))
					.All(cache => cache.Value))
				{
					await _acsActionService.SyncActionsAsync(context.CancellationToken);
				}
			}
		}
		catch (Exception ex)
		{
			_telemetryService.SendException(TelemetryCategory.Core, ex);
			_logger.LogError(ex, "Couldn't sync ACS Actions after cache state changed for {ChangedCache}", context.Message.ChangedCache);
		}
	}

}
