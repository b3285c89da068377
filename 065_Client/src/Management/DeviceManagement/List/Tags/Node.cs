/*
 * Change-notifying model for one tree node. NodeViewModel mirrors its Children and watches its
 * Name.
 */
namespace Client.Management.DeviceManagement.List.Tags;

using System.Collections.Generic;
using System.Collections.ObjectModel;

using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.DeviceTags;

public class Node : Notifier
{
    public Node()
    {
        this.TagIds = new List<DeviceTagDto>();
        // Children is observable so that each NodeViewModel can build and remove child view models
        // as nodes are added or removed. TagIds is a plain list and raises no notifications.
        this.Children = new ObservableCollection<Node>();
    }

    public string Name { get => Property(() => this.Name); set => Property(() => this.Name, value); }

    public IList<DeviceTagDto> TagIds { get; private set; }

    public ObservableCollection<Node> Children { get; private set; }
    
    public bool IsStatic { get => Property(() => IsStatic); set => Property(() => IsStatic, value); }

    public bool IsPartOfDeviceTags { get => Property(() => IsPartOfDeviceTags); set => Property(() => IsPartOfDeviceTags, value); }
}
