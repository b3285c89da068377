/*
 * Drives the editor for an access-control event trigger. Initialization binds a trigger model,
 * loads the server's doors and then its access points, and restores any earlier selection by
 * token. AccessDenied targets an access point, and the three door types target a door; two flags
 * tell the view which picker applies. Validation requires the target that matches the chosen type.
 * TryGetAndValidateAsync then writes the type and that single target into the same trigger model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.RuleHandling.Private;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.AccessControl
{
    internal class AccessControlTriggerViewModel : StandardSelectableTriggerViewModelBase
    {
        private readonly IAccessControlService accessControlService;
        private readonly IViewService viewService;

        public IConcurrentObservableCollection<AccessControlPointViewModel> SelectableAccessPoints { get; } = new ConcurrentObservableCollection<AccessControlPointViewModel>();

        public IConcurrentObservableCollection<AccessControlDoorModel> SelectableDoors { get; } = new ConcurrentObservableCollection<AccessControlDoorModel>();

        public AccessControlTriggerViewModel(
            IAccessControlService accessControlService,
            IViewService viewService) : base(
            Resources.AddTriggerDialog_AccessControlEvent,
            Resources.AddTriggerDialog_AccessControlEvent,
            Resources.AddTriggerDialog_AccessControlTriggerDescription,
            TriggerType.AccessControlEvent,
            "access_control_event",
            UserInteractionTelemetryResources.TelvonexEntryManager,
            "create-telvonex-entry-manager-event-triggers")
        {
            this.accessControlService = accessControlService;
            this.viewService = viewService;

            // This order sets the default: GetSelectedTriggerType falls back to the first entry,
            // DoorAccessed, when the stored type is None.
            this.TriggerTypes = new ConcurrentObservableCollection<AccessControlTriggerTypeViewModel>
            {
                new AccessControlTriggerTypeViewModel(AccessControlTriggerType.DoorAccessed),
                new AccessControlTriggerTypeViewModel(AccessControlTriggerType.DoorForcedOpen),
                new AccessControlTriggerTypeViewModel(AccessControlTriggerType.DoorOpenTooLong),
                new AccessControlTriggerTypeViewModel(AccessControlTriggerType.AccessDenied),
            };
        }

        /// <summary>
        /// This flag and AccessControlPointTriggerSelected are set only by
        /// OnSelectedTriggerTypeChanged. Both stay false until a type is first selected, and after
        /// that exactly one of them is true.
        /// </summary>
        public bool AccessControlDoorTriggerSelected
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public bool AccessControlPointTriggerSelected
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public AccessControlPointViewModel SelectedAccessPoint
        {
            get => this.Get<AccessControlPointViewModel>();
            set => this.Set(value);
        }

        public AccessControlDoorModel SelectedDoor
        {
            get => this.Get<AccessControlDoorModel>();
            set => this.Set(value);
        }

        public AccessControlTriggerTypeViewModel SelectedTriggerType
        {
            get => this.Get<AccessControlTriggerTypeViewModel>();
            set
            {
                // The new type is stored before the flags are recomputed, because
                // OnSelectedTriggerTypeChanged reads SelectedTriggerType back.
                this.Set(value);
                this.OnSelectedTriggerTypeChanged();
            }
        }

        /// <summary>
        /// When initialization received an access-control model to edit, this holds that instance,
        /// and TryGetAndValidateAsync updates it in place.
        /// </summary>
        public AccessControlTriggerModel Trigger
        {
            get => this.Get<AccessControlTriggerModel>();
            set => this.Set(value);
        }

        public IConcurrentObservableCollection<AccessControlTriggerTypeViewModel> TriggerTypes { get; }

        public override void Refresh(
            AggregatedRuleModel rule,
            TriggerModel modelToEdit,
            IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
            IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            // The option is shown only when at least one device reports the entry-manager
            // capability, so an empty list hides it. The rule, the edited model and the camera
            // capabilities are not used.
            this.IsVisible = deviceCapabilities.Any(capability => capability.IsEntryManageDevice);
        }

        public override Task<(bool, TriggerModel)> TryGetAndValidateAsync(
            AggregatedRuleModel parentRule,
            IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
            IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            // On failure the model is returned as it is, and the current selection is not written
            // into it.
            if (!this.Validate())
            {
                return Task.FromResult((
                    false,
                    (TriggerModel)this.Trigger
                ));
            }

            this.Trigger.AccessControlTriggerType = this.SelectedTriggerType.AccessControlTriggerType;
            // Only the target of the chosen type is kept, and the other is set to null. This way a
            // door picked before switching to AccessDenied does not stay on the returned model.
            switch (this.Trigger.AccessControlTriggerType)
            {
                case AccessControlTriggerType.DoorAccessed:
                case AccessControlTriggerType.DoorForcedOpen:
                case AccessControlTriggerType.DoorOpenTooLong:
                    this.Trigger.AccessPoint = null;
                    this.Trigger.Door = this.SelectedDoor?.Door;
                    break;
                case AccessControlTriggerType.AccessDenied:
                    this.Trigger.AccessPoint = this.SelectedAccessPoint?.AccessPoint;
                    this.Trigger.Door = null;
                    break;
            }

            return Task.FromResult((
                true,
                (TriggerModel)this.Trigger
            ));
        }

        protected override async Task InitializeInternalAsync(
            AggregatedRuleModel parentRule,
            TriggerModel modelToEdit,
            IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
            IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            this.LoadingMessage = Client.Properties.Resources.Doors_Get;
            // An edited model of another trigger kind, or no model, is replaced by a new
            // AccessControlTriggerModel for this server.
            this.Trigger = modelToEdit as AccessControlTriggerModel ?? new AccessControlTriggerModel(null, null, this.ServerId);

            try
            {
                // Doors load first. If this call fails, the error message names doors, the
                // exception propagates, and access points are never requested.
                var doors = await this.accessControlService.GetDoorsAsync(this.ServerId);

                // The list is cleared before items are added, so a repeated initialization
                // replaces the list instead of appending to it.
                this.SelectableDoors.Clear();
                this.SelectableDoors.AddRange(doors.Select(door => new AccessControlDoorModel(door)));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                this.ErrorMessage = Client.Properties.Resources.Doors_Failed_Get;
                throw;
            }

            try
            {
                this.LoadingMessage = Client.Properties.Resources.AccessPoints_Get;
                var accessPoints = await this.accessControlService.GetAccessPointsAsync(this.ServerId);

                this.SelectableAccessPoints.Clear();
                this.SelectableAccessPoints.AddRange(accessPoints.Select(accessPoint => new AccessControlPointViewModel(accessPoint)));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Only exceptions for which IsNotFatal holds are caught, and each is rethrown
                // after the message is set, so the caller still sees the failure.
                this.ErrorMessage = Client.Properties.Resources.AccessPoints_Failed_Get;
                throw;
            }

            this.SelectedTriggerType = this.GetSelectedTriggerType();
            // Selection is restored only after both lists are filled, because these lookups search
            // them. If a stored token matches no loaded item, that selection stays null, which
            // fails validation for a type that needs it.
            var doorToken = this.Trigger.Door != null ? this.Trigger.Door.Token : string.Empty;
            var accessPointToken = this.Trigger.AccessPoint != null ? this.Trigger.AccessPoint.Token : string.Empty;
            this.SelectedDoor = this.SelectableDoors.FirstOrDefault(d => d.Token == doorToken);
            this.SelectedAccessPoint = this.SelectableAccessPoints.FirstOrDefault(ap => ap.Token == accessPointToken);
        }

        /// <summary>
        /// Example: with DoorOpenTooLong chosen and an access point selected but no door, this
        /// returns false.
        /// </summary>
        protected override bool OnValidate()
        {
            // Only the target that matches the chosen type counts, so a door chosen under a door
            // type does not pass after switching to AccessDenied.
            return this.SelectedTriggerType is not null
                && (this.SelectedTriggerType.AccessControlTriggerType == AccessControlTriggerType.AccessDenied
                    ? this.SelectedAccessPoint is not null
                    : this.SelectedDoor is not null);
        }

        private AccessControlTriggerTypeViewModel GetSelectedTriggerType()
        {
            if (this.Trigger.AccessControlTriggerType.Equals(AccessControlTriggerType.None))
            {
                return this.TriggerTypes.First();
            }
            // First throws if the stored type is not one of the four entries in TriggerTypes.
            return this.TriggerTypes.First(a => a.AccessControlTriggerType == this.Trigger.AccessControlTriggerType);
        }

        private void OnSelectedTriggerTypeChanged()
        {
            // AccessDenied turns on the access-point picker; DoorAccessed, DoorForcedOpen and
            // DoorOpenTooLong turn on the door picker.
            if (this.SelectedTriggerType.AccessControlTriggerType == AccessControlTriggerType.AccessDenied)
            {
                this.AccessControlDoorTriggerSelected = false;
                this.AccessControlPointTriggerSelected = true;
            }
            else
            {
                this.AccessControlDoorTriggerSelected = true;
                this.AccessControlPointTriggerSelected = false;
            }
        }
    }
}
