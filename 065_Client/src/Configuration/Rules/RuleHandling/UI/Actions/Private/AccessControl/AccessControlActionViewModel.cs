/*
 * Lets a user set up an access control action for a rule by choosing one of three action types and
 * a door fetched from the server. Initialization takes the model being edited, or builds a new
 * one. It then refills Doors from the service and maps the model's stored type and door token back
 * onto the two selections. From then on, the selection setters write each choice straight into
 * that model. A registered validator requires a door to be selected, and the option is visible
 * only when a capability reports an entry manage device.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Telemetering;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Private;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.AccessControl
{
    internal class AccessControlActionViewModel : StandardSelectableActionViewModelBase
    {
        private readonly IAccessControlService _accessControlService;
        private readonly IViewService _viewService;

        /// <summary>
        /// Order matters here: the first entry, GrantAccess, is the default when the model's stored
        /// type is None.
        /// </summary>
        public IConcurrentObservableCollection<AccessControlActionTypeModel> ActionTypes { get; } = new ConcurrentObservableCollection<AccessControlActionTypeModel>
        {
            new AccessControlActionTypeModel(AccessControlActionType.GrantAccess),
            new AccessControlActionTypeModel(AccessControlActionType.UnlockDoor),
            new AccessControlActionTypeModel(AccessControlActionType.LockDoor)
        };

        public IConcurrentObservableCollection<AccessControlDoorModel> Doors { get; } = new ConcurrentObservableCollection<AccessControlDoorModel>();

        public AccessControlActionViewModel(
            IAccessControlService accessControlService,
            IViewService viewService)
            : base(Resources.SelectActionsDialog_AccessControl,
                   Resources.SelectActionsDialog_AccessControl,
                   Resources.SelectActionsDialog_AccessControlActionDescription,
                   ActionType.AccessControlAction,
                   "access_control",
                   UserInteractionTelemetryResources.TelvonexEntryManager,
                   "create-telvonex-entry-manager-actions")
        {
            _accessControlService = accessControlService;
            _viewService = viewService;
            // Validate, which TryGetAndValidateAsync calls, fails while SelectedDoor is null.
            RegisterValidators(() => SelectedDoor,
                               new NotNullValidator(Properties.Resources.AccessControlActionDialog_SelectDoor));
        }

        public AccessControlActionModel AccessControlAction
        {
            get => Get<AccessControlActionModel>();
            set => Set(value);
        }

        public AccessControlActionTypeModel SelectedActionType
        {
            get => Get<AccessControlActionTypeModel>();
            set
            {
                Set(value);
                // Until initialization assigns AccessControlAction, this setter only stores the
                // selection; a null value leaves the model's type unchanged.
                if (AccessControlAction != null && value != null)
                {
                    AccessControlAction.AccessControlActionType = value.AccessControlActionType;
                }
            }
        }

        public AccessControlDoorModel SelectedDoor
        {
            get => Get<AccessControlDoorModel>();
            set
            {
                Set(value);
                // Unlike the action type, a null door is written through and clears the model's
                // door.
                if (AccessControlAction != null)
                {
                    AccessControlAction.Door = value?.Door;
                }
            }
        }

        #region Overrides of StandardSelectableActionViewModelBase

        public override void Refresh(AggregatedRuleModel rule, System.Collections.Generic.IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            // An empty capability list, or one where no capability is an entry manage device,
            // hides this action.
            IsVisible = capabilities.Any(capability => capability.IsEntryManageDevice);
        }

        public override Task<(bool IsValid, ActionModel ActionModel)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, System.Collections.Generic.IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            // Returns the same model instance that the setters have written into, paired with the
            // validation result.
            return Task.FromResult((Validate(), (ActionModel) AccessControlAction));
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Raises a change for SelectedDoor so that bindings reread it once the view has
            // loaded.
            OnPropertyChanged(nameof(SelectedDoor));
        }

        #endregion Overrides of StandardSelectableActionViewModelBase

        #region Overrides of StandardSelectableActionViewModelBase

        protected override async Task InitializeInternalAsync(AggregatedRuleModel parentRule, ActionModel modelToEdit, System.Collections.Generic.IEnumerable<DeviceActionCapabilitiesDto> capabilities, int? defaultSelectedCameraId = null)
        {
            LoadingMessage = Resources.Doors_Get;
            // If modelToEdit is null or another kind of action, a new model is built for ServerId.
            AccessControlAction = modelToEdit as AccessControlActionModel ?? new AccessControlActionModel(null, null, ServerId);

            try
            {
                // Clearing first stops doors from an earlier initialization from being listed
                // twice.
                Doors.Clear();
                var serverDoors = await _accessControlService.GetDoorsAsync(ServerId);
                Doors.AddRange(serverDoors.Select(door => new AccessControlDoorModel(door)));
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // The message is set before the exception is rethrown, so the selection steps
                // below are skipped on failure.
                ErrorMessage = Resources.Doors_Failed_Get;
                throw;
            }

            // A stored type other than None must appear in ActionTypes, or First throws.
            SelectedActionType = AccessControlAction.AccessControlActionType == AccessControlActionType.None
                ? ActionTypes.First()
                : ActionTypes.First(a => a.AccessControlActionType == AccessControlAction.AccessControlActionType);

            // Doors are matched by token; when no door in the list matches, SelectedDoor becomes
            // null and validation fails.
            var doorToken = AccessControlAction.Door != null ? AccessControlAction.Door.Token : string.Empty;
            SelectedDoor = Doors.FirstOrDefault(d => d.Token == doorToken);
        }

        #endregion Overrides of StandardSelectableActionViewModelBase
    }
}
