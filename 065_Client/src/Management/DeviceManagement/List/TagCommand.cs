/*
 * Tags the selected devices, except those whose network status is Pending, with a tag the user
 * picks or names in a dialog. ExecuteAsync filters the selection and lets the invalid-device
 * service stop the run. It then shows the tag dialog and resolves a tag name and the chosen node's
 * per-server tags. TagDevicesAsync works out, for each connected server, whether to create a new
 * tag or add device ids to the node's existing tag. It sends both batches inside one progress
 * dialog, creates first and updates second.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.Tags;
using Client.Properties;
using System.Globalization;
using WindowsClientApi.DeviceHandling.DeviceTags;
using WindowsClientApi.DeviceHandling.Devices;
using Telvonex.ClientCommunication.Prism;

namespace Client.Management.DeviceManagement.List;

internal class TagCommand : TaggingCommandBase
{
    private readonly IViewService viewService;
    private readonly IInvalidDeviceService invalidDeviceService;
    private readonly IServerInformationService serverInformationService;
    private readonly IDeviceTagFacade deviceTagFacade;
    private readonly IProgressService progressService;
    /// <summary>
    /// Read at each execution rather than at construction, so the dialog lists the tag nodes that
    /// exist at that moment.
    /// </summary>
    private readonly Func<IEnumerable<NodeViewModel>> existingTags;

    /// <summary>
    /// Resolves every dependency from the service locator; the internal constructor takes them
    /// directly.
    /// </summary>
    public TagCommand(ViewModelBase owner, 
        Func<IEnumerable<DeviceViewModel>> selectedDevices,
        Func<IEnumerable<NodeViewModel>> existingTags
        ) : this(ServiceLocator.Get<IViewService>(), ServiceLocator.Get<IInvalidDeviceService>(), 
            owner, selectedDevices, existingTags, ServiceLocator.Get<IServerInformationService>(), ServiceLocator.Get<IDeviceTagFacade>(), 
            ServiceLocator.Get<IProgressService>())
    {
    }

    internal TagCommand(IViewService viewService, IInvalidDeviceService invalidDeviceService, 
        ViewModelBase owner, Func<IEnumerable<DeviceViewModel>> selectedDevices,
        Func<IEnumerable<NodeViewModel>> existingTags,
        IServerInformationService serverInformationService, IDeviceTagFacade deviceTagFacade, IProgressService progressService) : base(viewService, owner, selectedDevices)
    {
        // Only existingTags is checked here; the other arguments are stored as given.
        Parameter.RequiresNotNull(existingTags, nameof(existingTags));
        this.viewService = viewService;
        this.invalidDeviceService = invalidDeviceService;
        this.existingTags = existingTags;
        this.serverInformationService = serverInformationService;
        this.deviceTagFacade = deviceTagFacade;
        this.progressService = progressService;
    }

    public override bool CanExecute(object parameter)
    {
        // False when the selection delegate returns null or every selected device is Pending,
        // which matches the filter ExecuteAsync applies.
        return SelectedDevices()?.Any(device => device.NetworkStatus != NetworkStatus.Pending) ?? false;
    }

    public override void Execute(object parameter)
    {
        // Execute is synchronous, so the async work is started and its task is passed to
        // CrashOnFaulted rather than awaited.
        ExecuteAsync().CrashOnFaulted();
    }
    
    internal async Task ExecuteAsync()
    {
        IEnumerable<ManageableDeviceDto> devices = SelectedDevices()
            .Where(device => device.NetworkStatus != NetworkStatus.Pending)
            .Select(d => d.Device);
        if (devices.Any())
        {
            // The invalid-device check sees the full selection, Pending devices included; a false
            // return ends the command before any dialog appears.
            if (!invalidDeviceService.ShowInvalidDevicesIfAny(Owner, SelectedDevices())) return;
            IEnumerable<NodeViewModel> nodeTags = existingTags();
            Log.Info("ControlEvent - Tag {0} devices", devices.Count());

            var tagDialogViewModel = new TagDialogViewModel(viewService,
                nodeTags.Select(vm => vm.Node));
            // The default name is offered only when no tag node exists yet.
            if (!nodeTags.Any())
            {
                tagDialogViewModel.Name = Resources.TagNameDialog_DefaultName;
            }

            bool? dialogResult = ViewService.ShowDialog<TagDialog>(Owner, tagDialogViewModel);

            // A null result, as when the dialog closes without a choice, counts as cancel.
            if (dialogResult.GetValueOrDefault())
            {
                IEnumerable<DeviceTagDto> existingNodeTags;
                string nodeName;
                // A new tag has no per-server tags yet, so the empty list makes every connected
                // server get a created tag; an existing node supplies its own tags to update.
                if (tagDialogViewModel.CreateNewTag)
                {
                    nodeName = tagDialogViewModel.Name;
                    existingNodeTags = new List<DeviceTagDto>();
                }
                else
                {
                    var existingNode = tagDialogViewModel.SelectedNode;
                    nodeName = existingNode.Name;
                    existingNodeTags = existingNode.TagIds;
                }

                // Whitespace is trimmed from either name; a null name stays null.
                string name = nodeName?.Trim();
                await TagDevicesAsync(name, existingNodeTags, devices);
            }
        }
    }

    private Task TagDevicesAsync(string? tagName, IEnumerable<DeviceTagDto> existingNodeTags,
        IEnumerable<ManageableDeviceDto> devices)
    {
        var devicesOnServer = ToDictionary(devices);
        // Disconnected servers are left out, so their devices get neither a new tag nor an update.
        IEnumerable<ServerId> connectedServers = serverInformationService.GetAllConnectionStates()
            .Where(state => state.Value == ServerConnectionState.Connected)
            .Select(state => state.Key)
            .ToList();

        // Materialized once so both helpers below see the same tag objects, which
        // AddDevicesToExistingTags then changes.
        IEnumerable<DeviceTagDto> existingTagsOnConnectedServers =
            GetTagsOnServers(existingNodeTags, connectedServers).ToList();

        IList<DeviceTagDto> tagsToCreate = GetTagsToCreate(tagName, connectedServers, devicesOnServer, 
            existingTagsOnConnectedServers);
        var tagsToUpdate = AddDevicesToExistingTags(devicesOnServer, existingTagsOnConnectedServers);

        // Both lists are built before the progress dialog opens; the dialog's cancellation token
        // goes to both facade calls.
        return progressService.ShowProgressWithTelemetryAsync(Owner, async (model, ct) =>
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
        }, UserInteractionTelemetryResources.TaggingDevices);
    }

    /// <summary>
    /// Example: connected servers A, B and C, a node tag only on A, and selected device 5 on B. The
    /// result is a tag on B holding 5 and a tag on C with no devices, both named tagName, with null
    /// for the two other constructor arguments.
    /// </summary>
    private static IList<DeviceTagDto> GetTagsToCreate(string tagName, IEnumerable<ServerId> serverIds,
        IDictionary<ServerId, IList<int>> devicesOnServer, IEnumerable<DeviceTagDto> existingTags)
    {
        IEnumerable<ServerId> existingTagsOnServerIds = existingTags.Select(tag => (ServerId)tag.ServerId);
        IEnumerable<ServerId> serversWithoutTag = serverIds.Except(existingTagsOnServerIds);
        IList<DeviceTagDto> tagsToCreate = new List<DeviceTagDto>();
        foreach (ServerId serverId in serversWithoutTag)
        {
            // A connected server with no selected devices still gets the tag, only empty, so every
            // connected server without one ends up with it.
            if (!devicesOnServer.TryGetValue(serverId, out IList<int> devicesInSelection))
                devicesInSelection = new List<int>();
            tagsToCreate.Add(new DeviceTagDto(serverId, null, null, tagName, devicesInSelection.ToList()));
        }

        return tagsToCreate;
    }

    /// <summary>
    /// Changes DeviceIds on the given tags in place and returns the same sequence. Only tags on
    /// servers with selected devices change, but every tag passed in is returned and then sent for
    /// update.
    /// </summary>
    private static IEnumerable<DeviceTagDto> AddDevicesToExistingTags(IDictionary<ServerId, IList<int>> devicesOnServer,
        IEnumerable<DeviceTagDto> existingTags)
    {
        foreach (DeviceTagDto existingTag in existingTags)
        {
            var serverId = (ServerId)existingTag.ServerId;
            if (devicesOnServer.TryGetValue(serverId, out IList<int> devicesInSelection))
            {
                string devicesIdsToString = string.Join(",", devicesInSelection.Select(i =>
                    i.ToString(CultureInfo.InvariantCulture)).ToArray());
                Log.Debug("Add devicesOnServer[{0}]:{1} to tag={2}", serverId, devicesIdsToString, existingTag.Name);
                // Union without duplicates: a tag holding 3 and 1, plus selection 1 and 4, ends
                // with 3, 1 and 4, each once.
                existingTag.DeviceIds = existingTag.DeviceIds.Concat(devicesInSelection).Distinct().ToList();
            }
        }

        return existingTags;
    }
}
