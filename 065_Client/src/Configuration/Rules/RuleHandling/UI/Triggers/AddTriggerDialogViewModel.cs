/*
 * Backs a dialog that lists the kinds of rule trigger a user can add for one server, and turns the
 * chosen list item into a new trigger model. On load it fills TriggerItems with a fixed set of
 * built-in entries followed by the component trigger groups for ServerId. Until unload, it
 * rebuilds that list each time the component trigger cache raises its change event. OK, or a
 * double-click on an item, dispatches on the selected item's TriggerType. Some types first check a
 * precondition against the camera cache, the IO port service or DeviceTriggerCapabilities, and
 * show an information message instead of creating a model when that check fails. ServerId,
 * DeviceTriggerCapabilities and CanAddManualTrigger must be set before the view loads, because
 * loading reads them.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Cache.ComponentTriggers;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.ComponentTriggers.Data;
using Client.Common.Telemetering;
using Client.Configuration.IO;
using Client.Configuration.IO.Data;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    /// <summary>
    /// OnOkAsync yields true only after it has assigned Trigger; when it yields false, Trigger
    /// keeps whatever value it had before.
    /// </summary>
    public class AddTriggerDialogViewModel : DialogViewModelBase
    {
        public const string HelpTopicId = "add-triggers";

        private readonly IIOPorts ioPorts;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IComponentTriggerCacheService componentTriggerCacheService;
        private readonly IViewService viewService;

        public AddTriggerDialogViewModel(
            IIOPorts ioPorts,
            ICameraCacheService cameraCacheService,
            IComponentTriggerCacheService componentTriggerCacheService,
            IViewService viewService)
        {
            this.ioPorts = ioPorts;
            this.cameraCacheService = cameraCacheService;
            this.componentTriggerCacheService = componentTriggerCacheService;
            this.viewService = viewService;

            // The double-click command runs the same path as OK and, on success, closes the owner
            // window itself.
            DoubleClickTriggerItemCommand = new RelayCommandAsync(OnDoubleClickAsync);
        }

        public IConcurrentObservableCollection<TriggerListItemData> TriggerItems { get; } =
            new ConcurrentObservableCollection<TriggerListItemData>();

        /// <summary>
        /// Filters the cameras, IO ports and component trigger groups that are considered, and is
        /// passed to every trigger model created here, so it must be set before the view loads.
        /// </summary>
        public ServerId ServerId { get; set; }

        public TriggerModel Trigger
        {
            get { return Get<TriggerModel>(); }
            set { Set(value); }
        }

        public TriggerListItemData SelectedTriggerItem
        {
            get { return Get<TriggerListItemData>(); }
            set { Set(value); }
        }

        public ICommand DoubleClickTriggerItemCommand { get; }

        public IEnumerable<CameraTriggerCapabilitiesDto> CameraTriggerCapabilities { get; set; }

        /// <summary>
        /// Read on load by Any, which throws on null, and by the device-event precondition, which
        /// throws InvalidOperationException when it is null.
        /// </summary>
        public IEnumerable<DeviceTriggerCapabilitiesDto> DeviceTriggerCapabilities { get; set; }

        /// <summary>
        /// Read only when the list is built: false disables the action-button item and gives it an
        /// explanatory text. A later change shows up only after the next rebuild.
        /// </summary>
        public bool CanAddManualTrigger
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Set on load when any device capability is an entry management device; it decides whether
        /// the access-control item is visible.
        /// </summary>
        public bool AccessControlExist
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Static, so the value is shared by every instance of this dialog within the process.
        /// </summary>
        public static bool IsAdvancedExpanded { get; set; }

        /// <summary>
        /// True when at least one cached camera on this server is accessible to the user and
        /// supports motion detection.
        /// </summary>
        private bool IsMotionDetectionPreconditionFulfilled
        {
            get
            {
                return cameraCacheService.CameraList.Any(c =>
                        c.ServerId == ServerId && c.UserPrivileges.HasAccess && c.Capabilities.HasMotionDetection);
            }
        }

        /// <summary>
        /// Unlike the motion check, this ignores capabilities and needs only one accessible camera
        /// on this server that is not virtual.
        /// </summary>
        private bool IsLiveViewPreconditionFulfilled
        {
            get
            {
                return cameraCacheService.CameraList.Any(c =>
                    c.ServerId == ServerId && c.UserPrivileges.HasAccess && !c.IsVirtualCamera);
            }
        }

        /// <summary>
        /// True when any device capability reports CanTriggerOnDeviceEvents, as judged by the
        /// predicate overload of Contains.
        /// </summary>
        private bool IsDeviceEventPreconditionFulfilled
        {
            get
            {
                if (DeviceTriggerCapabilities == null)
                {
                    throw new InvalidOperationException("DeviceTriggerCapabilities may not be null");
                }

                return DeviceTriggerCapabilities.Contains(capability => capability.CanTriggerOnDeviceEvents);
            }
        }

        /// <summary>
        /// Null when there is no view or when FindOwner returns no window.
        /// </summary>
        private Window ViewOwner => View?.FindOwner();

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Must run before the list is built, because the access-control item copies its
            // visibility from AccessControlExist at build time.
            AccessControlExist = DeviceTriggerCapabilities.Any(capability => capability.IsEntryManageDevice);

            var componentTriggerGroups = componentTriggerCacheService.GetComponentTriggerGroups(x => x.ServerId == ServerId);
            PopulateTriggerListItemDataCollection(componentTriggerGroups);

            // Subscribes after the initial fill. OnUnloaded removes the handler, so the cache's
            // event stops calling this dialog once it is unloaded.
            componentTriggerCacheService.ComponentTriggerGroupsChanged += OnComponentTriggerGroupsChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            componentTriggerCacheService.ComponentTriggerGroupsChanged -= OnComponentTriggerGroupsChanged;
        }

        private async Task OnDoubleClickAsync()
        {
            // Assigning DialogResult closes a WPF window that was shown with ShowDialog. The null
            // check keeps the result from being set again once a result already exists.
            if (await OnOkAsync()
                && ViewOwner != null
                && ViewOwner.DialogResult == null)
            {
                ViewOwner.DialogResult = true;
            }
        }

        private void OnComponentTriggerGroupsChanged(object sender, ComponentTriggerGroupsEventArgs e)
        {
            // The event carries groups for every server, so they are filtered to ServerId, the
            // same filter that is used on load.
            var componentTriggerGroups = e.ComponentTriggerGroups.Where(x => x.ServerId == ServerId).ToList();
            PopulateTriggerListItemDataCollection(componentTriggerGroups);
        }

        protected override Task<bool> OnOkAsync()
        {
            // A null selection, or a type not listed here, falls through to the selection prompt
            // and returns false. Only the IO case awaits real work; the others complete
            // synchronously and are wrapped with Task.FromResult.
            switch (SelectedTriggerItem?.TriggerType)
            {
                case TriggerType.MotionDetection:
                    return Task.FromResult(MotionDetection_Click());
                case TriggerType.LiveView:
                    return Task.FromResult(LiveView_Click());
                case TriggerType.System:
                    return Task.FromResult(System_Click());
                case TriggerType.AlwaysActive:
                    return Task.FromResult(AlwaysActive_Click());
                case TriggerType.Io:
                    return IOClickedAsync();
                case TriggerType.DeviceEvent:
                    return Task.FromResult(DeviceEvent_Click());
                case TriggerType.Manual:
                    return Task.FromResult(ManualTrigger_Click());
                case TriggerType.AccessControl:
                    return Task.FromResult(AccessControlTrigger_Click());
                case TriggerType.ExternalHttps:
                    return Task.FromResult(ExternalHttpsTrigger_Click());
                case TriggerType.ComponentTrigger:
                    return Task.FromResult(ComponentTrigger_Click());
            }

            viewService.ShowMessageBoxWithTelemetry(this, Resources.AddTriggerDialog_Select_trigger, Resources.AddTriggerDialog_SelectTriggerTitle, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.SelectAnAction);
            return Task.FromResult(false);
        }

        /// <summary>
        /// True as soon as one port for ServerId is enabled. A null port list counts as having no
        /// ports.
        /// </summary>
        private async Task<bool> IsIOPreconditionFulfilledAsync()
        {
            bool success = false;
            IList<IOPortModel> ports = await ioPorts.GetIOPortsAsync(this, ServerId, null);

            if (ports != null)
            {
                foreach (IOPortModel port in ports)
                {
                    if (port.IsEnabled)
                    {
                        success = true;
                        break;
                    }
                }
            }

            return success;
        }

        private bool MotionDetection_Click()
        {
            Log.Info("ControlEvent - Motiondetection clicked");

            if (IsMotionDetectionPreconditionFulfilled)
            {
                Trigger = new MotionDetectionTriggerModel(null, null, ServerId);
                return true;
            }
            
            // Regex.Unescape turns escape sequences kept in the resource text, such as \n, into
            // real characters. The message title is the selected item's display name.
            viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.MotionDetectionTrigger_NoCamerasDefined), SelectedTriggerItem.Name, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.InstallCameraToEnableMotionDetection);
            return false;
        }

        private async Task<bool> IOClickedAsync()
        {
            Log.Info("ControlEvent - IO clicked");

            if (await IsIOPreconditionFulfilledAsync())
            {
                // Like the motion, live view and device-event cases, Trigger is replaced only when
                // the precondition holds.
                Trigger = new IOTriggerModel(null, null, ServerId);
                return true;
            }
            else
            {
                viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.IOTrigger_NoPortsDefined), SelectedTriggerItem.Name, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.NoIo);
                return false;
            }
        }

        private bool LiveView_Click()
        {
            Log.Info("ControlEvent - Live view clicked");

            if (IsLiveViewPreconditionFulfilled)
            {
                Trigger = new LiveViewTriggerModel(ServerId);
                return true;
            }

            string message = Regex.Unescape(Resources.LiveViewTrigger_NoCamerasFound);
            viewService.ShowMessageBoxWithTelemetry(this, message, Resources.LiveViewTrigger_CreateTitle, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.CreateLiveViewTrigger);
            return false;
        }

        private bool AlwaysActive_Click()
        {
            Log.Info("ControlEvent - Always active clicked");

            // Has no precondition, so it always succeeds.
            Trigger = new AlwaysActiveTriggerModel(null, null, ServerId);
            return true;
        }

        private bool System_Click()
        {
            Log.Info("ControlEvent - System clicked");

            // OnSelectedAllCameras starts as true, so a new system trigger covers all cameras.
            Trigger = new SystemTriggerModel(null, null, ServerId) {OnSelectedAllCameras = true};
            return true;
        }

        private bool DeviceEvent_Click()
        {
            Log.Info("ControlEvent - DeviceEvent clicked");

            if (IsDeviceEventPreconditionFulfilled)
            {
                Trigger = new DeviceEventTriggerModel(ServerId);
                return true;
            }

            string message = Regex.Unescape(Resources.DeviceEventTrigger_NoCamerasFound);
            // The device-event failure reuses the tampering title and the tampering telemetry key.
            viewService.ShowMessageBoxWithTelemetry(this, message, Resources.TamperingTrigger_CreateTitle, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.CreateTamperingTrigger);
            return false;
        }

        private bool ManualTrigger_Click()
        {
            Log.Info("ControlEvent - Manual clicked");

            // CanAddManualTrigger is not checked here; it only disables the list item, so a
            // disabled item would still create a model if it were selected.
            Trigger = new ManualTriggerModel(ServerId);
            return true;
        }

        private bool AccessControlTrigger_Click()
        {
            Log.Info("ControlEvent - Access Control clicked");

            Trigger = new AccessControlTriggerModel(null, null, ServerId);
            return true;
        }

        private bool ExternalHttpsTrigger_Click()
        {
            Log.Info("ControlEvent - HTTPS trigger clicked");

            Trigger = new HttpsTriggerModel(null, null, ServerId);
            return true;
        }

        private bool ComponentTrigger_Click()
        {
            Log.Info("ControlEvent - Component trigger clicked");

            // The component id and group id are taken from the selected item, which for this type
            // was built from a ComponentTriggerGroup.
            Trigger = new ComponentTriggerInstanceModel(null, null, ServerId, SelectedTriggerItem.ComponentId, SelectedTriggerItem.ComponentTriggerGroupId);
            return true;
        }

        /// <summary>
        /// Rebuilds the whole list: nine built-in items in a fixed order, then the component
        /// trigger groups sorted by name. Clearing first keeps repeated rebuilds from duplicating
        /// entries.
        /// </summary>
        private void PopulateTriggerListItemDataCollection(IReadOnlyList<ComponentTriggerGroup> componentTriggerGroups)
        {
            TriggerItems.Clear();

            TriggerItems.Add(new TriggerListItemData(
                TriggerType.MotionDetection,
                "motion_detection",
                Resources.MotionDetection,
                description: null,
                UserInteractionTelemetryResources.MotionDetection,
                Resources.AddTriggerDialog_MotionTriggerDescription));
            TriggerItems.Add(new TriggerListItemData(
                TriggerType.LiveView,
                "liveviewtrigger",
                Resources.AddTriggerDialog_LiveViewTrigger,
                description: null,
                UserInteractionTelemetryResources.LiveViewTrigger,
                Resources.AddTriggerDialog_LiveViewTriggerDescription));
            TriggerItems.Add(new TriggerListItemData(
                TriggerType.System,
                "system_event_error",
                Resources.AddTriggerDialog_SystemEventAndError,
                description: null,
                UserInteractionTelemetryResources.SystemEventError,
                Resources.AddTriggerDialog_SystemTriggerDescription));
            TriggerItems.Add(new TriggerListItemData(
                TriggerType.AlwaysActive,
                "always_active",
                Resources.AddTriggerDialog_AlwaysActive,
                description: null,
                UserInteractionTelemetryResources.AlwaysActive,
                Resources.AddTriggerDialog_AlwaysActiveTriggerDescription));
            TriggerItems.Add(new TriggerListItemData(
                TriggerType.Io,
                "input_output",
                Resources.AddTriggerDialog_InputOutput,
                description: null,
                UserInteractionTelemetryResources.InputOutput,
                Resources.AddTriggerDialog_IOTriggerDescription));
            TriggerItems.Add(new TriggerListItemData(
                TriggerType.DeviceEvent,
                "device_event",
                Resources.AddTriggerDialog_DeviceEvent,
                description: null,
                UserInteractionTelemetryResources.DeviceEvent,
                Resources.AddTriggerDialog_DeviceEventTriggerDescription));
            // The fourth argument is non-null only when the item is disabled, and then it carries
            // the reason.
            TriggerItems.Add(new TriggerListItemData(
                TriggerType.Manual,
                "action_button",
                Resources.AddTriggerDialog_ActionButton,
                CanAddManualTrigger ? null : Resources.AddTriggerDialog_RuleCanOnlyHaveOneActionButton,
                UserInteractionTelemetryResources.ActionButton,
                Resources.AddTriggerDialog_ManualButtonTriggerDescription)
            {
                IsEnabled = CanAddManualTrigger
            });
            // Hidden unless AccessControlExist was true when the list was built.
            TriggerItems.Add(new TriggerListItemData(
                TriggerType.AccessControl,
                "access_control_event",
                Resources.AddTriggerDialog_AccessControlEvent,
                description: null,
                UserInteractionTelemetryResources.TelvonexEntryManager,
                Resources.AddTriggerDialog_AccessControlTriggerDescription)
            {
                IsVisible = AccessControlExist
            });
            TriggerItems.Add(new TriggerListItemData(
                TriggerType.ExternalHttps,
                "external_https",
                Resources.AddTriggerDialog_HttpsTrigger,
                description: null,
                UserInteractionTelemetryResources.ExternalHttps,
                Resources.AddTriggerDialog_HttpTriggerDescription));
                
            // With no component groups, the list ends after the built-in items.
            if (!componentTriggerGroups.Any())
            {
                return;
            }

            // Groups are ordered by Name with the default string comparer. The second argument is
            // the name lowercased with spaces turned into underscores, so "Door Sensor" gives
            // "door_sensor". The name also fills the slot that built-in items leave as null, and
            // the group's Description fills the last text slot.
            var componentTriggerItems = componentTriggerGroups
                .OrderBy(x => x.Name)
                .Select(triggerGroup => new TriggerListItemData(
                    TriggerType.ComponentTrigger,
                    triggerGroup.Name.ToLowerInvariant().Replace(' ', '_'),
                    triggerGroup.Name,
                    triggerGroup.Name,
                    UserInteractionTelemetryResources.ComponentTrigger,
                    triggerGroup.Description,
                    triggerGroup.ComponentId,
                    triggerGroup.ComponentTriggerGroupId));
            TriggerItems.AddRange(componentTriggerItems);
        }
    }
}
