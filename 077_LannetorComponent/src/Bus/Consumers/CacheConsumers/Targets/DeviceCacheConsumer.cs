/*
 * Keeps the device cache in step with two kinds of bus message. A DevicesChangedMessage is applied
 * as added, then updated (including zone moves), then removed devices, chained with && so a
 * failing stage stops the rest. Any failure or exception publishes a TargetCacheReinitMessage. An
 * AamConnectionMessage reporting a change to a status other than Connected or Unknown marks every
 * device that is not offline as Offline. Each successful change publishes a message carrying
 * before and after device lists built from cache snapshots.
 */
using Lannetor.Component.Bus.Messages.Targets;
using Lannetor.Component.Bus.Messages.Targets.Devices;
using Lannetor.Component.Bus.Messages.Targets.Extensions;
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.Device;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Site.Dto;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Shared.Enum;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Bus.Consumers.CacheConsumers.Targets;

public class DeviceCacheConsumer : IConsumer<DevicesChangedMessage>, IConsumer<AamConnectionMessage>
{
    private readonly IDeviceService _deviceService;
    private readonly ITargetService _targetService;
    private readonly IBus _bus;
    private readonly ILogger<DeviceCacheConsumer> _logger;

    public DeviceCacheConsumer(
        IDeviceService deviceService,
        ITargetService targetService,
        IBus bus, 
        ILogger<DeviceCacheConsumer> logger)
    {
        _deviceService = deviceService;
        _targetService = targetService;
        _bus = bus;
        _logger = logger;
    }
    
    /// <summary>
    /// Handles connection status changes by forcing devices offline when the connection moves into
    /// a status that is neither Connected nor Unknown.
    /// </summary>
    public async Task Consume(ConsumeContext<AamConnectionMessage> context)
    {
        var statusCurrent = context.Message.ConnectionStatus;
        // Returns early when the status did not change or the new status is Connected or Unknown,
        // so only a real change into some other status reaches the code below.
        if (context.Message.ConnectionStatusBefore == statusCurrent
            || context.Message.ConnectionStatus == AamConnectionStatus.Connected
            || context.Message.ConnectionStatus == AamConnectionStatus.Unknown)
        { return; }
        
        // Devices that are already Offline are left out, so they are neither rewritten nor
        // reported.
        var devicesBefore = _deviceService.GetAllDevices().Where(d => d.Status != DeviceStatus.Offline).ToList();
        var devicesAfter = devicesBefore.Select(device =>
        {
            // Status is set on the object DeepCopy returns, not on the entries of devicesBefore,
            // which are published as BeforeUpdate.
            var deviceDto = (DeviceDto)device.DeepCopy();
            deviceDto.Status = DeviceStatus.Offline;
            return deviceDto;
        }).ToList();

        // Uses the single-argument UpdateDevice, and its result is not checked here.
        devicesAfter.ForEach(device => _deviceService.UpdateDevice(device));
        
        // With every device already offline the list is empty and nothing is published.
        if (!devicesAfter.IsEmpty())
        {
            await _bus.Publish(new DevicesUpdatedMessage()
            {
                BeforeUpdate = devicesBefore,
                AfterUpdate = devicesAfter
            }, context.CancellationToken);
        }
    }

    public async Task Consume(ConsumeContext<DevicesChangedMessage> context)
    {
        try
        {
            // The stage order differs from destinations: updates run before removals here.
            var success = await AddDevicesAsync(context.Message.AddedDevices, context.CancellationToken)
                && await UpdateDevicesAsync(context.Message.UpdatedDevices, context.Message.UpdatedZones, context.CancellationToken)
                && await RemoveDevicesAsync(context.Message.RemovedDevices, context.CancellationToken);

            if (!success)
            {
                _logger.LogWarning(
                    "Device cache is out of sync with AAM — requesting target cache reinitialization.");
                await _bus.Publish(new TargetCacheReinitMessage(), context.CancellationToken);
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex,
                "Failed to add, remove, or update devices. Cache may be out of sync — requesting target cache reinitialization.");
            await _bus.Publish(new TargetCacheReinitMessage(), context.CancellationToken);
        }
    }

    private async Task<bool> AddDevicesAsync(
        List<Core.Target.Dto.TargetDto> addedDeviceTargets, CancellationToken ct)
    {
        if (addedDeviceTargets.IsEmpty())
        {
            return true;
        }

        var success = true;
        var allDevicesBefore = _deviceService.GetAllDevices();
        var addedDevices = new List<DeviceDto>();

        // Every target in the list is applied, with no filtering before AddDevice.
        foreach (var deviceTarget in addedDeviceTargets)
        {
            var addedDevice = _deviceService.AddDevice(deviceTarget);
            if (addedDevice == null)
            {
                _logger.LogWarning(
                    "Failed to add device {DeviceTarget} — device cache is out of sync.",
                    deviceTarget);
                success = false;
                break;
            }

            addedDevices.Add(addedDevice);
        }

        if (success)
        {
            var allDevicesAfter = _deviceService.GetAllDevices();
            // Carries whole-cache snapshots from before and after the additions, plus the devices
            // the service returned.
            await _bus.Publish(new DevicesAddedMessage()
            {
                BeforeUpdate = allDevicesBefore,
                AfterUpdate = allDevicesAfter,
                AddedDevices = addedDevices
            }, ct);
        }

        return success;
    }

    private async Task<bool> RemoveDevicesAsync(
        List<Core.Target.Dto.TargetDto> removedDeviceTargets, CancellationToken ct)
    {
        if (removedDeviceTargets.IsEmpty())
        {
            return true;
        }

        var success = true;
        var allDevicesBefore = _deviceService.GetAllDevices();
        var removedDevices = new List<DeviceDto>();

        foreach (var deviceTarget in removedDeviceTargets)
        {
            // A null from RemoveDevice counts as a cache mismatch and stops the loop, leaving
            // earlier removals applied but unannounced.
            var removedDevice = _deviceService.RemoveDevice(deviceTarget);
            if (removedDevice == null)
            {
                _logger.LogWarning(
                    "Failed to remove device {deviceTarget} — device cache is out of sync.",
                    deviceTarget);
                success = false;
                break;
            }

            removedDevices.Add(removedDevice);
        }

        if (success)
        {
            var allDevicesAfter = _deviceService.GetAllDevices();
            await _bus.Publish(new DevicesRemovedMessage()
            {
                BeforeUpdate = allDevicesBefore,
                AfterUpdate = allDevicesAfter,
                RemovedDevices = removedDevices
            }, ct);
        }

        return success;
    }

    private async Task<bool> UpdateDevicesAsync(
        List<Core.Target.Dto.TargetDto> updatedDeviceTargets, List<Core.Target.Dto.TargetDto> updatedZones, CancellationToken ct)
    {
        if (updatedDeviceTargets.IsEmpty() && updatedZones.IsEmpty())
        {
            return true;
        }

        var success = true;
        // Taken before the zone moves so the before snapshot reflects the cache before any part of
        // this stage.
        var allDevicesBefore = _deviceService.GetAllDevices();

        // Zone moves run before the per-device loop, and their outcome is not checked.
        foreach (var zoneTarget in updatedZones)
        {
            _targetService.MoveDevices(zoneTarget);
        }
        
        foreach (var deviceTarget in updatedDeviceTargets)
        {
            // A device id missing from the before snapshot cannot be updated and fails the whole
            // stage.
            var oldDevice = allDevicesBefore.FirstOrDefault(d => d.Id == deviceTarget.Id);
            if (oldDevice == null)
            {
                _logger.LogWarning(
                    "Failed to update device {DeviceTarget} — device was not found in the cache, so it's out of sync.",
                    deviceTarget);
                success = false;
                break;
            }
            
            _logger.LogInformation($"Device Status for {oldDevice.NiceName}: {oldDevice.Status} => {deviceTarget.Status}");
            
            // A device's new parent comes from the first updated zone whose Children contains its
            // id; if there is none, the old parent is kept, otherwise the zone with that id is
            // looked up in GetZones, and Find yields null when no zone matches.
            var updatedZone = updatedZones.Find(target => target.Children.Contains(deviceTarget.Id));
            var updatedParent = updatedZone == null ? oldDevice.Parent : _targetService.GetZones()
                .Find(zone => zone.Id == updatedZone.Id);
            // This overload reports failure as false rather than null.
            var deviceUpdated = _deviceService.UpdateDevice(deviceTarget, updatedParent);
            if (!deviceUpdated)
            {
                _logger.LogWarning(
                    "Failed to update device {DeviceTarget} — device cache is out of sync.",
                    deviceTarget);
                success = false;
                break;
            }
        }

        if (success)
        {
            var allDevicesAfter = _deviceService.GetAllDevices();
            await SendDevicesUpdatedMessage(allDevicesBefore, allDevicesAfter, ct);
        }
        
        return success;
    }

    private async Task SendDevicesUpdatedMessage(
        List<DeviceDto> allDevicesBefore, List<DeviceDto> allDevicesAfter, CancellationToken ct)
    {
        // The changed entries on each side, computed the same way as for destinations.
        var beforeUpdate = allDevicesBefore.AreDifferent(allDevicesAfter);
        var afterUpdate = allDevicesAfter.AreDifferent(allDevicesBefore);

        // Here publishing depends on afterUpdate being non-empty.
        if (!afterUpdate.IsEmpty())
        {
            await _bus.Publish(new DevicesUpdatedMessage()
            {
                BeforeUpdate = beforeUpdate,
                AfterUpdate = afterUpdate
            }, ct);
        }
    }

}
