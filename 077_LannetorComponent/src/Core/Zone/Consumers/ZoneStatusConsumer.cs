/*
 * Recomputes zone health when devices or zones change and publishes a ZoneStatusChangedMessage for
 * the zones whose status moved. Each Consume overload hands the before and after lists from its
 * message to one of the Find helpers. That helper builds a ZoneStatusModel from the devices in
 * each zone on both sides of the change and keeps the zones where the two models differ. It then
 * passes those zones to PublishUpdatedZoneStatus. Device messages are compared against the current
 * zone tree, and zone messages against the current device list.
 */
using Lannetor.Component.BFF.Aam.Target.Models;
using Lannetor.Component.Bus.Messages.Targets.Devices;
using Lannetor.Component.Bus.Messages.Targets.Zones;
using Lannetor.Component.Core.Device;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Core.Zone.Messages;
using Lannetor.Component.Core.Zone.Services;
using Lannetor.Component.Telemetry;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Zone.Consumers;

/// <summary>
/// One class handles five message types, and MassTransit calls the Consume overload that matches
/// each incoming message type.
/// </summary>
public class ZoneStatusConsumer : IConsumer<DevicesAddedMessage>, IConsumer<DevicesRemovedMessage>, IConsumer<DevicesUpdatedMessage>, IConsumer<ZonesUpdatedMessage>, IConsumer<ZonesRemovedMessage>
{
    private readonly IZoneService _zoneService;
    private readonly IDeviceService _deviceService;
    private readonly Site.Services.ISiteService _siteService;
    private readonly IBus _bus;
    private readonly ITelemetryService _telemetryService;
    private readonly ILogger<ZoneStatusConsumer> _logger;

    /// <summary>
    /// The zone, device and site services supply current state for the comparisons, while _bus is
    /// used only to publish the result.
    /// </summary>
    public ZoneStatusConsumer(
        IZoneService zoneService,
        IDeviceService deviceService,
        Site.Services.ISiteService siteService,
        IBus bus,
        ITelemetryService telemetryService,
        ILogger<ZoneStatusConsumer> logger)
    {
        _zoneService = zoneService;
        _deviceService = deviceService;
        _siteService = siteService;
        _bus = bus;
        _telemetryService = telemetryService;
        _logger = logger;
    }


    /// <summary>
    /// The message carries the device lists from both sides of the change, while the zone tree is
    /// read fresh from the zone service. Exceptions are logged and sent to telemetry but not
    /// rethrown, so MassTransit treats the message as consumed even when no status could be
    /// computed.
    /// </summary>
    public async Task Consume(ConsumeContext<DevicesAddedMessage> context)
    {
        try
        {
            List<ZoneDto> zones = FindAffectedZonesAfterDeviceChange(context.Message.BeforeUpdate, context.Message.AfterUpdate);
            await PublishUpdatedZoneStatus(zones);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to handle devices added message");
            _telemetryService.SendException(TelemetryCategory.Services, ex);
        }
    }

    /// <summary>
    /// Follows the same device-change path as the added handler; only the log text differs.
    /// </summary>
    public async Task Consume(ConsumeContext<DevicesRemovedMessage> context)
    {
        try
        {
            List<ZoneDto> zones = FindAffectedZonesAfterDeviceChange(context.Message.BeforeUpdate, context.Message.AfterUpdate);
            await PublishUpdatedZoneStatus(zones);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to handle devices removed message");
            _telemetryService.SendException(TelemetryCategory.Services, ex);
        }
    }

    public async Task Consume(ConsumeContext<DevicesUpdatedMessage> context)
    {
        try
        {
            List<ZoneDto> zones = FindAffectedZonesAfterDeviceChange(context.Message.BeforeUpdate, context.Message.AfterUpdate);
            await PublishUpdatedZoneStatus(zones);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to handle devices update message");
            _telemetryService.SendException(TelemetryCategory.Services, ex);
        }
    }

    /// <summary>
    /// Removals are compared as trees because removing a sub-zone shrinks the subtree of every zone
    /// above it.
    /// </summary>
    public async Task Consume(ConsumeContext<ZonesRemovedMessage> context)
    {
        try
        {
            List<ZoneDto> zones = FindAffectedZonesAfterZoneRemoved(context.Message.BeforeUpdate, context.Message.AfterUpdate);
            await PublishUpdatedZoneStatus(zones);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to handle zones removed message");
            _telemetryService.SendException(TelemetryCategory.Services, ex);
        }
    }

    /// <summary>
    /// Goes through the ZoneDto comparison, where only devices listed directly in a zone's Children
    /// count.
    /// </summary>
    public async Task Consume(ConsumeContext<ZonesUpdatedMessage> context)
    {
        try
        {
            List<ZoneDto> zones = FindAffectedZonesAfterZoneUpdated(context.Message.BeforeUpdate, context.Message.AfterUpdate);
            await PublishUpdatedZoneStatus(zones);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to handle zones updated message");
            _telemetryService.SendException(TelemetryCategory.Services, ex);
        }
    }


    /// <summary>
    /// Identifies zones that have changed health status after a zone update by comparing zone states before and after the update operation.
    /// </summary>
    /// <param name="zonesBefore">The list of zones before the update was applied.</param>
    /// <param name="zonesAfter">The list of zones after the update was applied.</param>
    /// <returns>A list of zones that have changed health status as a result of the update.</returns>
    private List<ZoneDto> FindAffectedZonesAfterZoneUpdated(List<ZoneDto> zonesBefore, List<ZoneDto> zonesAfter)
    {
        List<ZoneDto> changedZones = [];
        List<DeviceDto> devices = _deviceService.GetAllDevices();
        // Walks the before list, so zones that appear only in zonesAfter are never checked, and
        // zones gone after the update are skipped below.
        foreach (ZoneDto zoneBefore in zonesBefore)
        {
            ZoneDto? zoneAfter = zonesAfter.Find(zone => zone.Id == zoneBefore.Id);
            if (zoneAfter == null)
                continue;

            // Because zoneBefore is a ZoneDto, this resolves to the Children-based DeviceInZone
            // overload. The same current device list feeds both sides, so any difference comes
            // only from edits to the zone's Children.
            ZoneStatusModel statusBeforeUpdate = new(devices.Where(device => DeviceInZone(device, zoneBefore)).ToList());
            ZoneStatusModel statusAfterUpdate = new(devices.Where(device => DeviceInZone(device, zoneAfter)).ToList());

            // Uses the != operator, so what counts as a change is whatever ZoneStatusModel's
            // equality defines.
            if (statusBeforeUpdate != statusAfterUpdate)
            {
                _logger.LogInformation("Zone {ZoneName} has gone from {StatusBefore} to {StatusAfter}", zoneAfter.Id, statusBeforeUpdate.ZoneDeviceHealth, statusAfterUpdate.ZoneDeviceHealth);
                changedZones.Add(zoneAfter);
            }
        }
        return changedZones;
    }

    /// <summary>
    /// Finds zones that have their health status changed after a zone removal by comparing zone states before and after the removal operation.
    /// </summary>
    /// <param name="zoneDtosBefore">A list of zones before the removal operation.</param>
    /// <param name="zoneDtosAfter">A list of zones after the removal operation.</param>
    /// <returns>A list of zones whose health status changed as a result of the zone removal.</returns>
    private List<ZoneDto> FindAffectedZonesAfterZoneRemoved(List<ZoneDto> zoneDtosBefore, List<ZoneDto> zoneDtosAfter)
    {
        List<ZoneDto> changedZones = [];
        // Both trees are built from the same root zone id, so their flattened descendant lists can
        // be matched node by node on Id.
        string rootZoneId = _siteService.GetRootZoneId();
        List<ZoneTreeNode> zonesBefore = ZoneTreeNode.CreateTree(rootZoneId,  zoneDtosBefore.ToTargetDto()).Descendants();
        List<ZoneTreeNode> zonesAfter = ZoneTreeNode.CreateTree(rootZoneId,  zoneDtosAfter.ToTargetDto()).Descendants();
        List<DeviceDto> devices = _deviceService.GetAllDevices();
        foreach (ZoneTreeNode zoneBefore in zonesBefore)
        {
            ZoneTreeNode? zoneAfter = zonesAfter.Find(zone => zone.Id == zoneBefore.Id);
            // The removed zones themselves have no match after the removal and are skipped; only
            // surviving zones can be reported.
            if (zoneAfter == null) continue;

            // Suppose zone A had sub-zone B, which held device D. Before the removal, D counts
            // toward A; after B is removed, D no longer sits under A's descendants, so A's status
            // can change and A is reported.
            ZoneStatusModel statusBeforeUpdate = new(devices.Where(device => DeviceInZone(device, zoneBefore)).ToList());
            ZoneStatusModel statusAfterUpdate = new(devices.Where(device => DeviceInZone(device, zoneAfter)).ToList());

            if (statusBeforeUpdate != statusAfterUpdate)
            {
                _logger.LogInformation("Zone {ZoneName} has gone from {StatusBefore} to {StatusAfter}", zoneAfter.Id, statusBeforeUpdate.ZoneDeviceHealth, statusAfterUpdate.ZoneDeviceHealth);
                // Converted back to ZoneDto so the published message carries the same type as the
                // zone-updated path.
                changedZones.Add(zoneAfter.ToZoneDto());
            }
        }
        return changedZones;
    }

    private List<ZoneDto> FindAffectedZonesAfterDeviceChange(List<DeviceDto> devicesBefore, List<DeviceDto> devicesAfter)
    {
        List<ZoneDto> changedZones = [];
        // This one zone tree serves both sides, so a status difference can come only from the
        // device lists in the message.
        List<ZoneTreeNode> zones = _zoneService.GetAllZones();
        foreach (ZoneTreeNode zone in zones)
        {
            // Membership uses descendants, so a device change inside a nested zone can also alter,
            // and report, each zone above it.
            ZoneStatusModel statusBeforeUpdate = new(devicesBefore.Where(device => DeviceInZone(device, zone)).ToList());
            ZoneStatusModel statusAfterUpdate = new(devicesAfter.Where(device => DeviceInZone(device, zone)).ToList());
            if (statusBeforeUpdate != statusAfterUpdate)
            {
                _logger.LogInformation("Zone {ZoneName} has gone from {StatusBefore} to {StatusAfter}", zone.Id, statusBeforeUpdate.ZoneDeviceHealth, statusAfterUpdate.ZoneDeviceHealth);
                changedZones.Add(zone.ToZoneDto());
            }
        }
        return changedZones;
    }

    private async Task PublishUpdatedZoneStatus(List<ZoneDto> zones)
    {
        // An empty list publishes nothing, so events that change no zone's status produce no
        // message.
        if (!zones.IsEmpty())
            await _bus.Publish(new ZoneStatusChangedMessage {Zones = zones});
    }

    private static bool DeviceInZone(DeviceDto device, ZoneDto zone)
    {
        // The device's Id must be one of the zone's Children entries; devices in nested sub-zones
        // are not counted by this overload.
        return zone.Children.Contains(child => child == device.Id);
    }

    private static bool DeviceInZone(DeviceDto device, ZoneTreeNode zone)
    {
        // A device belongs to the zone when its Parent's Id matches some node in
        // zone.Descendants(). A device with a null Parent compares a null id against each node's
        // Id.
        return zone.Descendants().Contains((ZoneTreeNode z) => z.Id == device.Parent?.Id);
    }
}
