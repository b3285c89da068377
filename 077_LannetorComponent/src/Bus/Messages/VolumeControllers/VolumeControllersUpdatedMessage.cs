/*
 * Carries volume controller lists from before and after an update, both required yet settable
 * after construction.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.VolumeControllers.Dto;

namespace Lannetor.Component.Bus.Messages.VolumeControllers;

public class VolumeControllersUpdatedMessage
{
    public required List<VolumeControllerDto> Before { get; set; }
    public required List<VolumeControllerDto> After { get; set; }
}
