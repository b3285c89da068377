/*
 * Uses only the inherited before and after DeviceDto lists and adds nothing.
 */
using Lannetor.Component.Core.Device.Dto;

namespace Lannetor.Component.Bus.Messages.Targets.Devices;

public class DevicesUpdatedMessage : DtoTypeChangeMessage<DeviceDto>
{
}
