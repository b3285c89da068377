/*
 * Backs a dialog that lists the kinds of trigger for one server and, on confirmation, builds the
 * matching trigger model into Trigger. OnLoaded fills TriggerItems with fixed entries plus one
 * entry per component trigger group of ServerId, then subscribes to cache changes, which rebuild
 * the list; OnUnloaded unsubscribes. OnOkAsync switches on the selected item's TriggerType to a
 * handler that checks a precondition where there is one, sets Trigger and returns true, or shows
 * an information message box and returns false. A double-click runs the same path and then closes
 * the owner window with a true result. OnLoaded reads ServerId, DeviceTriggerCapabilities and
 * CanAddManualTrigger, so they are set before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.ComponentTriggers;
using Client.Common.Cache.ComponentTriggers.Data;
using Client.Common.Telemetering;
using Client.Configuration.IO;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Wizard
{
	public class AddTriggerDialogViewModel : DialogViewModelBase
	{
		#region [Constructors]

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

			// Double-click goes through OnDoubleClickAsync, which reuses OnOkAsync, so it applies
			// the same checks and messages as the OK button.
			DoubleClickTriggerItemCommand = new RelayCommandAsync(OnDoubleClickAsync);
		}

		#endregion

		#region [Properties]

		public const string HelpTopicId = "add-triggers";
		/// <summary>
		/// Rebuilt as a whole by PopulateTriggerListItemDataCollection: the fixed entries come
		/// first in a set order, followed by the component trigger groups sorted by name.
		/// </summary>
		public IConcurrentObservableCollection<TriggerListItemData> TriggerItems { get; } = new ConcurrentObservableCollection<TriggerListItemData>();

		/// <summary>Server for this trigger wizard.</summary>
		public ServerId ServerId { get; set; }
		public Window OwnerWindow { get; set; }

		public TriggerModel Trigger
		{
			get { return Get<TriggerModel>("Trigger"); }
			set { Set(value, "Trigger"); }
		}

		public TriggerListItemData SelectedTriggerItem
		{
			get { return Get<TriggerListItemData>("SelectedTriggerItem"); }
			set { Set(value, "SelectedTriggerItem"); }
		}

		public ICommand DoubleClickTriggerItemCommand { get; }

		public IEnumerable<CameraTriggerCapabilitiesDto> CameraTriggerCapabilities { get; set; }

		/// <summary>
		/// Must be non-null before OnLoaded, where Any throws on null, and before a device event
		/// trigger is confirmed.
		/// </summary>
		public IEnumerable<DeviceTriggerCapabilitiesDto> DeviceTriggerCapabilities { get; set; }

		/// <summary>
		/// Read only while the list is built, so a later change reaches the action button entry
		/// only when the list is rebuilt on a cache change.
		/// </summary>
		public bool CanAddManualTrigger
		{
			get { return Get<bool>("CanAddManualTrigger"); }
			set { Set(value, "CanAddManualTrigger"); }
		}

		/// <summary>
		/// Computed in OnLoaded from DeviceTriggerCapabilities before the list is built, and
		/// decides whether the access control entry is visible.
		/// </summary>
		public bool AccessControlExist
		{
			get { return Get<bool>("AccessControlExist"); }
			set { Set(value, "AccessControlExist"); }
		}

		/// <summary>
		/// Set before command is executed to specify if advanced settings section is expanded or not
		/// </summary>
		public static bool IsAdvancedExpanded { get; set; }

		/// <summary>
		/// True if at least one camera of this server is accessible to the user and supports motion
		/// detection; cameras of other servers never count.
		/// </summary>
		private bool IsMotionDetectionPreconditionFulfilled => cameraCacheService.CameraList.Any(c => c.ServerId == ServerId
			&& c.UserPrivileges.HasAccess
			&& c.Capabilities.HasMotionDetection);

		/// <summary>
		/// Same server and access check as above, but any non-virtual camera is enough.
		/// </summary>
		private bool IsLiveViewPreconditionFulfilled => cameraCacheService.CameraList.Any(c => c.ServerId == ServerId
			&& c.UserPrivileges.HasAccess
			&& !c.IsVirtualCamera);

		private bool IsDeviceEventPreconditionFulfilled
		{
			get
			{
				// Unlike the other preconditions this throws InvalidOperationException rather than
				// returning false when the capabilities are missing.
				if (DeviceTriggerCapabilities == null) throw new InvalidOperationException("DeviceTriggerCapabilities may not be null");
				return DeviceTriggerCapabilities.Contains(capability => capability.CanTriggerOnDeviceEvents);
			}
		}

		/// <summary>
		/// Null when no view is attached, in which case a double-click sets Trigger but does not
		/// close anything.
		/// </summary>
		private Window ViewOwner => View?.FindOwner();

		#endregion

		#region [Overrides]

		public override void OnLoaded()
		{
			base.OnLoaded();
			AccessControlExist = DeviceTriggerCapabilities.Any(capability => capability.IsEntryManageDevice);
			// Takes the cache's current groups for this server; later changes arrive through the
			// event subscribed below.
			var componentTriggerGroupsForServer = componentTriggerCacheService.GetComponentTriggerGroups(x => x.ServerId == ServerId);

			PopulateTriggerListItemDataCollection(componentTriggerGroupsForServer);
			// Subscribed after the first fill, so each later change replaces the list built here.
			componentTriggerCacheService.ComponentTriggerGroupsChanged += OnComponentTriggerGroupsChanged;
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();
			// The cache event holds a delegate to this instance; removing it stops rebuilds after
			// the dialog is gone and lets the view model be collected.
			componentTriggerCacheService.ComponentTriggerGroupsChanged -= OnComponentTriggerGroupsChanged;
		}

		protected override Task<bool> OnOkAsync()
		{
			Task<bool> r;

			// With no selection the switch value is null and falls to the default branch.
			switch (SelectedTriggerItem?.TriggerType)
			{
				case TriggerType.MotionDetection:
					r = Task.FromResult(MotionDetection_Click());
					break;
				case TriggerType.LiveView:
					r = Task.FromResult(LiveView_Click());
					break;
				case TriggerType.System:
					r = Task.FromResult(System_Click());
					break;
				case TriggerType.AlwaysActive:
					r = Task.FromResult(AlwaysActive_Click());
					break;
				case TriggerType.IO:
					// IO is the only branch that awaits, because its precondition asks the server
					// for its ports; its task is returned directly.
					return IOClickedAsync();
				case TriggerType.DeviceEvent:
					r = Task.FromResult(DeviceEvent_Click());
					break;
				case TriggerType.ManualTrigger:
					r = Task.FromResult(ManualTrigger_Click());
					break;
				case TriggerType.AccessControl:
					r = Task.FromResult(AccessControlTrigger_Click());
					break;
				case TriggerType.ExternalHTTPS:
					r = Task.FromResult(ExternalHttpsTrigger_Click());
					break;
				case TriggerType.ComponentTriggerGroup:
					r = Task.FromResult(ComponentTrigger_Click());
					break;
				default:
					// No trigger kind is selected, so Trigger is left unchanged and false is
					// returned.
					viewService.ShowMessageBoxWithTelemetry(this, Resources.AddTriggerDialog_Select_trigger, Resources.AddTriggerDialog_SelectTriggerTitle, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.SelectAnAction);
					return Task.FromResult(false);
			}
			return r;
		}

		#endregion

		#region [Private methods and data]

		private async Task<bool> IsIOPreconditionFulfilledAsync()
		{
			bool success = false;
			// Yields true on the first enabled port; a null result or a list with no enabled port
			// gives false.
			var ports = await ioPorts.GetIOPortsAsync(this, ServerId, null);
			if (ports != null)
			{
				foreach (var port in ports)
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
			//UC_USE1_CONFIG_TRIGGERS_CLOSED
			//The user clicked on option Trigger and Motion Detection in Recording rule setup.
			Log.Info($"ControlEvent - Motiondetection clicked");
			if (IsMotionDetectionPreconditionFulfilled)
			{
				// No guarantee that we have active cameras, but that should be carefully handled by the mediaselector control.
				Trigger = new MotionDetectionTriggerModel(null, null, ServerId);
				return true;
			}

			// Regex.Unescape turns escape sequences stored in the resource text, such as \n, into
			// real characters; the selected entry's name becomes the box title.
			viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.MotionDetectionTrigger_NoCamerasDefined), SelectedTriggerItem.Name, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.InstallCameraToEnableMotionDetection);
			return false;
		}

		private async Task<bool> IOClickedAsync()
		{
			//UC_USE1_CONFIG_TRIGGERS_CLOSED
			//The user clicked on option Trigger and Input onOutput in Incident Rule Setup.
			Log.Info($"ControlEvent - IO clicked");

			if (await IsIOPreconditionFulfilledAsync())
			{
				// The new model carries only the server; which ports it uses is left unset here.
				Trigger = new IOTriggerModel(null, null, ServerId);
				return true;
			}

			viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.IOTrigger_NoPortsDefined), SelectedTriggerItem.Name, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.NoIo);
			return false;
		}

		private bool LiveView_Click()
		{
			Log.Info($"ControlEvent - Live view clicked");

			if (IsLiveViewPreconditionFulfilled)
			{
				Trigger = new LiveViewTriggerModel(ServerId);
				return true;
			}

			string text = Regex.Unescape(Resources.LiveViewTrigger_NoCamerasFound);
			viewService.ShowMessageBoxWithTelemetry(this, text, Resources.LiveViewTrigger_CreateTitle, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.CreateLiveViewTrigger);
			return false;
		}

		private bool AlwaysActive_Click()
		{
			//UC_USE1_CONFIG_TRIGGERS_CLOSED
			//The user clicked on option Trigger and "select AlwaysActive in Recording rule setup.
			Log.Info($"ControlEvent - Always active clicked");
			Trigger = new AlwaysActiveTriggerModel(null, null, ServerId);
			return true;
		}

		private bool System_Click()
		{
			//UC_USE1_CONFIG_TRIGGERS_CLOSED
			//The user clicked on option Trigger and System in Recording rule setup.
			Log.Info($"ControlEvent - System clicked");
			// A new system trigger starts out applying to all cameras.
			Trigger = new SystemTriggerModel(null, null, ServerId) { OnSelectedAllCameras = true };
			return true;
		}

		private bool DeviceEvent_Click()
		{
			Log.Info($"ControlEvent - DeviceEvent clicked");

			if (IsDeviceEventPreconditionFulfilled)
			{
				Trigger = new DeviceEventTriggerModel(ServerId);
				return true;
			}

			string text = Regex.Unescape(Resources.DeviceEventTrigger_NoCamerasFound);
			viewService.ShowMessageBoxWithTelemetry(this, text, Resources.TamperingTrigger_CreateTitle, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.CreateTamperingTrigger);
			return false;
		}

		private bool ManualTrigger_Click()
		{
			Log.Info($"ControlEvent - Manual clicked");
			Trigger = new ManualTriggerModel(ServerId);
			return true;
		}

		private bool AccessControlTrigger_Click()
		{
			Log.Info($"ControlEvent - Access Control clicked");
			Trigger = new AccessControlTriggerModel(null, null, ServerId);
			return true;
		}

		private bool ExternalHttpsTrigger_Click()
		{
			Log.Info($"ControlEvent - HTTPS trigger clicked");
			Trigger = new HttpsTriggerModel(null, null, ServerId);
			return true;
		}

		private bool ComponentTrigger_Click()
		{
			Log.Info($"ControlEvent - Component trigger clicked");
			// The component and group ids come from the selected entry, which received them from
			// its ComponentTriggerGroup when the list was built.
			Trigger = new ComponentTriggerInstanceModel(null, null, ServerId, SelectedTriggerItem.ComponentId, SelectedTriggerItem.ComponentTriggerGroupId);
			return true;
		}

		private async Task OnDoubleClickAsync()
		{
			// Any message box a failed precondition shows appears here as well, and the window
			// stays open because success is false.
			var success = await OnOkAsync();
			if (success)
				if (ViewOwner != null && ViewOwner.DialogResult == null)
				{
					// Set only when no result exists yet; setting DialogResult on a window shown
					// as a WPF dialog closes it.
					ViewOwner.DialogResult = true;
				}
		}

		private void OnComponentTriggerGroupsChanged(object sender, ComponentTriggerGroupsEventArgs e)
		{
			// The event carries the groups of every server, so they are filtered to this one;
			// ToList gives the IReadOnlyList the method expects.
			var componentTriggerGroupsForServer = e.ComponentTriggerGroups
				.Where(x => x.ServerId == ServerId)
				.ToList();

			PopulateTriggerListItemDataCollection(componentTriggerGroupsForServer);
		}

		private void PopulateTriggerListItemDataCollection(IReadOnlyList<ComponentTriggerGroup> componentTriggerGroups)
		{
			// Clearing and re-adding replaces every entry, so entry objects from an earlier build
			// are no longer in the list.
			TriggerItems.Clear();

			TriggerItems.Add(new TriggerListItemData(
				TriggerType.MotionDetection,
				"motion_detection",
				Resources.MotionDetection,
				null,
				UserInteractionTelemetryResources.MotionDetection,
				Resources.AddTriggerDialog_MotionTriggerDescription));

			TriggerItems.Add(new TriggerListItemData(
				TriggerType.LiveView,
				"liveviewtrigger",
				Resources.AddTriggerDialog_LiveViewTrigger,
				null,
				UserInteractionTelemetryResources.LiveViewTrigger,
				Resources.AddTriggerDialog_LiveViewTriggerDescription));

			TriggerItems.Add(new TriggerListItemData(
				TriggerType.System,
				"system_event_error",
				Resources.AddTriggerDialog_SystemEventAndError,
				null,
				UserInteractionTelemetryResources.SystemEventError,
				Resources.AddTriggerDialog_SystemTriggerDescription));

			TriggerItems.Add(new TriggerListItemData(
				TriggerType.AlwaysActive,
				"always_active",
				Resources.AddTriggerDialog_AlwaysActive,
				null,
				UserInteractionTelemetryResources.AlwaysActive,
				Resources.AddTriggerDialog_AlwaysActiveTriggerDescription));

			TriggerItems.Add(new TriggerListItemData(
				TriggerType.IO,
				"input_output",
				Resources.AddTriggerDialog_InputOutput,
				null,
				UserInteractionTelemetryResources.InputOutput,
				Resources.AddTriggerDialog_IOTriggerDescription));

			TriggerItems.Add(new TriggerListItemData(
				TriggerType.DeviceEvent,
				"device_event",
				Resources.AddTriggerDialog_DeviceEvent,
				null,
				UserInteractionTelemetryResources.DeviceEvent,
				Resources.AddTriggerDialog_DeviceEventTriggerDescription));

			// When CanAddManualTrigger is false the entry is disabled and carries the
			// one-action-button message in the argument the other fixed entries leave null.
			TriggerItems.Add(new TriggerListItemData(
				TriggerType.ManualTrigger,
				"action_button",
				Resources.AddTriggerDialog_ActionButton,
				CanAddManualTrigger ? null : Resources.AddTriggerDialog_RuleCanOnlyHaveOneActionButton,
				UserInteractionTelemetryResources.ActionButton,
				Resources.AddTriggerDialog_ManualButtonTriggerDescription)
			{ IsEnabled = CanAddManualTrigger });

			// Hidden unless a device capability reports IsEntryManageDevice, as computed in
			// OnLoaded.
			TriggerItems.Add(new TriggerListItemData(
				TriggerType.AccessControl,
				"access_control_event",
				Resources.AddTriggerDialog_AccessControlEvent,
				null,
				UserInteractionTelemetryResources.TelvonexEntryManager,
				Resources.AddTriggerDialog_AccessControlTriggerDescription)
			{ IsVisible = AccessControlExist });

			TriggerItems.Add(new TriggerListItemData(
				TriggerType.ExternalHTTPS,
				"external_https",
				Resources.AddTriggerDialog_HttpsTrigger,
				null,
				UserInteractionTelemetryResources.ExternalHttps,
				Resources.AddTriggerDialog_HttpTriggerDescription));

			// An empty group list adds nothing, leaving the nine fixed entries.
			if (componentTriggerGroups.Count != 0)
			{
				// Each group's identifier is its name lowercased with spaces replaced by
				// underscores, for example "Door Sensor" becomes "door_sensor"; the name also
				// fills the argument the fixed entries leave null.
				var triggers = componentTriggerGroups
					.OrderBy(x => x.Name)
					.Select(triggerGroup => new TriggerListItemData(
						TriggerType.ComponentTriggerGroup,
						triggerGroup.Name.ToLowerInvariant().Replace(' ', '_'),
						triggerGroup.Name,
						triggerGroup.Name,
						UserInteractionTelemetryResources.ComponentTrigger,
						triggerGroup.Description,
						triggerGroup.ComponentId,
						triggerGroup.ComponentTriggerGroupId));

				TriggerItems.AddRange(triggers);
			}
		}

		private readonly IIOPorts ioPorts;
		private readonly ICameraCacheService cameraCacheService;
		private readonly IComponentTriggerCacheService componentTriggerCacheService;
		private readonly IViewService viewService;

		#endregion
	}
}
