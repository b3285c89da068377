/*
 * Maintains, for each server, a navigation tree group listing the device cache's non-camera
 * devices. Start subscribes to the cache's added, changed and deleted events and then rebuilds
 * every server's group. After that, the handlers patch the tree incrementally. All tree edits go
 * through the ChangeTree delegate supplied by the host, so nothing changes while it is null. The
 * group is read-only to the user: every Can* method returns false and every matching action throws
 * NotSupportedException.
 */
namespace Client.Views.Add.Map.Private;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.Devices;
using Client.Management.Common.Devices;
using Client.Properties;
using Client.Views.Data;
using Client.Views.Tab.Navigation;

public class OtherDeviceGroupPlugin(IServerInformationService serverInformationService, IDeviceCacheService deviceCacheService) : IOtherDeviceGroupPlugin
{
    /// <summary>
    /// The property path "ViewFrame.Device.Name", handed to ItemHelper.CreateChild for every child
    /// this plugin creates.
    /// </summary>
    public string SortProperty { get; } = nameof(NavigationItem.ViewFrame) + "." + nameof(DeviceViewFrame.Device) + "." + nameof(DeviceModel.Name);

    /// <summary>
    /// This must be set before Start for the initial rebuild to take effect; a null value silently
    /// skips every tree update.
    /// </summary>
    public Action<Action<NavigationTreeChanger>>? ChangeTree { get; set; }

    public string GroupName => Resources.DeviceConfigurationViewModel_Title;

    public bool ForceServerRoot { get; set; }

    public string TelemetryName => "Other devices";

    public void Start()
    {
        deviceCacheService.DevicesAdded += OnDevicesAdded;
        deviceCacheService.DevicesChanged += OnDevicesChanged;
        deviceCacheService.DevicesDeleted += OnDevicesDeleted;
        // Start subscribes first and then rebuilds. Stop only unsubscribes and leaves the nodes
        // already in the tree.
        Refresh();
    }

    public void Stop()
    {
        deviceCacheService.DevicesAdded -= OnDevicesAdded;
        deviceCacheService.DevicesChanged -= OnDevicesChanged;
        deviceCacheService.DevicesDeleted -= OnDevicesDeleted;
    }

    public bool CanAdd<T>(NavigationItem parent) where T : ViewFrame => false;

    public void Add<T>(IViewModelBase owner, NavigationItem parent) where T : ViewFrame => throw new NotSupportedException();

    public bool CanRemove(IEnumerable<NavigationItem> items) => false;

    public Task RemoveAsync(IViewModelBase owner, IEnumerable<NavigationItem> items) => throw new NotSupportedException();

    public bool CanEdit(NavigationItem item) => false;

    public Task EditAsync(IViewModelBase owner, NavigationItem item) => throw new NotSupportedException();

    public bool CanDrop(NavigationItem parent, int index, IReadOnlyList<NavigationItem> items) => false;

    public void Drop(IViewModelBase owner, NavigationItem parent, int index, IReadOnlyList<NavigationItem> items) => throw new NotSupportedException();

    /// <summary>
    /// Rebuilds all servers within a single ChangeTree call.
    /// </summary>
    private void Refresh() => ChangeTree?.Invoke(changer =>
    {
        foreach (ServerId serverId in serverInformationService.GetAllServerIds())
        {
            Refresh(serverId, changer);
        }
    });

    private void Refresh(ServerId serverId, NavigationTreeChanger changer)
    {
        try
        {
            // The list is materialised so the emptiness check and the loop see the same snapshot
            // of the cache.
            List<DeviceModel> deviceModels = deviceCacheService.DeviceList.Where(d => d.ServerId == serverId && !d.IsCamera).ToList();

            if (!deviceModels.Any())
            {
                // A server with no non-camera devices loses its group root instead of keeping an
                // empty node.
                changer.RemoveGroupRoot(serverId, GroupName);
            }
            else
            {
                NavigationItem? groupRoot = changer.GetOrAddGroupRoot(serverId, GroupName);
                // GetOrAddGroupRoot can return null; in that case nothing is built for this
                // server.
                if (groupRoot is null)
                {
                    return;
                }
                // Clearing before re-adding means a repeated Refresh does not duplicate children.
                groupRoot.Children.Clear();
                foreach (DeviceModel device in deviceModels)
                {
                    groupRoot.Children.Add(ItemHelper.CreateChild(device, groupRoot, SortProperty));
                }
            }
        }
        catch (ArgumentOutOfRangeException ex)
        {
            // The exception is logged at debug level and swallowed, so the outer loop still
            // refreshes the remaining servers.
            Log.Debug(ex);
        }
    }

    private void OnDevicesAdded(object? sender, DevicesEventArgs e) => ChangeTree?.Invoke(changer =>
    {
        // Cameras are filtered out and the rest are grouped by server, so each group root is
        // looked up or created once per server.
        foreach (IGrouping<ServerId, DeviceModel> deviceGroups in e.Devices.Where(d => !d.IsCamera).GroupBy(d => d.ServerId))
        {
            NavigationItem? groupRoot = changer.GetOrAddGroupRoot(deviceGroups.Key, GroupName);
            if (groupRoot is null)
            {
                continue;
            }
            foreach (DeviceModel device in deviceGroups)
            {
                groupRoot.Children.Add(ItemHelper.CreateChild(device, groupRoot, SortProperty));
            }
        }
    });

    private void OnDevicesDeleted(object? sender, DevicesEventArgs e) => ChangeTree?.Invoke(changer =>
    {
        // No camera filter is needed here: a device without a matching child is simply skipped.
        foreach (IGrouping<ServerId, DeviceModel> deviceGroups in e.Devices.GroupBy(d => d.ServerId))
        {
            NavigationItem? groupRoot = changer.GetGroupRoot(deviceGroups.Key, GroupName);
            if (groupRoot is null)
            {
                continue;
            }
            foreach (DeviceModel device in deviceGroups)
            {
                // A child matches when its DeviceViewFrame's Device compares equal to the deleted
                // device under ==.
                NavigationItem? child = groupRoot.Children.FirstOrDefault(i => i.ViewFrame is DeviceViewFrame deviceFrame && deviceFrame.Device == device);
                if (child is not null)
                {
                    groupRoot.Children.Remove(child);
                }
            }
            // As in Refresh, the group root is removed once its last child is gone.
            if (!groupRoot.Children.Any())
            {
                changer.RemoveGroupRoot(deviceGroups.Key, GroupName);
            }
        }
    });

    private void OnDevicesChanged(object? sender, DevicesEventArgs e) => ChangeTree?.Invoke(changer =>
    {
        foreach (IGrouping<ServerId, DeviceModel> deviceGroups in e.Devices.GroupBy(d => d.ServerId))
        {
            // GetGroupRoot, not GetOrAddGroupRoot, is used, so a change never creates a group; it
            // only renames existing children.
            NavigationItem? groupRoot = changer.GetGroupRoot(deviceGroups.Key, GroupName);
            if (groupRoot is null)
            {
                continue;
            }
            foreach (DeviceModel device in deviceGroups)
            {
                NavigationItem? child = groupRoot.Children.FirstOrDefault(i => i.ViewFrame is DeviceViewFrame deviceFrame && deviceFrame.Device == device);
                if (child is not null)
                {
                    child.ViewFrame.Name = device.Name;
                }
            }
        }
    });
}
