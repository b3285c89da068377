/*
 * Adds RemovedDevices to the inherited before and after DeviceDto lists, so a sender must set all
 * three.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.Device.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Devices;

public class DevicesRemovedMessage : DtoTypeChangeMessage<DeviceDto>
{
    public required List<DeviceDto> RemovedDevices { get; init; }
}
