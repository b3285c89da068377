using Lannetor.Component.Shared.Enum;

namespace Lannetor.Component.BFF.Aam.Target.Models;

public class DeviceModel
{
    public required string Id { get; init; }

    public required string NiceName { get; init; }

    public bool Enabled { get; init; }

    public DeviceStatus Status { get; init; }

    public string? Parent { get; init; }

    public bool UiDisabled { get; init; }

    public IEnumerable<DeviceSourceModel> DeviceSources { get; init; } = [];
}
