/*
 * Shared base for device-tagging commands. It holds the view service, the owning view model and a
 * callback that returns the current device selection. It also provides helpers that group devices
 * by server and filter tags to those servers. Subclasses supply CanExecute and Execute.
 */
namespace Client.Management.DeviceManagement.List;

using System.Collections.Generic;
using System.Linq;

using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;

using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceTags;
using WindowsClientApi.DeviceHandling.Devices;

internal abstract class TaggingCommandBase : ICommand
{
    protected TaggingCommandBase(IViewService viewService, ViewModelBase owner, Func<IEnumerable<DeviceViewModel>> selectedDevices)
    {
        Parameter.RequiresNotNull(owner);
        Parameter.RequiresNotNull(selectedDevices);

        ViewService = viewService;
        Owner = owner;
        SelectedDevices = selectedDevices;
    }

    /// <summary>
    /// Forwarding to CommandManager.RequerySuggested makes WPF re-query CanExecute whenever input
    /// or focus changes, so subclasses never raise this event themselves.
    /// </summary>
    public event EventHandler? CanExecuteChanged
    {
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }

    protected IViewService ViewService { get; private set; }

    protected ViewModelBase Owner { get; private set; }

    protected Func<IEnumerable<DeviceViewModel>> SelectedDevices { get; private set; }

    public abstract bool CanExecute(object? parameter);

    public abstract void Execute(object? parameter);

    /// <summary>
    /// Groups device ids under their server and keeps duplicates. Example: devices (S1,3), (S1,7),
    /// (S2,4) give {S1:[3,7], S2:[4]}.
    /// </summary>
    protected static IDictionary<ServerId, IList<int>> ToDictionary(IEnumerable<ManageableDeviceDto> devices)
    {
        IDictionary<ServerId, IList<int>> byServerId = new Dictionary<ServerId, IList<int>>();

        foreach (ManageableDeviceDto device in devices)
        {
            if (!byServerId.ContainsKey(device.ServerId))
            {
                byServerId[device.ServerId] = new List<int>();
            }

            byServerId[device.ServerId].Add(device.Id.Value);
        }

        return byServerId;
    }

    /// <summary>
    /// The filter is lazy, so it runs again on each enumeration. An empty serverIds yields no tags.
    /// </summary>
    protected static IEnumerable<DeviceTagDto> GetTagsOnServers(IEnumerable<DeviceTagDto> tags, IEnumerable<ServerId> serverIds)
    {
        return tags.Where(tag => serverIds.Any(serverId => (Guid)serverId == tag.ServerId));
    }
}
