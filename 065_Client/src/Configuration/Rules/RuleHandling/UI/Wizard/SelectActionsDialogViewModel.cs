/*
 * Builds the list of rule actions a user can pick for one server, then turns the chosen list item
 * into a new, empty action model. On load, the item list gets a fixed set of built-in actions,
 * extra items for capabilities that some device on the server reports, and one item per component
 * action group taken from the cache. When the user confirms with OK or a double-click, the
 * selected item's ActionType picks a handler. Some handlers first check a server-side
 * precondition: cameras with access, enabled output ports, mail accounts, or existing rules. A
 * handler that succeeds sets Action and the shared dialogResult flag, which the caller reads to
 * decide whether the choice was accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.ComponentActions;
using Client.Common.Telemetering;
using Client.Configuration.IO;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using WindowsClientApi.Common.Mail;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services;
using WindowsClientApi.Services.ComponentActions.Dtos;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Wizard
{
    /// <summary>
    /// Needs ServerId and DeviceActionCapabilities assigned before OnLoaded runs, because the list
    /// built there filters on both.
    /// </summary>
    public class SelectActionsDialogViewModel : DialogViewModelBase
    {
        private readonly IComponentActionCacheService componentActionCacheService;
        private readonly IIOPorts ioPorts;
        private readonly IMailFacade mailFacade;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewService viewService;
        private readonly IRuleService ruleService;
        /// <summary>
        /// Starts false, and the handlers only ever set it to true, after they have stored a new
        /// Action; OnOkAsync and OnDoubleClickAsync read it after dispatching.
        /// </summary>
        private bool dialogResult;

        /// <summary>
        /// Rebuilt from scratch on every load, so items from an earlier server or capability set do
        /// not carry over.
        /// </summary>
        public IConcurrentObservableCollection<ActionListItemData> ActionItems { get; }
            = new ConcurrentObservableCollection<ActionListItemData>();

        public SelectActionsDialogViewModel(IComponentActionCacheService componentActionCacheService, IIOPorts ioPorts, IMailFacade mailFacade,
            ICameraCacheService cameraCacheService, IViewService viewService, IRuleService ruleService)
        {
            this.componentActionCacheService = componentActionCacheService;
            this.ioPorts = ioPorts;
            this.mailFacade = mailFacade;
            this.cameraCacheService = cameraCacheService;
            this.viewService = viewService;
            this.ruleService = ruleService;
            this.DoubleClickActionItemCommand = new RelayCommandAsync(OnDoubleClickAsync);
        }

        /// <summary>
        /// Stamped on every created action model and used to filter cameras, component actions, IO
        /// ports and mail accounts to one server.
        /// </summary>
        public Telvonex.ClientCommunication.Servers.ServerId ServerId { get; set; }

        public Window OwnerWindow { get; set; }

        public ActionModel Action
        {
            get { return Get<ActionModel>("Action"); }
            set { Set(value, "Action"); }
        }

        public ActionListItemData SelectedActionItem
        {
            get { return Get<ActionListItemData>("SelectedActionItem"); }
            set { Set(value, "SelectedActionItem"); }
        }

        public ICommand DoubleClickActionItemCommand { get; }

        public bool CanAccessRecordings
        {
            get { return Get<bool>("CanAccessRecordings"); }
            set { this.Set(value, "CanAccessRecordings"); }
        }

        /// <summary>
        /// Enumerated once per optional action type; no null check is made here, so it must hold a
        /// sequence (possibly empty) before loading.
        /// </summary>
        public IEnumerable<DeviceActionCapabilitiesDto> DeviceActionCapabilities { get; set; }

        /// <summary>
        /// True when at least one cached camera belongs to this server and its UserPrivileges grant
        /// access; an empty camera cache gives false and blocks the Record action.
        /// </summary>
        private bool IsRecordPreconditionFulfilled => this.cameraCacheService.CameraList
            .Any(c => c.ServerId == this.ServerId && c.UserPrivileges.HasAccess);

        /// <summary>
        /// Yields null when no view is attached, so callers that dereference it rely on the dialog
        /// being shown.
        /// </summary>
        private Window ViewOwner => this.View?.FindOwner();

        /// <summary>
        /// The base load logic runs first, then the list is filled, so the bound collection is
        /// ready when the view first renders.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            PopulateActionListItemDataCollection();

            Log.Debug(
                $"{nameof(SelectActionsDialogViewModel)}.{nameof(OnLoaded)} invoked component action");
        }

        /// <summary>
        /// The returned flag is whatever the chosen handler left in dialogResult, so a failed
        /// precondition or an empty selection gives false.
        /// </summary>
        protected override async Task<bool> OnOkAsync()
        {
            await SetActionViewModelAsync();
            return this.dialogResult;
        }

        /// <summary>
        /// Reuses the OK path, then closes the owner window itself by setting its DialogResult.
        /// </summary>
        private async Task OnDoubleClickAsync()
        {
            await OnOkAsync();

            if (this.dialogResult)
            {
                SetDialogResult();
            }
        }

        /// <summary>
        /// Item order is the display order: the fixed built-ins, then each optional item at its
        /// position as its capability allows, then all component action groups at the end.
        /// </summary>
        private void PopulateActionListItemDataCollection()
        {
            this.ActionItems.Clear();
            this.ActionItems.Add(new ActionListItemData(ActionType.Record, "record",
                Resources.SelectActionsDialog_Record, Resources.SelectActionsDialog_Record,
                UserInteractionTelemetryResources.Record, Resources.SelectActionsDialog_RecordActionDescription));
            this.ActionItems.Add(new ActionListItemData(ActionType.RaiseAlarm, "raise_alarm",
                Resources.SelectActionsDialog_RaiseAlarm, Resources.SelectActionsDialog_RaiseAlarm,
                UserInteractionTelemetryResources.RaiseAlarm,
                Resources.SelectActionsDialog_RaiseAlarmActionDescription));
            this.ActionItems.Add(new ActionListItemData(ActionType.IO, "set_output",
                Resources.SelectActionsDialog_SetOutput, Resources.SelectActionsDialog_SetOutput,
                UserInteractionTelemetryResources.SetOutput,
                Resources.SelectActionsDialog_IOActionDescription));
            this.ActionItems.Add(new ActionListItemData(ActionType.SendEmail, "send_email",
                Resources.SelectActionsDialog_SendEmail, Resources.SelectActionsDialog_SendEmail,
                UserInteractionTelemetryResources.SendEmail,
                Resources.SelectActionsDialog_SendEmailActionDescription));
            this.ActionItems.Add(new ActionListItemData(ActionType.LiveView, "live_view",
                Resources.SelectActionsDialog_LiveVeiw, Resources.SelectActionsDialog_LiveVeiw,
                UserInteractionTelemetryResources.LiveView,
                Resources.SelectActionsDialog_LiveViewActionDescription));
            this.ActionItems.Add(new ActionListItemData(ActionType.HttpNotification,
                "send_http_notification",
                Resources.SelectActionsDialog_SendHttpNotification, Resources.SelectActionsDialog_SendHttpNotification,
                UserInteractionTelemetryResources.SendHttpNotification,
                Resources.SelectActionsDialog_HttpNotificationActionDescription));

            // Each optional action appears if any single device reports the matching capability
            // flag; an empty capability sequence hides all four optional items.
            if (this.DeviceActionCapabilities.Any(capability => capability.IsSirenAndLight))
            {
                this.ActionItems.Add(new ActionListItemData(ActionType.SirenAndLight, "siren_and_light",
                    Resources.SelectActionsDialog_SirenAndLight, Resources.SelectActionsDialog_SirenAndLight,
                    UserInteractionTelemetryResources.SirenAndLight,
                    Resources.SelectActionsDialog_SirenAndLightActionDescription));
            }

            if (this.DeviceActionCapabilities.Any(capability => capability.IsVirtualIODevice))
            { 
                this.ActionItems.Add(new ActionListItemData(ActionType.VirtualIO, "virtual_io",
                    Resources.SelectActionsDialog_VirtualIO, Resources.SelectActionsDialog_VirtualIO,
                    UserInteractionTelemetryResources.VirtualIO,
                    Resources.SelectActionsDialog_VirtualIOActionDescription));
            }

            if (this.DeviceActionCapabilities.Any(capability => capability.IsEntryManageDevice))
            {
                this.ActionItems.Add(new ActionListItemData(ActionType.AccessControl, "access_control",
                    Resources.SelectActionsDialog_AccessControl, Resources.SelectActionsDialog_AccessControl,
                    UserInteractionTelemetryResources.TelvonexEntryManager,
                    Resources.SelectActionsDialog_AccessControlActionDescription));
            }

            this.ActionItems.Add(new ActionListItemData(ActionType.MobileAppNotification, "send_mobile_app_notification",
                Resources.SelectActionsDialog_SendMobileAppNotification, Resources.SelectActionsDialog_SendMobileAppNotification,
                UserInteractionTelemetryResources.SendMobileAppNotification,
                Resources.SelectActionsDialog_MobileAppNotificationDescription));
            this.ActionItems.Add(new ActionListItemData(ActionType.TurnRulesOnOrOff, "turn_rules_on_or_off",
                Resources.TurnRulesOnOrOff, Resources.TurnRulesOnOrOff, UserInteractionTelemetryResources.TurnRulesOnOrOff,
                Resources.TurnRulesOnOrOffDescription));
            this.ActionItems.Add(new ActionListItemData(ActionType.Bookmark, "add_bookmark",
                Resources.SelectActionsDialog_Bookmark, Resources.SelectActionsDialog_Bookmark,
                UserInteractionTelemetryResources.Bookmark,
                Resources.SelectActionsDialog_BookmarkActionDescription));

            if (this.DeviceActionCapabilities.Any(capability => capability.IsMuschaDecoder))
            {
                this.ActionItems.Add(new ActionListItemData(ActionType.Decoder, "send_to_decoder",
                    Resources.DecoderAction_Description
                    , Resources.DecoderAction_Description
                    , UserInteractionTelemetryResources.SendToDecoderAction
                    , Resources.DecoderAction_DetailedDescription));
            }

            // The tuple Distinct collapses repeated entries of one group into a single item, but
            // entries with the same GroupName and a different description or status stay separate
            // items.
            var actionGroupsData = this.componentActionCacheService.GetComponentActions(pa => pa.ServerId == this.ServerId)
                .Select(pa => (pa.GroupName, pa.GroupDescription, pa.ComponentActionGroupStatus))
                .Distinct().ToList();

            // When this server has no cached component actions, nothing further is added.
            if (!actionGroupsData.IsEmpty())
            {
                var componentActionItemList = actionGroupsData.Select(pag =>
                {
                    var (groupName, groupDescription, componentActionGroupStatus) = pag;
                    // This Select is lazy, so a status value the switch rejects throws only when
                    // AddRange enumerates the sequence.
                    var componentActionGroupStatusString = GetComponentActionGroupStatusString(componentActionGroupStatus);
                    // Retired groups stay visible but are added disabled; Beta and Preview groups
                    // stay selectable.
                    var isEnabled = componentActionGroupStatus != ComponentActionGroupStatus.Retired;
                    // The identifier is the lower-cased group name with spaces replaced by
                    // underscores, e.g. "Door Lock" becomes "door_lock"; other characters are
                    // kept.
                    return new ActionListItemData(ActionType.ComponentAction, groupName.ToLowerInvariant().Replace(' ', '_')
                        , groupName, groupName
                        , UserInteractionTelemetryResources.ComponentAction
                        , groupDescription, componentActionGroupStatusString, isEnabled);
                });

                this.ActionItems.AddRange(componentActionItemList);
            }
        }

        /// <summary>
        /// Maps a group status to the label shown beside the item: Beta and Preview get resource
        /// texts, Retired gets an empty string.
        /// </summary>
        private static string GetComponentActionGroupStatusString(ComponentActionGroupStatus componentActionGroupStatus)
        {
            string status = string.Empty;
            switch (componentActionGroupStatus)
            {
                case ComponentActionGroupStatus.Beta:
                    status = Resources.Beta;
                    break;

                case ComponentActionGroupStatus.Preview:
                    status = Resources.Preview;
                    break;

                // Retired keeps the empty label; its disabled state is expressed through isEnabled
                // instead.
                case ComponentActionGroupStatus.Retired:
                    break;

                // Any status value besides the three handled ones throws, which aborts building
                // the list.
                default:
                    throw new ArgumentOutOfRangeException(nameof(componentActionGroupStatus), componentActionGroupStatus, null);
            }

            return status;
        }

        /// <summary>
        /// Routes the selected item to its handler; only the email and IO handlers await server
        /// calls.
        /// </summary>
        private async Task SetActionViewModelAsync()
        {
            // With no selection the null-conditional gives a null ActionType, which matches no
            // case and falls to the default prompt.
            switch (this.SelectedActionItem?.ActionType)
            {
                case ActionType.Record:
                    Record_Click();
                    break;
                case ActionType.RaiseAlarm:
                    Alarm_Click();
                    break;
                case ActionType.SendEmail:
                    await Email_Click_Async();
                    break;
                case ActionType.LiveView:
                    LiveView_Click();
                    break;
                case ActionType.IO:
                    await IO_Click_Async();
                    break;
                case ActionType.HttpNotification:
                    HttpNotification_Click();
                    break;
                case ActionType.AccessControl:
                    AccessControl_Click();
                    break;
                case ActionType.MobileAppNotification:
                    MobileAppNotification_Click();
                    break;
                case ActionType.SirenAndLight:
                    SirenAndLight_Click();
                    break;
                case ActionType.VirtualIO:
                    VirtualIO_Click();
                    break;
                case ActionType.ComponentAction:
                    ComponentAction_Click();
                    break;
                case ActionType.TurnRulesOnOrOff:
                    TurnRulesOnOrOff_Click();
                    break;
                case ActionType.Decoder:
                    Decoder_Click();
                    break;
                case ActionType.Bookmark:
                    Bookmark_Click();
                    break;
                // Leaves dialogResult untouched, so the dialog stays open after the prompt is
                // dismissed.
                default:
                    viewService.ShowMessageBoxWithTelemetry(this, Resources.SelectActionsDialog_SelectAction,
                        Resources.SelectActionsDialog_SelectActionTitle, MessageBoxButton.OK, MessageBoxImage.Information,
                        UserInteractionTelemetryResources.SelectAnAction);
                    break;
            }
        }

        private void Record_Click()
        {
            Log.Info("ControlEvent - Record clicked");
            // When the check fails, only a message box is shown and no Action is created.
            if (this.IsRecordPreconditionFulfilled)
            {
                this.Action = new RecordActionModel(null, null, this.ServerId);
                this.dialogResult = true;
            }
            else
            {
                // Regex.Unescape turns escape sequences stored in the resource text, such as \n,
                // into real characters before display; the item's Name becomes the box title.
                this.viewService.ShowMessageBoxWithTelemetry(this,
                    Regex.Unescape(Resources.RecordAction_NoCamerasDefined), this.SelectedActionItem.Name, MessageBoxButton.OK,
                    MessageBoxImage.Information,
                    UserInteractionTelemetryResources.InstallCameraToAddRecordingAction);
            }
        }

        private void Alarm_Click()
        {
            Log.Info("ControlEvent - Alarm clicked");

            this.Action = new AlarmActionModel(null, null, this.ServerId);
            this.dialogResult = true;
        }

        private async Task IO_Click_Async()
        {
            Log.Info("ControlEvent - IO clicked");

            await IOClickedAsync();
        }

        /// <summary>
        /// Fetches the ports for this server and accepts only if an enabled output port exists;
        /// otherwise the user is told to add IO ports.
        /// </summary>
        private async Task IOClickedAsync()
        {
            if (await IsIOPreconditionFulfilledAsync())
            {
                this.Action = new IOActionModel(null, null, this.ServerId);
                this.dialogResult = true;
            }
            else
            {
                this.viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.IOAction_NoPortsDefined),
                    this.SelectedActionItem.Name, MessageBoxButton.OK, MessageBoxImage.Information,
                    UserInteractionTelemetryResources.AddIoPortsToDefineIoAction);
            }
        }

        private async Task Email_Click_Async()
        {
            Log.Info("ControlEvent - Email clicked");

            await EmailClickedAsync();
        }

        /// <summary>
        /// Asks the mail service whether this server has any mail account before an email action
        /// may be created.
        /// </summary>
        private async Task EmailClickedAsync()
        {
            try
            {
                // ServerId is explicitly converted to the DTO type the mail facade expects, and
                // the call is not cancellable.
                var hasMailAccounts = await mailFacade.HasMailAccountsAsync((ServerIdDto)this.ServerId, CancellationToken.None);
                if (!hasMailAccounts)
                {
                    // Reported as an error rather than information, and the early return skips
                    // creating the action.
                    this.viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.EmailActionDialog_NoSmtpServer),
                        this.SelectedActionItem.Name, MessageBoxButton.OK, MessageBoxImage.Error,
                        UserInteractionTelemetryResources.AddEmailActionMissingSmtpServers);
                    return;
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Non-fatal failures are logged only; no message is shown and dialogResult stays
                // as it was, so the dialog remains open.
                Log.Warn("Unable to retrieve mail account status: {0}", e);
                return;
            }

            this.Action = new EmailActionModel(null, null, this.ServerId);
            this.dialogResult = true;
            // Brings the owning window back to the front after the awaited server call.
            this.ViewOwner.Activate();
        }

        private void LiveView_Click()
        {
            Log.Info("ControlEvent - Live view clicked");

            this.Action = new LiveViewActionModel(null, null, this.ServerId);
            this.dialogResult = true;
        }

        private void Bookmark_Click()
        {
            Log.Info("ControlEvent - Bookmark clicked");

            this.Action = new BookmarkActionModel(null, null, this.ServerId);
            this.dialogResult = true;
        }

        private void HttpNotification_Click()
        {
            Log.Info("ControlEvent - HTTP notification clicked");

            this.Action = new HttpNotificationActionModel(null, null, this.ServerId);
            this.dialogResult = true;
        }

        private void AccessControl_Click()
        {
            Log.Info("ControlEvent - Access Control clicked");

            this.Action = new AccessControlActionModel(null, null, this.ServerId);
            this.dialogResult = true;
        }

        private void MobileAppNotification_Click()
        {
            Log.Info("ControlEvent - Mobile app notification clicked");

            this.Action = new MobileAppNotificationActionModel(null, null, this.ServerId);
            this.dialogResult = true;
        }

        private void SirenAndLight_Click()
        {
            Log.Info("ControlEvent - Siren and light clicked");
            
            this.Action = new SirenAndLightActionModel(null, null, this.ServerId);
            this.dialogResult = true;
        }

        private void VirtualIO_Click()
        {
            Log.Info("ControlEvent - Virtual IO clicked");

            this.Action = new VirtualIOActionModel(null, null, this.ServerId);
            this.dialogResult = true;
        }

        private void ComponentAction_Click()
        {
            Log.Info("ControlEvent - Component Action Control clicked");

            // A component action is tied to its group by the selected item's Name, which holds the
            // group name the item was built with.
            this.Action = new ComponentActionModel(null, null, this.ServerId, groupName: this.SelectedActionItem.Name);
            this.dialogResult = true;
        }

        private void TurnRulesOnOrOff_Click()
        {
            Log.Info("ControlEvent - Enable rule clicked");
            // Uses the rule service's cached rules, with no server call; a null or empty result
            // blocks the action.
            var rules = this.ruleService.GetCachedRuleDtos();
            if (rules != null && rules.Any())
            {
                // The cached rules are copied into a list on the model so the action can offer
                // every existing rule.
                this.Action = new TurnRulesOnOrOffActionModel(null, null, this.ServerId)
                {
                    AllRuleDtos = rules.ToList()
                };
                this.dialogResult = true;
            }
            else
            {
                this.viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.NoRulesCreated),
                    this.SelectedActionItem.Name, MessageBoxButton.OK,
                    MessageBoxImage.Information, UserInteractionTelemetryResources.AddRulesToDefineTurnRuleOnOrOffAction);
            }
        }

        private void Decoder_Click()
        {
            Log.Info("ControlEvent - Decoder clicked");

            this.Action = new DecoderActionModel(null, null, this.ServerId);
            this.dialogResult = true;
        }

        /// <summary>
        /// Setting a WPF window's DialogResult closes that window and hands the value back to its
        /// ShowDialog caller.
        /// </summary>
        private void SetDialogResult()
        {
            var owner = this.ViewOwner;
            // Only sets the result while the owner has none yet, so a result already set on that
            // window is not overwritten.
            if (owner != null && owner.DialogResult == null)
            {
                this.ViewOwner.DialogResult = true;
            }
        }

        private async Task<bool> IsIOPreconditionFulfilledAsync()
        {
            // The null third argument is passed through unchanged to the port query; the result
            // may be null.
            var ioPortDOs = await this.ioPorts.GetIOPortsAsync(this,
                this.ServerId, null);
            // Requires a port that is both enabled and an output; for example, enabled input ports
            // plus one disabled output still give false.
            return ioPortDOs != null && ioPortDOs.Any(port => port.IsEnabled && port.IsOutput);
        }
    }
}
