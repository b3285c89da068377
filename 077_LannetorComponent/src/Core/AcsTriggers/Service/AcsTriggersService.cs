/*
 * Keeps a remote trigger catalogue in step with local volume-controller and target options, and
 * serves trigger instances from a local cache. A sync first ensures the component's trigger group
 * exists, then adds or updates four trigger definitions whose parameter options are rebuilt from
 * the current options services, and finally loads the remote trigger instances into the cache. The
 * query methods read only that cache, so they return whatever the last sync loaded. Removal
 * deletes every trigger one by one before deleting the group, and firing forwards a non-empty
 * instance list to the client.
 */
using Lannetor.Component.Core.AcsTriggers.Client;
using Lannetor.Component.Core.AcsTriggers.Dto;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Exceptions;
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Shared.Exceptions;
using Lannetor.Component.Core.Target.Options;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Core.VolumeControllers.Dto;
using Lannetor.Component.Core.VolumeControllers.Options;
using Lannetor.Component.Core.VolumeControllers.Services;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AcsTriggers.Service;

public class AcsTriggersService : IAcsTriggersService
{
    private readonly IAcsTriggersClient _client;
    /// <summary>
    /// Filled by the last step of a sync and read by every query method; until a sync has run, the
    /// queries see only what the cache held before.
    /// </summary>
    private readonly IDtoCache<BaseTriggerInstanceDto> _triggerInstanceCache;
    private readonly ITargetOptionsService _targetOptionsService;
    private readonly IVolumeControllerOptionsService _volumeControllerOptionsService;
    private readonly ITelemetryService _telemetryService;
    private readonly ILogger<AcsTriggersService> _logger;
    
    public AcsTriggersService(IAcsTriggersClient client, IDtoCache<BaseTriggerInstanceDto> triggerInstanceCache, ITargetOptionsService targetOptionsService, IVolumeControllerOptionsService volumeControllerOptionsService, ITelemetryService telemetryService, ILogger<AcsTriggersService> logger)
    {
        _client = client;
        _triggerInstanceCache = triggerInstanceCache;
        _targetOptionsService = targetOptionsService;
        _volumeControllerOptionsService = volumeControllerOptionsService;
        _telemetryService = telemetryService;
        _logger = logger;
    }

    /// <summary>
    /// The order matters: triggers are registered only after their group is confirmed, and
    /// instances are fetched only after the triggers exist. Only CoreException is reported to
    /// telemetry and wrapped; any other exception, including cancellation, passes through
    /// unchanged.
    /// </summary>
    public async Task SyncTriggersAsync(CancellationToken ct)
    {
        try
        {
            await SyncTriggerGroupAsync(ct);
            await SyncTriggersInternalAsync(ct);
            await SyncTriggerInstances(ct);
        }
        catch (CoreException e)
        {
            _telemetryService.SendException(TelemetryCategory.AcsTrigger, e);
            throw new AcsTriggerException("Failed to sync triggers", e);
        }
    }
    
    /// <summary>
    /// Triggers are removed sequentially and the group is removed last, after all of its triggers
    /// are gone. If one removal throws a CoreException, the remaining triggers and the group are
    /// left in place.
    /// </summary>
    public async Task RemoveAllTriggersAsync(CancellationToken ct)
    {
        try
        {
            var triggers = await _client.GetAllTriggersAsync(ct);
            foreach (var trigger in triggers)
            {
                await _client.RemoveTriggerAsync(trigger, ct);
            }
            await _client.RemoveTriggerGroupAsync(ct);
            _logger.LogInformation("Removed all triggers");
        }
        catch (CoreException e)
        {
            _telemetryService.SendException(TelemetryCategory.AcsTrigger, e);
            throw new AcsTriggerException("Failed to remove triggers", e);
        }
    }

    public List<BaseTriggerInstanceDto> GetAllTriggerInstances()
    {
        return _triggerInstanceCache.GetAll();
    }

    /// <summary>
    /// An instance is returned only when both conditions hold: its TriggerType matches and it is
    /// enabled. For example, a disabled instance of the requested type is skipped.
    /// </summary>
    public List<BaseTriggerInstanceDto> GetActiveTriggerInstances(TriggerType triggerType)
    {
        return _triggerInstanceCache.GetAll()
            .Where(triggerInstance => triggerInstance.TriggerType == triggerType && triggerInstance.Enabled)
            .ToList();
    }

    /// <summary>
    /// The type test comes before the cast, so the as-cast never yields null here. Subclasses of
    /// the DTO would also pass the is-test. The three methods below follow the same pattern for
    /// their own DTO types.
    /// </summary>
    public List<TargetStateTriggerInstanceDto> GetAllTargetStateTriggerInstances()
    {
        return _triggerInstanceCache.GetAll()
            .Where(triggerInstance => triggerInstance is TargetStateTriggerInstanceDto)
            .Select(targetStateInstance => targetStateInstance as TargetStateTriggerInstanceDto)
            .ToList();
    }
    
    public List<VolumeChangeTriggerInstanceDto> GetAllVolumeChangeTriggerInstances()
    {
        return _triggerInstanceCache.GetAll()
            .Where(triggerInstance => triggerInstance is VolumeChangeTriggerInstanceDto)
            .Select(targetStateInstance => targetStateInstance as VolumeChangeTriggerInstanceDto)
            .ToList();
    }

    public List<TargetPlaybackStateTriggerInstanceDto> GetAllTargetPlaybackStateTriggerInstances()
    {
        return _triggerInstanceCache.GetAll()
            .Where(triggerInstance => triggerInstance is TargetPlaybackStateTriggerInstanceDto)
            .Select(targetStateInstance => targetStateInstance as TargetPlaybackStateTriggerInstanceDto)
            .ToList();
    }
    
    public List<TargetConnectionTriggerInstanceDto> GetAllTargetConnectionTriggerInstances()
    {
        return _triggerInstanceCache.GetAll()
            .Where(triggerInstance => triggerInstance is TargetConnectionTriggerInstanceDto)
            .Select(targetStateInstance => targetStateInstance as TargetConnectionTriggerInstanceDto)
            .ToList();
    }
    
    public async Task FireTriggerInstancesAsync(List<BaseTriggerInstanceDto> triggerInstances, TriggerActivationState state, CancellationToken ct)
    {
        try
        {
            // An empty list returns before the client is called, so no request is made for it.
            if (triggerInstances.Count == 0)
            {
                return;
            }

            await _client.FireTriggerInstancesAsync(triggerInstances, state, ct);
        }
        catch (Exception e)
        {
            throw new AcsTriggerException($"Failed to fire trigger instances {triggerInstances} in state {state}", e);
        }
    }

    private async Task SyncTriggerGroupAsync(CancellationToken ct)
    {
        var groups = await _client.GetTriggerGroupsAsync(ct);
        // The group counts as present when any returned group carries this fixed id; in that case
        // nothing is added.
        if (groups.Any(group => group.GroupId == "LanneTorComponentTriggers"))
        {
            _logger.LogInformation("Triggers already registered in PribeVo");
            return;
        }
        
        _logger.LogInformation("Adding Telvonex Audio Manager trigger group");
        var success = await _client.AddTriggerGroupAsync(ct);
        if (!success)
        {
            _logger.LogError("Failed to register trigger group");
            // The client reported failure without throwing, so there is no inner exception to pass
            // on and null is given.
            throw new AcsTriggerException("Failed to register component trigger group, cannot sync", null);
        }
    }

    /// <summary>
    /// The four trigger syncs are started together and run concurrently. WhenAll waits for all of
    /// them, and awaiting it rethrows the first failure only after every task has finished.
    /// </summary>
    private async Task SyncTriggersInternalAsync(CancellationToken ct)
    {
        var triggers = GetAllTriggers();
        var syncTasks = new List<Task>();
        foreach (var trigger in triggers)
        {
            syncTasks.Add(SyncTrigger(trigger, ct));
        }
        await Task.WhenAll(syncTasks);
    }

    private async Task SyncTriggerInstances(CancellationToken ct)
    {
        var triggerInstances = await _client.GetAllTriggerInstancesAsync(ct);
        _triggerInstanceCache.Initialize(triggerInstances);
    }
    
    /// <summary>
    /// Each call rebuilds the definitions from the current options, so a sync sends up-to-date
    /// parameter lists to the remote side.
    /// </summary>
    private List<AcsTriggerDto> GetAllTriggers()
    {
        var volumeChangeTrigger = VolumeChangeTrigger.GetVolumeChangeTrigger(GetVolumeChangeOptions());
        var targetStateTrigger = TargetStateTrigger.GetTargetStateTrigger(GetTargetStateOptions());
        var targetPlaybackStateTrigger = TargetPlaybackStateTrigger.GetTargetStateTrigger(GetTargetPlaybackStateOptions());
        var targetConnectionTrigger = TargetConnectionTrigger.GetTargetConnectionTrigger(GetTargetConnectionOptions());
        return [
            volumeChangeTrigger,
            targetStateTrigger,
            targetPlaybackStateTrigger,
            targetConnectionTrigger
        ];
    }

    /// <summary>
    /// Works as an upsert keyed by TriggerId: a null lookup result leads to an add. Otherwise the
    /// trigger is updated every time, even if nothing has changed.
    /// </summary>
    private async Task SyncTrigger(AcsTriggerDto trigger, CancellationToken ct)
    {
        _logger.LogInformation("Syncing trigger {TriggerId}", trigger.TriggerId);
        var current = await _client.GetTriggerAsync(trigger.TriggerId, ct);
        if (current == null)
        {
            _logger.LogInformation("Adding missing trigger {Trigger}", trigger);
            await _client.AddTriggerAsync(trigger, ct);
        }
        else
        {
            _logger.LogInformation("Updating trigger {TriggerId}", trigger.TriggerId);
            await _client.UpdateTriggerAsync(trigger, ct);
        }
    }
    
    /// <summary>
    /// Order comes from the zero-based index in Select, so the source order is kept. For example,
    /// three controller options get Order 0, 1 and 2.
    /// </summary>
    private List<AcsTriggerParameterOptionDto> GetVolumeChangeOptions()
    {
        return _volumeControllerOptionsService.GetVolumeControllerOptions(VolumeControllerOptionsConfiguration.Default)
            .Select((option, index) => new AcsTriggerParameterOptionDto
            {
                OptionId = option.Id,
                NiceName = option.Names,
                Order = index
            })
            .ToList();
    }

    /// <summary>
    /// Uses the targets configuration that ignores the root zone. Order is assigned the same way as
    /// for the volume options.
    /// </summary>
    private List<AcsTriggerParameterOptionDto> GetTargetStateOptions()
    {
        return _targetOptionsService.GetTargetsOptions(TargetOptionsConfiguration.IgnoreRootZone, false)
            .Select((option, index) => new AcsTriggerParameterOptionDto
            {
                OptionId = option.Id,
                NiceName = option.Names,
                Order = index
            })
            .ToList();
    }

    /// <summary>
    /// Restricted to device targets with the flag set to false, unlike the connection options
    /// below, which pass true.
    /// </summary>
    private List<AcsTriggerParameterOptionDto> GetTargetPlaybackStateOptions()
    {
        return _targetOptionsService.GetTargetsOptions(TargetOptionsConfiguration.OnlyDevices, false)
            .Select((option, index) => new AcsTriggerParameterOptionDto
            {
                OptionId = option.Id,
                NiceName = option.Names,
                Order = index
            })
            .ToList();
    }

    /// <summary>
    /// Uses the same device-only configuration as the playback options and differs only in passing
    /// true as the second argument.
    /// </summary>
    private List<AcsTriggerParameterOptionDto> GetTargetConnectionOptions()
    {
        return _targetOptionsService.GetTargetsOptions(TargetOptionsConfiguration.OnlyDevices, true)
            .Select((option, index) => new AcsTriggerParameterOptionDto
            {
                OptionId = option.Id,
                NiceName = option.Names,
                Order = index
            })
            .ToList();
    }
}
