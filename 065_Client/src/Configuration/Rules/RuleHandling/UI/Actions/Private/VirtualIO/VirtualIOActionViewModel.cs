/*
 * Drives the virtual I/O action editor, which binds a rule action to one virtual port on a device.
 * Initialization picks or creates the model, remembers the port it held at load, fills Devices
 * from the device cache, and selects a device. Each device selection fetches occupied ports for
 * all devices into the virtual I/O cache and then lists this device's ports in port order. After
 * validation, the chosen port is recorded as occupied in the cache. For an edited action the old
 * port is passed along so the cache can move the occupancy. The editor is disabled for
 * multi-configuration rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Cache.Devices;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Private;
using Client.Management.Common.Devices;
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.VirtualIO
{
    internal class VirtualIOActionViewModel : StandardSelectableActionViewModelBase
    {
        private readonly IDeviceCacheService deviceCacheService;
        private readonly IVirtualIOService virtualIOService;
        private readonly IVirtualIOCacheService virtualIOCacheService;
        private readonly IDispatcherService dispatcherService;
        private readonly IProgressService progressService;

        /// <summary>
        /// Port the edited action held when initialized, or -1 for a new model.
        /// TryGetAndValidateAsync passes it as the previous port.
        /// </summary>
        private int occupiedPortOnLoaded;

        public IConcurrentObservableCollection<DeviceModel> Devices { get; } = new ConcurrentObservableCollection<DeviceModel>();
        public IConcurrentObservableCollection<VirtualPortViewModel> Ports { get; } = new ConcurrentObservableCollection<VirtualPortViewModel>();

        public VirtualIOActionViewModel(IDeviceCacheService deviceCacheService, IVirtualIOService virtualIOService, IVirtualIOCacheService virtualIOCacheService, IDispatcherService dispatcherService, IProgressService progressService)
            : base(Properties.Resources.SelectActionsDialog_VirtualIO, Properties.Resources.SelectActionsDialog_VirtualIO, Properties.Resources.SelectActionsDialog_VirtualIOActionDescription, ActionType.VirtualIO, "virtual_io", UserInteractionTelemetryResources.VirtualIO, "create-virtual-io-actions")
        {
            this.deviceCacheService = deviceCacheService;
            this.virtualIOService = virtualIOService;
            this.virtualIOCacheService = virtualIOCacheService;
            this.dispatcherService = dispatcherService;
            this.progressService = progressService;
        }

        public VirtualIOActionModel VirtualIOActionModel
        {
            get => Get<VirtualIOActionModel>();
            set => Set(value);
        }

        /// <summary>
        /// Setting a device triggers a port reload that reads VirtualIOActionModel, so the model
        /// must be assigned before this setter runs.
        /// </summary>
        public DeviceModel SelectedDevice
        {
            get => Get<DeviceModel>();
            set
            {
                Set(value);
                // A setter cannot await, so the dispatched reload is handed to CrashOnFaulted.
                dispatcherService.DispatchOnUIThread(() => UpdatePortsAsync()).CrashOnFaulted();
            }
        }

        public VirtualPortViewModel SelectedPort
        {
            get => Get<VirtualPortViewModel>();
            set => Set(value);
        }

        public override void Refresh(AggregatedRuleModel rule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            IsVisible = capabilities.Any(capability => capability.IsVirtualIODevice);
            // Multi-configuration rules keep the action visible but disabled, and the tooltip
            // switches to explain why.
            IsEnabled = !rule.IsMultiConfiguration;
            Tooltip = IsEnabled ? Properties.Resources.SelectActionsDialog_VirtualIO : Properties.Resources.SelectActionsDialog_DisableDueToMultiRuleConfiguration;
        }

        public override Task<(bool IsValid, ActionModel? ActionModel)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            if (!Validate())
            {
                return Task.FromResult<(bool, ActionModel?)>((false, VirtualIOActionModel));
            }

            VirtualIOActionModel.DeviceId = SelectedDevice.Id;
            VirtualIOActionModel.VirtualIOPort = SelectedPort.Port;

            // An edited action moves its occupancy in the cache. For example, an action loaded on
            // port 3 and saved with port 5 calls UpdateOccupiedPort(device, 5, 3). A new action
            // only adds its port.
            if (!VirtualIOActionModel.IsNewDatabaseModel())
            {
                virtualIOCacheService.UpdateOccupiedPort(SelectedDevice.Id.Value, SelectedPort.Port, occupiedPortOnLoaded);
            }
            else
            {
                virtualIOCacheService.AddOccupiedPort(SelectedDevice.Id.Value, SelectedPort.Port);
            }

            return Task.FromResult<(bool, ActionModel?)>((true, VirtualIOActionModel));
        }

        protected override bool OnValidate()
        {
            // A device without an available or saved port leaves SelectedPort null, so validation
            // fails.
            return SelectedDevice is not null &&
                SelectedPort is not null;
        }

        protected override Task InitializeInternalAsync(AggregatedRuleModel parentRule, ActionModel? modelToEdit, IEnumerable<DeviceActionCapabilitiesDto> capabilities, int? defaultSelectedCameraId)
        {
            // A missing model, or one of another action type, becomes an empty model on this
            // ServerId.
            VirtualIOActionModel = modelToEdit as VirtualIOActionModel ?? new VirtualIOActionModel(null, null, ServerId);

            // Non-new models are expected to carry a port; the null-forgiving operator relies on
            // that.
            occupiedPortOnLoaded = VirtualIOActionModel.IsNewDatabaseModel() ? -1 : VirtualIOActionModel.VirtualIOPort!.Value;

            // Devices must be filled before SelectedDevice, which falls back to the first entry
            // when no device was saved.
            Devices.Clear();
            Devices.AddRange(
                deviceCacheService.DeviceList.Where(d => d.ServerId == ServerId)
                .Where(d => capabilities.Any(c => c.IsVirtualIODevice && c.DeviceId.Id == d.Id)));

            SelectedDevice = VirtualIOActionModel.DeviceId.HasValue
                ? deviceCacheService.FindById(new DeviceId(VirtualIOActionModel.DeviceId.Value, ServerId))
                : Devices.FirstOrDefault();

            // For an edited action, the cache is told which port the device held at load; this
            // relies on DeviceId being set.
            if(!VirtualIOActionModel.IsNewDatabaseModel())
            {
                virtualIOCacheService.SetInitialDevicePort(VirtualIOActionModel.DeviceId!.Value, occupiedPortOnLoaded);
            }

            return Task.CompletedTask;
        }

        private async Task UpdatePortsAsync()
        {
            // Ports are cleared before the null check, so deselecting a device empties the list
            // without showing progress.
            Ports.Clear();
            if (SelectedDevice is null)
            {
                return;
            }

            await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Properties.Resources.SelectActionsDialog_VirtualIO;
                model.Message = Properties.Resources.VirtualIO_FetchOccupiedPortsOnDeviceProgressMessage;
                model.AddErrorMessage<Exception>(Properties.Resources.VirtualIO_FailedToGetOccupiedPortsExceptionMessage);

                var deviceDtoId = new IdDto(ServerId, SelectedDevice.Id!.Value);
                // Occupied ports for all devices are fetched at once and loaded into the cache.
                // This device's ports are then read back from that cache and not from the
                // response.
                var fetchedOccupiedPortsOnAllDevices = await virtualIOService.GetOccupiedPortsOnAllDevicesAsync(deviceDtoId, ct);
                virtualIOCacheService.PopulateCache(fetchedOccupiedPortsOnAllDevices);

                foreach (var portModel in virtualIOService.GetVirtualPortModelList(virtualIOCacheService.GetOccupiedPortsOnDevice(deviceDtoId.Id).ToList()).OrderBy(p => p.Port))
                {
                    Ports.Add(portModel);
                }

                // A saved port is matched by number, and that port may itself be occupied. A new
                // model takes the first port with IsAvailable, or null if none is free.
                SelectedPort = VirtualIOActionModel.VirtualIOPort.HasValue
                    ? Ports.FirstOrDefault(p => p.Port == VirtualIOActionModel.VirtualIOPort)
                    : Ports.FirstOrDefault(p => p.IsAvailable);
            }, UserInteractionTelemetryResources.AddActionButtonDialog);
        }
    }
}
