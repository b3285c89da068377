/*
 * Shared base for commands that tag or untag the devices selected in a view, implementing WPF's
 * ICommand. Derived commands supply CanExecute and Execute and read the view service, the owning
 * view model and the device-selection delegate kept here. Two static helpers prepare server
 * requests: ToDictionary groups device ids by their server, and GetTagsOnServers keeps only the
 * tags whose server appears among those servers.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using WindowsClientApi.DeviceHandling.DeviceTags;
using WindowsClientApi.DeviceHandling.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Client.Management.WorkspaceCameraManagement.ManagementView
{
    internal abstract class TaggingCommandBase : ICommand
    {
        /// <summary>
        /// All three arguments are required and stored as they are. The selection delegate is kept
        /// rather than a list, so each call reads the current selection.
        /// </summary>
        public TaggingCommandBase(IViewService viewService,
            ViewModelBase owner,
            Func<IEnumerable<DeviceViewModel>> selectedDevices)
        {
            if (viewService == null)
            {
                throw new ArgumentNullException(nameof(viewService));
            }

            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            if (selectedDevices == null)
            {
                throw new ArgumentNullException(nameof(selectedDevices));
            }

            ViewService = viewService;
            Owner = owner;
            SelectedDevices = selectedDevices;
        }

        /// <summary>
        /// Routes the event to CommandManager.RequerySuggested, so WPF asks CanExecute again on its
        /// own requery passes and no derived command has to raise the event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);

        protected IViewService ViewService { get; private set; }
        protected ViewModelBase Owner { get; private set; }
        protected Func<IEnumerable<DeviceViewModel>> SelectedDevices { get; private set; }

        /// <summary>
        /// Groups device ids by server in input order; for example, devices 3 and 5 on S1 and 7 on
        /// S2 give {S1: [3, 5], S2: [7]}. Duplicates are kept, and empty input gives an empty
        /// dictionary.
        /// </summary>
        protected static IDictionary<ServerId, IList<int>> ToDictionary(IEnumerable<ManageableDeviceDto> devices)
        {
            IDictionary<ServerId, IList<int>> dictionary = new Dictionary<ServerId, IList<int>>();
            foreach (ManageableDeviceDto device in devices)
            {
                if (!dictionary.ContainsKey(device.ServerId))
                {
                    dictionary[device.ServerId] = new List<int>();
                }

                dictionary[device.ServerId].Add(device.Id.Value);
            }

            return dictionary;
        }

        /// <summary>
        /// The result is lazy: both sequences are enumerated again each time it is read, and a tag
        /// is kept when its ServerId equals the Guid of any given server.
        /// </summary>
        protected static IEnumerable<DeviceTagDto> GetTagsOnServers(IEnumerable<DeviceTagDto> tags, 
            IEnumerable<ServerId> serverIds)
        {
            return tags.Where(tag =>
                serverIds.Any(serverId => (Guid)serverId == tag.ServerId));
        }
    }
}
