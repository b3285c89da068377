/*
 * Command that removes the selected devices from the selected tags. Devices whose network status
 * is Backup are skipped. Execution stops if the selection is empty or the invalid-device check
 * returns false. The user must then confirm, and the untag requests run under a progress dialog.
 * Devices are grouped per server, and each selected tag on one of those servers gets one UntagDto
 * listing all selected devices from that server.
 */
namespace Client.Management.DeviceManagement.List;

using Telvonex.Core.Threading.CrashOnFaulted;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Client.Common.Telemetering;
using Client.Properties;

using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.DeviceHandling.DeviceTags;
using WindowsClientApi.DeviceHandling.Devices;

internal class UntagCommand : TaggingCommandBase
{
    private readonly IInvalidDeviceService invalidDeviceService;
    private readonly IDeviceTagFacade deviceTagFacade;
    private readonly IProgressService progressService;

    /// <summary>
    /// Called each time to read the current tag selection.
    /// </summary>
    private readonly Func<IEnumerable<DeviceTagDto>> selectedTags;

    public UntagCommand(IViewService viewService, IInvalidDeviceService invalidDeviceService, ViewModelBase owner, Func<IEnumerable<DeviceViewModel>> selectedDevices, Func<IEnumerable<DeviceTagDto>> selectedTags, IDeviceTagFacade deviceTagFacade, IProgressService progressService)
        : base(viewService, owner, selectedDevices)
    {
        Parameter.RequiresNotNull(selectedTags);

        this.deviceTagFacade = deviceTagFacade;
        this.progressService = progressService;
        this.invalidDeviceService = invalidDeviceService;

        this.selectedTags = selectedTags;
    }

    /// <summary>
    /// Convenience constructor that resolves its services from the ServiceLocator.
    /// </summary>
    public UntagCommand(ViewModelBase owner, Func<IEnumerable<DeviceViewModel>> selectedDevices, Func<IEnumerable<DeviceTagDto>> selectedTags)
        : this(
              ServiceLocator.Get<IViewService>(),
              ServiceLocator.Get<IInvalidDeviceService>(),
              owner,
              selectedDevices,
              selectedTags,
              ServiceLocator.Get<IDeviceTagFacade>(),
              ServiceLocator.Get<IProgressService>())
    {
    }

    public override bool CanExecute(object? parameter)
    {
        IEnumerable<DeviceViewModel>? devices = SelectedDevices();
        IEnumerable<DeviceTagDto>? tags = this.selectedTags();
        // Enabled only when at least one selected device is not Backup and at least one tag is
        // selected.
        return devices != null && devices.Any(device => device.NetworkStatus != NetworkStatus.Backup) && tags != null &&
               tags.Any();
    }

    public override void Execute(object? parameter)
    {
        // The returned task is passed to CrashOnFaulted rather than awaited.
        ExecuteAsync().CrashOnFaulted();
    }

    internal async Task ExecuteAsync()
    {
        // The query is lazy, so Any, Count and ToDictionary each call SelectedDevices again and
        // re-filter.
        IEnumerable<ManageableDeviceDto> devices = SelectedDevices().Where(device => device.NetworkStatus != NetworkStatus.Backup).Select(d => d.Device);

        if (!devices.Any())
        {
            return;
        }

        // The check gets the full selection, Backup devices included. A false result aborts the
        // untag.
        if (!this.invalidDeviceService.ShowInvalidDevicesIfAny(Owner, SelectedDevices()))
        {
            return;
        }

        Log.Info("ControlEvent - Untag {0} devices", devices.Count());

        if (ViewService.ShowMessageBoxWithTelemetry(Owner, Resources.UntagCommand_Warning, Resources.UntagCommand_Title, MessageBoxButton.YesNo, MessageBoxImage.Question, UserInteractionTelemetryResources.UntagSelectedDevice) == MessageBoxResult.Yes)
        {
            // Only a Yes answer proceeds. The tag selection is read again at this point.
            await UntagDevicesAsync(devices, this.selectedTags());
        }
    }

    private Task UntagDevicesAsync(IEnumerable<ManageableDeviceDto> devices, IEnumerable<DeviceTagDto> tags)
    {
        // Example: devices (S1,3), (S1,7), (S2,4) with tags T1 on S1 and T2 on S3. Only T1
        // survives the server filter, giving one UntagDto(T1, [3,7], S1).
        IDictionary<ServerId, IList<int>> devicesToRemoveOrganizedByServerId = ToDictionary(devices);

        IEnumerable<ServerId> serverIds = devicesToRemoveOrganizedByServerId.Keys;

        IEnumerable<DeviceTagDto> tagsOnSelectedServers = GetTagsOnServers(tags, serverIds);
        IEnumerable<UntagDto> untagDtos = CreateUntagDtos(devicesToRemoveOrganizedByServerId, tagsOnSelectedServers);

        return UntagAsync(untagDtos);
    }

    private Task UntagAsync(IEnumerable<UntagDto> untagDtos)
    {
        return this.progressService.ShowProgressWithTelemetryAsync(
            Owner,
            (model, ct) =>

            {
                model.Title = Resources.UntagCommand_Title;
                model.Message = Resources.UntagCommand_Description;
                // Any Exception thrown by the facade call is reported with the failure message.
                model.AddErrorMessage<Exception>(Resources.UntagCommand_Failed);

                // ToList materializes the lazy DTO sequence before the facade call.
                return this.deviceTagFacade.UntagAsync(untagDtos.ToList(), ct);
            },
            UserInteractionTelemetryResources.UntaggingDevices);
    }

    private static IEnumerable<UntagDto> CreateUntagDtos(IDictionary<ServerId, IList<int>> devicesToRemove, IEnumerable<DeviceTagDto> tagsToRemoveDevicesFrom)
    {
        IList<UntagDto> untagDtos = new List<UntagDto>();

        foreach (DeviceTagDto tag in tagsToRemoveDevicesFrom)
        {
            Asserter.Requires(tag.Id.HasValue, "Tag id can not be null");
            // Each filtered tag's server is a key in the dictionary, because the tags were
            // filtered by those keys. ToList gives every DTO its own copy of the id list.
            List<int> removableDeviceIds = devicesToRemove[tag.ServerId].ToList();

            untagDtos.Add(new UntagDto(tag.Id.Value, removableDeviceIds, tag.ServerId));
        }

        return untagDtos;
    }
}
