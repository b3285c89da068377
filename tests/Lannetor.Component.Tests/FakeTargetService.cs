using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Core.Destination.Dto;
using Lannetor.Component.Core.Site.Dto;

namespace Lannetor.Component.Tests;

/// <summary>
/// The target cache as the audio server filled it: devices only.
/// </summary>
public class FakeTargetService(List<DeviceDto> devices) : ITargetService
{
    public List<DeviceDto> Devices { get; } = devices;

    public List<DeviceDto> GetAllDevices() => Devices;

    public List<ZoneTreeNode> GetZones() => [];

    public Task InitializeAsync(CancellationToken ct) => throw new NotSupportedException();
    public TargetDto GetTarget(string targetId) => throw new NotSupportedException();
    public List<ZoneTreeNode> GetZones(List<string> zoneIds) => throw new NotSupportedException();
    public List<DestinationDto> GetAllDestinations() => throw new NotSupportedException();
    public SiteDto GetSite() => throw new NotSupportedException();
    public Task<bool> EnableDisableTargetAsync(string targetId, bool enabled, CancellationToken ct) => throw new NotSupportedException();
    public bool TargetEnabled(string targetId) => throw new NotSupportedException();
    public void MoveDevices(TargetDto updatedZone) => throw new NotSupportedException();
    public bool TryGetTargetNamesInServerCultureOrDefault(List<string> targetIds, out List<string> targetNames) => throw new NotSupportedException();
    public void ClearCache() => throw new NotSupportedException();
}
