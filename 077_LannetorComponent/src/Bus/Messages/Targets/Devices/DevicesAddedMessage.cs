/*
 * Adds a required AddedDevices list to the inherited before and after DeviceDto lists.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.Device.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Devices;

public class DevicesAddedMessage : DtoTypeChangeMessage<DeviceDto>
{
    public required List<DeviceDto> AddedDevices { get; init; }
}
