/*
 * Event data that carries a node's name and the ids of the devices attached to it.
 */
namespace Client.Management.DeviceManagement.List.Tags;

using System.Collections.Generic;
using WindowsClientApi.Common;

public class CustomNodeSelectedEventArgs : EventArgs
{
    public CustomNodeSelectedEventArgs(string name, IEnumerable<IdDto> deviceIds)
    {
        Name = name;
        DeviceIds = deviceIds;
    }

    public string Name { get; private set; }

    public IEnumerable<IdDto> DeviceIds { get; private set; }
}
