/*
 * Gives a status model summarizing the devices of one zone node.
 */
using Lannetor.Component.BFF.Aam.Target.Models;
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Core.Zone.Services;

public interface IZoneStatusService
{
    ZoneStatusModel GetZoneDeviceStatus(ZoneTreeNode zone);
}
