/*
 * Removes the selected tags from the selected known devices after the user confirms. CanExecute
 * needs at least one device whose status is not UnknownDevice and at least one tag. ExecuteAsync
 * filters out unknown devices and requires a true result from the invalid-device service. It then
 * asks a yes/no question, and only on Yes builds one UntagDto per tag. The DTOs go to the tag
 * facade inside a progress dialog.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Management.Common.InvalidDevices;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceTags;
using WindowsClientApi.DeviceHandling.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Client.Management.WorkspaceCameraManagement.ManagementView
{
    internal class UntagCommand : TaggingCommandBase
    {
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IDeviceTagFacade deviceTagFacade;
        private readonly IProgressService progressService;
        private readonly Func<IEnumerable<DeviceTagDto>> selectedTags;

        public UntagCommand(IViewService viewService,
            IInvalidDeviceService invalidDeviceService,
            ViewModelBase owner,
            Func<IEnumerable<DeviceViewModel>> selectedDevices,
            Func<IEnumerable<DeviceTagDto>> selectedTags,
            IDeviceTagFacade deviceTagFacade,
            IProgressService progressService) : base(viewService, owner, selectedDevices)
        {
            if (selectedTags == null)
            {
                throw new ArgumentNullException(nameof(selectedTags));
            }

            this.deviceTagFacade = deviceTagFacade;
            this.progressService = progressService;
            this.invalidDeviceService = invalidDeviceService;
            this.selectedTags = selectedTags;
        }

        /// <summary>
        /// Convenience constructor that resolves the services from the ServiceLocator.
        /// </summary>
        public UntagCommand(ViewModelBase owner,
            Func<IEnumerable<DeviceViewModel>> selectedDevices,
            Func<IEnumerable<DeviceTagDto>> selectedTags)
            : this(ServiceLocator.Get<IViewService>(),
                  ServiceLocator.Get<IInvalidDeviceService>(),
                  owner,
                  selectedDevices,
                  selectedTags,
                  ServiceLocator.Get<IDeviceTagFacade>(),
                  ServiceLocator.Get<IProgressService>())
        {
        }

        /// <summary>
        /// Returns true only when the device sequence is non-null and contains a device not marked
        /// UnknownDevice, and the tag sequence is non-null and non-empty.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            IEnumerable<DeviceViewModel> devices = SelectedDevices();
            IEnumerable<DeviceTagDto> tags = selectedTags();
            if (devices != null &&
                devices.Any(device => device.NetworkStatus != NetworkStatus.UnknownDevice) &&
                tags != null)
            {
                return tags.Any();
            }

            return false;
        }

        public override void Execute(object parameter)
        {
            // Starts the async work without awaiting it, because ICommand.Execute is synchronous.
            ExecuteAsync().FailOnFaulted();
        }

        internal async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);

            // This query is lazy and calls SelectedDevices() again each time it is enumerated, by
            // Any, Count and later ToDictionary. The selection is therefore read several times
            // during one run.
            IEnumerable<ManageableDeviceDto> devices =
                SelectedDevices()
                .Where(device => device.NetworkStatus != NetworkStatus.UnknownDevice)
                .Select(d => d.Device);

            // The invalid-device service receives the full selection, unknown devices included.
            // The run continues only when it returns true.
            if (devices.Any() && this.invalidDeviceService.ShowInvalidDevicesIfAny(this.Owner, this.SelectedDevices()))
            {
                Log.Info("ControlEvent - Untag {0} devices", devices.Count());
                var res = ViewService.ShowMessageBox(Owner, Resources.UntagCommand_Warning, Resources.UntagCommand_Title, MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (res == MessageBoxResult.Yes)
                {
                    await UntagDevicesAsync(devices, selectedTags());
                }
            }
        }

        private Task UntagDevicesAsync(IEnumerable<ManageableDeviceDto> devices, IEnumerable<DeviceTagDto> tags)
        {
            // Example: devices {S1: [3, 5]} with tags T1 on S1 and T2 on S3 keep only T1, giving
            // one UntagDto(T1.Id, [3, 5], S1).
            IDictionary<ServerId, IList<int>> devicesToRemove = ToDictionary(devices);
            IEnumerable<ServerId> serverIds = devicesToRemove.Keys;

            IEnumerable<DeviceTagDto> tagsToRemoveDevicesFrom = GetTagsOnServers(tags, serverIds);
            IEnumerable<UntagDto> untagDtos = CreateUntagDtos(devicesToRemove, tagsToRemoveDevicesFrom);

            return UntagAsync(untagDtos);
        }

        private Task UntagAsync(IEnumerable<UntagDto> untagDtos)
        {
            // The untag call runs as the progress operation, so it receives the dialog's
            // cancellation token, and any exception is shown with the UntagCommand_Failed message.
            return this.progressService.ShowProgressAsync(Owner, (model, ct) =>
            {
                model.Title = Resources.UntagCommand_Title;
                model.Message = Resources.UntagCommand_Description;
                model.AddErrorMessage<Exception>(Resources.UntagCommand_Failed);
                return this.deviceTagFacade.UntagAsync(untagDtos.ToList(), ct);
            });
        }

        /// <summary>
        /// Each tag in the input has been filtered to servers that are keys of devicesToRemove, so
        /// the lookup finds its device list. Each DTO gets its own copy of that list.
        /// </summary>
        private static IEnumerable<UntagDto> CreateUntagDtos(IDictionary<ServerId, IList<int>> devicesToRemove,
            IEnumerable<DeviceTagDto> tagsToRemoveDevicesFrom)
        {
            IList<UntagDto> untagDtos = new List<UntagDto>();
            foreach (var tag in tagsToRemoveDevicesFrom)
            {
                Asserter.Requires(tag.Id.HasValue, "Tag id can not be null");
                IList<int> deviceIds = devicesToRemove[tag.ServerId].ToList();
                untagDtos.Add(new UntagDto(tag.Id.Value, deviceIds, tag.ServerId));
            }

            return untagDtos;
        }
    }
}
