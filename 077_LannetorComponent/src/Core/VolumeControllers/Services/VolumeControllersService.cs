/*
 * Keeps the in-memory volume controller cache and turns service requests into client calls.
 * InitializeAsync loads all controllers through the client and fills the IDtoCache before it
 * publishes a CacheInitializedMessage on the bus. The read, add, update, remove and clear methods
 * delegate straight to the cache. The volume and offset setters send the requested value. When the
 * controller rejects it with bounds, they resend one bound as an absolute volume and return that
 * bound. CoreExceptions, including VolumeControllerExceptions from the client, are rewrapped with
 * the controller id and value.
 */
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Cache.Enums;
using Lannetor.Component.Core.Cache.Messages;
using Lannetor.Component.Core.Shared.Exceptions;
using Lannetor.Component.Core.VolumeControllers.Client;
using Lannetor.Component.Core.VolumeControllers.Dto;
using Lannetor.Component.Core.VolumeControllers.Exceptions;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.VolumeControllers.Services;

public class VolumeControllersService : IVolumeControllersService
{
    private readonly IBus _bus;
    private readonly IVolumeControllerClient _client;
    private readonly IDtoCache<VolumeControllerDto> _cache;
    private readonly ILogger<VolumeControllersService> _logger;

    public VolumeControllersService(IBus bus, IVolumeControllerClient client, IDtoCache<VolumeControllerDto> cache,
        ILogger<VolumeControllersService> logger)
    {
        _bus = bus;
        _client = client;
        _cache = cache;
        _logger = logger;
    }

    public async Task InitializeAsync(CancellationToken ct)
    {
        try
        {
            var volumeControllers = await _client.GetVolumeControllersAsync(ct);
            _logger.LogDebug("Fetched volume controllers {VolumeControllers} from AAM Pro", volumeControllers);
            _cache.Initialize(volumeControllers);
            await _bus.Publish(new CacheInitializedMessage { Type = CacheType.VolumeController }, ct);
        }
        catch (CoreException ce)
        {
            throw new VolumeControllerException("Could not initialize the volume controller cache.", ce);
        }
    }

    public List<VolumeControllerDto> GetVolumeControllers()
    {
        return _cache.GetAll();
    }

    public bool AddVolumeController(VolumeControllerDto volumeController)
    {
        return _cache.Add(volumeController);
    }

    public bool UpdateVolumeController(VolumeControllerDto volumeController)
    {
        return _cache.Update(volumeController);
    }

    public bool RemoveVolumeController(VolumeControllerDto volumeController)
    {
        return _cache.Remove(volumeController);
    }

    public async Task MuteVolumeControllerAsync(string volumeControllerId, string mute, CancellationToken ct)
    {
        try
        {
            // Mute sends Muted true and Unmute sends false, while Toggle calls the toggle
            // endpoint. Any other string matches no case and sends nothing.
            var muteBool = mute == "Mute";
            switch (mute)
            {
                case "Mute" or "Unmute":
                    await _client.MuteVolumeControllerAsync(volumeControllerId, new VolumeControllerMuteDto
                    {
                        Muted = muteBool
                    }, ct);
                    break;
                case "Toggle":
                    await _client.ToggleVolumeControllerMuteAsync(volumeControllerId, ct);
                    break;
            }
        }
        catch (CoreException ce)
        {
            throw new VolumeControllerException($"Could not update mute state [{mute}] on volume controller [{volumeControllerId}] in TELVONEX Audio Manager Pro.", ce);
        }
    }

    public void ClearCache()
    {
        _cache.Clear();
    }
    
    public async Task<double> SetVolumeControllerVolumeAsync(string volumeControllerId, double volume, CancellationToken ct)
    {
        try
        {
            var response = await _client.SetVolumeControllerVolumeAsync(volumeControllerId, new VolumeControllerOffsetDto
            {
                VolumeOffset = $"{volume}"
            }, ct);
        
            // The requested volume is returned on success. It is also returned when the rejection
            // lacks either bound, because there is nothing to clamp to.
            if (response.Success || string.IsNullOrWhiteSpace(response.MaxValue) || string.IsNullOrWhiteSpace(response.MinValue))
            {
                return volume;
            }
        
            // If the volume is outside the interval max or min volume of the volume controller, try again with max or min volume
            return await ResendOutsideVolumeIntervalAsync(volumeControllerId, volume, response, ct);
        }
        catch (CoreException ce)
        {
            throw new VolumeControllerException($"Could not set volume [{volume}] for volume controller [{volumeControllerId}] in TELVONEX Audio Manager Pro.", ce);
        }
    }
    
    public async Task<double> SetVolumeControllerOffsetAsync(string volumeControllerId, double offset, CancellationToken ct)
    {
        try
        {
            var response = await _client.SetVolumeControllerOffsetAsync(volumeControllerId, new VolumeControllerOffsetDto
            {
                VolumeOffset = $"{offset}"
            }, ct);
        
            if (response.Success || string.IsNullOrWhiteSpace(response.MaxValue) || string.IsNullOrWhiteSpace(response.MinValue))
            {
                return offset;
            }
        
            // If the offset-volume is outside the intervals max or min volume of the volume controller, try again with max or min offset
            var volume = offset > 0 ? 100 : -100;
            // The sign of the offset picks the value compared against the max. A positive offset
            // becomes 100, which selects the max unless the max is 100 or more. A zero or negative
            // offset becomes -100, which selects the min unless the max is below -100. For
            // example, offset 15 rejected with max "10" and min "-10" sends volume 10 and returns
            // 10.
            return await ResendOutsideVolumeIntervalAsync(volumeControllerId, volume, response, ct);
        }
        catch (CoreException ce)
        {
            throw new VolumeControllerException($"Could not offset volume [{offset}] for volume controller [{volumeControllerId}] in TELVONEX Audio Manager Pro.", ce);
        }
        
    }
    
    /// <summary>
    /// Clamps a rejected value to a bound reported by the controller and sends it as an absolute
    /// volume through the PATCH path. Only MaxValue is parsed for the comparison: a value above it
    /// picks MaxValue, and anything else picks MinValue. For example, volume 120 with max "100" and
    /// min "0" sends "100" and returns 100, while volume -5 sends "0". The bound string is sent
    /// unchanged and parsed afterwards with the invariant culture. A parse failure therefore throws
    /// after the request has been sent, and the caller's catch rewraps it.
    /// </summary>
    private async Task<double> ResendOutsideVolumeIntervalAsync(string volumeControllerId, double volume, VolumeControllerOffsetResponseDto response, CancellationToken ct)
    {
        if (!double.TryParse(response.MaxValue, System.Globalization.CultureInfo.InvariantCulture, out var maxValue))
        {
            throw new VolumeControllerException($"Could not parse max value of interval as a double for volume controller [{volumeControllerId}]. Max value was {response.MaxValue}");
        }
        var volumeOffset = volume > maxValue ? response.MaxValue : response.MinValue;
        await _client.SetVolumeControllerVolumeAsync(volumeControllerId, new VolumeControllerOffsetDto
        {
            VolumeOffset = volumeOffset
        }, ct);

        if (!double.TryParse(volumeOffset, System.Globalization.CultureInfo.InvariantCulture, out var offset))
        {
            throw new VolumeControllerException($"Could not parse max or min value from offset as a double for volume controller [{volumeControllerId}]. Max or min value parsed to offset was {volumeOffset}");
        }
        
        return offset;
    }
}
