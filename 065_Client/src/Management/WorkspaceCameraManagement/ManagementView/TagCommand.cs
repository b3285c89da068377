/*
 * Tags the selected reachable devices, either with a new tag or with an existing tag node that may
 * span several servers. ExecuteAsync filters the selection, lets the invalid-device service stop
 * the run, and shows a dialog for choosing or naming the tag. TagDevicesAsync then groups device
 * ids by server and looks only at connected servers. It creates a tag on each connected server
 * that lacks one and merges the devices into each existing tag. Both requests run inside one
 * progress dialog, creates first and updates second.
 */
using Telvonex.Core.Contracts;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows.Input;
using Telvonex.UI.Controls.Progress;
using Client.Common;
using Client.Management.Common.InvalidDevices;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.WorkspaceCameraManagement.ManagementView.Tags;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceTags;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.WorkspaceCameraManagement.ManagementView
{
    internal class TagCommand : TaggingCommandBase
    {
        private readonly IViewService viewService;
        private readonly IInvalidDeviceService invalidDeviceService;
        /// <summary>
        /// This is evaluated only when the command runs, so the dialog lists the tags that exist at
        /// that moment.
        /// </summary>
        private readonly Func<IEnumerable<NodeViewModel>> existingTags;
        private readonly IServerInformationService serverInformationService;
        private readonly IDeviceTagFacade deviceTagFacade;
        private readonly IProgressService progressService;

        /// <summary>
        /// Resolves every service from the ServiceLocator, while the internal constructor below
        /// accepts them directly.
        /// </summary>
        public TagCommand(ViewModelBase owner,
            Func<IEnumerable<DeviceViewModel>> selectedDevices,
            Func<IEnumerable<NodeViewModel>> existingTags)
            : this(ServiceLocator.Get<IViewService>(),
                   ServiceLocator.Get<IInvalidDeviceService>(),
                   owner,
                   selectedDevices,
                   existingTags,
                   ServiceLocator.Get<IServerInformationService>(),
                   ServiceLocator.Get<IDeviceTagFacade>(),
                   ServiceLocator.Get<IProgressService>())
        {
        }

        internal TagCommand(
            IViewService viewService,
            IInvalidDeviceService invalidDeviceService,
            ViewModelBase owner,
            Func<IEnumerable<DeviceViewModel>> selectedDevices,
            Func<IEnumerable<NodeViewModel>> existingTags,
            IServerInformationService serverInformationService,
            IDeviceTagFacade deviceTagFacade,
            IProgressService progressService) : base(viewService, owner, selectedDevices)
        {
            Parameter.RequiresNotNull(existingTags, nameof(existingTags));
            this.viewService = viewService;
            this.invalidDeviceService = invalidDeviceService;
            this.existingTags = existingTags;
            this.serverInformationService = serverInformationService;
            this.deviceTagFacade = deviceTagFacade;
            this.progressService = progressService;
        }

        /// <summary>
        /// The command is enabled when at least one selected device has a network status other than
        /// NoConnections, so a selection made up only of unreachable devices disables it.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            var devices = SelectedDevices();
            return devices != null && devices.Any(device => device.NetworkStatus != NetworkStatus.NoConnections);
        }

        public override void Execute(object parameter)
        {
            // Execute does not wait; the task is started and handed to FailOnFaulted.
            ExecuteAsync().FailOnFaulted();
        }

        internal async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);

            // This query is deferred, so SelectedDevices is called again each time devices is
            // enumerated (Any, Count and the later grouping).
            IEnumerable<ManageableDeviceDto> devices = SelectedDevices()
                .Where(device => device.NetworkStatus != NetworkStatus.NoConnections)
                .Select(d => d.Device);

            // The run stops when no reachable device is left or when ShowInvalidDevicesIfAny
            // returns false; this call gets the full selection, unreachable devices included.
            if (!devices.Any() || !invalidDeviceService.ShowInvalidDevicesIfAny(Owner, SelectedDevices()))
            {
                return;
            }

            var existingNodeTags = existingTags();
            Log.Info("ControlEvent - Tag {0} devices", devices.Count());

            var dialogViewModel = new TagDialogViewModel(viewService, existingNodeTags.Select(vm => vm.Node));

            // With no existing tags to pick from, the name field is pre-filled with the default
            // tag name.
            if (!existingNodeTags.Any())
            {
                dialogViewModel.Name = Resources.TagNameDialog_DefaultName;
            }

            bool? result = ViewService.ShowDialog<TagDialog>(Owner, dialogViewModel);

            if (result == true)
            {
                IEnumerable<DeviceTagDto> existingNodeTagIds;
                string name;
                // A new tag starts with no server-side tags, so it will be created on every
                // connected server; an existing node brings its per-server tag DTOs.
                if (dialogViewModel.CreateNewTag)
                {
                    name = dialogViewModel.Name;
                    existingNodeTagIds = new List<DeviceTagDto>();
                }
                else
                {
                    name = dialogViewModel.SelectedNode.Name;
                    existingNodeTagIds = dialogViewModel.SelectedNode.TagIds;
                }

                // Surrounding whitespace is trimmed, and a null name stays null.
                string strippedTagName = null;
                if (name != null)
                {
                    strippedTagName = name.Trim();
                }

                await TagDevicesAsync(strippedTagName, existingNodeTagIds, devices);
            }
        }

        private Task TagDevicesAsync(string tagName, IEnumerable<DeviceTagDto> existingNodeTags, IEnumerable<ManageableDeviceDto> devices)
        {
            // Device ids are grouped per ServerId; the dictionary holds ServerId keys mapped to
            // lists of int ids.
            IDictionary<ServerId, IList<int>> devicesOnServers = ToDictionary(devices);

            // Only servers whose state is Connected take part, both for creating tags and for
            // matching existing ones.
            var connectedServerIds = serverInformationService.GetAllConnectionStates()
                .Where(state => state.Value == ServerConnectionState.Connected).Select(state => state.Key).ToList();

            var tagsOneServers = GetTagsOnServers(existingNodeTags, connectedServerIds).ToList();

            // Example: the connected servers are A and B, the node already has a tag on A, and the
            // selected devices are on A and B; a tag is created on B only, and A's tag is updated.
            var tagsToCreate = GetTagsToCreate(tagName, connectedServerIds, devicesOnServers, tagsOneServers);
            var tagsToUpdate = AddDevicesToExistingTags(devicesOnServers, tagsOneServers);

            // Inside the progress dialog, any Exception is reported with the tag-failure message;
            // creation is awaited before the update, and both calls get the dialog's cancellation
            // token.
            return progressService.ShowProgressAsync(Owner, async (model, ct) =>
            {
                model.Title = Resources.TagCommand_Title;
                model.AddErrorMessage<Exception>(Resources.TagCommand_Failed);

                if (tagsToCreate.Any())
                {
                    model.Message = Resources.Tag_Create;
                    await deviceTagFacade.CreateAsync(tagsToCreate, ct);
                }

                if (tagsToUpdate.Any())
                {
                    model.Message = Resources.TagCommand_Description;
                    await deviceTagFacade.UpdateAsync(tagsToUpdate.ToList(), ct);
                }

            });
        }

        /// <summary>
        /// Returns one new DTO for each connected server that has no existing tag, with null for
        /// the other two fields and the given name. A server with no selected devices still gets a
        /// tag with an empty device list.
        /// </summary>
        private static IList<DeviceTagDto> GetTagsToCreate(string tagName, IEnumerable<ServerId> serverIds,
            IDictionary<ServerId, IList<int>> devicesOnServer, IEnumerable<DeviceTagDto> existingTags)
        {
            // Add tags to servers without the tag and also not having the tag
            IEnumerable<ServerId> existingTagsOnServers = existingTags.Select(tag => (ServerId)tag.ServerId);
            IEnumerable<ServerId> serverIdsMissingTags = serverIds.Except(existingTagsOnServers);
            IList<DeviceTagDto> tagsToCreate = new List<DeviceTagDto>();

            foreach (var serverId in serverIdsMissingTags)
            {
                // Servers without selected devices fall back to an empty list instead of a
                // missing-key lookup.
                var devicesForServer = !devicesOnServer.ContainsKey(serverId) ? new List<int>() : devicesOnServer[serverId];
                tagsToCreate.Add(new DeviceTagDto(serverId, null, null, tagName, devicesForServer));
            }

            return tagsToCreate;
        }

        /// <summary>
        /// Changes the existing tag DTOs in place and returns the same sequence; tags on servers
        /// without selected devices come back unchanged but are still part of the update. Example:
        /// a tag holding devices 1 and 2, with 2 and 3 selected on its server, ends up with 1, 2,
        /// 3.
        /// </summary>
        private static IEnumerable<DeviceTagDto> AddDevicesToExistingTags(
            IDictionary<ServerId, IList<int>> devicesOnServer,
            IEnumerable<DeviceTagDto> existingTags)
        {

            foreach (DeviceTagDto existingTag in existingTags)
            {
                ServerId serverId = (ServerId) existingTag.ServerId;
                if (devicesOnServer.ContainsKey(serverId))
                {
                    var devicesToAdd = devicesOnServer[serverId];
                    // The ids are joined with the invariant culture for the debug log only.
                    string ids = string.Join(",", devicesToAdd.Select(i => i.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray());
                    Log.Debug("Add devicesOnServer[{0}]:{1} to tag={2}", serverId, ids, existingTag.Name);
                    // Add the devices on the server to the tag that we found on the same server
                    existingTag.DeviceIds = existingTag.DeviceIds.Concat(devicesToAdd).Distinct().ToList();
                }
            }

            return existingTags;
        }
    }
}
