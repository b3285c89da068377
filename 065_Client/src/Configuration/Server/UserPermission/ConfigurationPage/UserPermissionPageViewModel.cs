/*
 * Backs the user-permission configuration page: it lists trusted identities, loads the composite
 * privileges of the selected identity from its server, and spreads them over a set of tabs. The
 * tabs are static tabs, web-page tabs taken from the web page cache for that server, and
 * component-permission tabs grouped from a per-server cache. Changing the role or any tab marks
 * the page as having unsaved changes. Applying sends the privileges first, then each web-page tab,
 * posts an audit log entry and reloads. Selection changes pass through an unsaved-changes prompt
 * that is coordinated by the suppressSelectionValidation and isHandlingUnsavedSelection flags.
 * OnLoaded must run before an identity is selected, because the selection setter uses its
 * cancellation source.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.Localization;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.Cache.ComponentWebPages.Control;
using Client.Common.Extensions.System.Threading;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.Web;
using Client.Common.WebProxy;
using Client.Configuration.Server.UserPermission.ConfigurationPage.AddIdentity;
using Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels;
using Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.PermissionConfiguration;
using Client.Configuration.Server.UserPermission.EventArgsTypes;
using Client.Configuration.Server.UserPermission.Private;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Common.AuditLogging;
using Client.Common;
using Client.Properties;
using WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling;
using WindowsClientApi.Services.ComponentPermissions;
using WindowsClientApi.Services.ComponentPermissions.Dtos;
using Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs;
using AddIdentityDialog = Client.Configuration.Server.UserPermission.ConfigurationPage.AddIdentity.AddIdentityDialog;
using Telvonex.ClientCommunication.Servers;
using Client.Application.LogOn.Services;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage
{
    /// <summary>
    /// The page lifecycle is driven through the base-class overrides below: OnLoaded and
    /// OnUnloaded, navigating from, tab removal and the unsaved-changes state that the base queries
    /// through HasUnsavedChanges.
    /// </summary>
    internal class UserPermissionPageViewModel : SecurityConfigurationItemBase
    {

        private readonly IUserPermissionRequestService userPermissionRequestService;
        private readonly Func<AddIdentityDialogViewModel> newIdentityDialogViewModelProvider;
        private readonly Lazy<IEnumerable<IStaticUserPermissionTabItem>> staticTabItems;
        private readonly IViewService viewService;
        private readonly IServerInformationService serverInformationService;
        private readonly ILogOnService logOnService;
        private readonly IDispatcherService dispatcherService;
        private readonly IComponentPermissionFacade componentPermissionFacade;
        private readonly ILocalizationService localizationService;
        private readonly IWebPageCacheService webPageCacheService;
        private readonly IWebBrowserEndpointService webBrowserEndpointService;
        private readonly Func<IComponentWebPageRequestEditor> componentWebPageRequestEditorFactory;
        private readonly Func<IRequestEditor, BrowserSetup, IWebBrowserViewModel> webBrowserViewModelProvider;
        private readonly IAuditLogService auditLogService;
        /// <summary>
        /// Component permissions per server, read and written only through the guard. Entries are
        /// added on the first tab refresh for a server and are not removed anywhere in this class,
        /// so they outlive OnUnloaded.
        /// </summary>
        private readonly Guard<Dictionary<ServerId, IReadOnlyList<ComponentPermissionDto>>> serverComponentPermissions;
        /// <summary>
        /// Created in OnLoaded, then cancelled, disposed and set to null in OnUnloaded. Its token
        /// is handed to the identity fetch, the privilege loads and the component permission fetch.
        /// </summary>
        private CancellationTokenSource? cts;
        /// <summary>
        /// When true, the SelectedIdentity setter skips the unsaved-changes prompt. It is raised
        /// while leaving the page and during programmatic selection changes such as deletion and
        /// restoring after a prompt.
        /// </summary>
        private bool suppressSelectionValidation;
        /// <summary>
        /// True while an unsaved-changes prompt is pending. During that time the setter ignores
        /// every assignment, so bindings cannot change the selection until the user has answered.
        /// </summary>
        private bool isHandlingUnsavedSelection;
        /// <summary>
        /// ApplyCommand returns no result, so ApplyConfigurationAsync records failure here and
        /// TrySaveChangesAsync reads it after the command completes.
        /// </summary>
        private bool lastApplyFailed;
        /// <summary>
        /// Display order for dynamically added tabs. AddStaticTabItems resets it to the static tab
        /// count plus one, and each new web-page or component tab takes the next value.
        /// </summary>
        private int displayOrderCounter = 0;

        public UserPermissionPageViewModel(IUserPermissionRequestService userPermissionRequestService,
            Func<AddIdentityDialogViewModel> newIdentityDialogViewModelProvider,
            Lazy<IEnumerable<IStaticUserPermissionTabItem>> staticTabItems,
            IServerInformationService serverInformationService,
            IDispatcherService dispatcherService,
            IComponentPermissionFacade componentPermissionFacade,
            ILocalizationService localizationService,
            IViewService viewService,
            IWebPageCacheService webPageCacheService,
            IWebBrowserEndpointService webBrowserEndpointService,
            Func<IComponentWebPageRequestEditor> componentWebPageRequestEditorFactory,
            Func<IRequestEditor, BrowserSetup, IWebBrowserViewModel> webBrowserViewModelProvider,
            IAuditLogService auditLogService,
            ILogOnService logOnService)
            : base(viewService)
        {
            this.userPermissionRequestService = userPermissionRequestService;
            this.newIdentityDialogViewModelProvider = newIdentityDialogViewModelProvider;
            this.staticTabItems = staticTabItems;
            this.viewService = viewService;
            this.serverInformationService = serverInformationService;
            this.dispatcherService = dispatcherService;
            this.componentPermissionFacade = componentPermissionFacade;
            this.localizationService = localizationService;
            this.webPageCacheService = webPageCacheService;
            this.webBrowserEndpointService = webBrowserEndpointService;
            this.componentWebPageRequestEditorFactory = componentWebPageRequestEditorFactory;
            this.webBrowserViewModelProvider = webBrowserViewModelProvider;
            this.auditLogService = auditLogService;
            this.logOnService = logOnService;

            // The guard starts with an empty dictionary, so the first read for any server misses
            // and triggers a fetch.
            this.serverComponentPermissions = new Guard<Dictionary<ServerId, IReadOnlyList<ComponentPermissionDto>>>();
            IdentityList = new IdentityConcurrentObservableCollection(this.userPermissionRequestService, serverInformationService);
            ApplyCommand = new RelayCommandAsync(ApplyConfigurationAsync, CanApplyConfiguration);
            AddIdentityCommand = new RelayCommand(AddNewIdentity);
            // Removal is disabled for protected identities, because IdentityLocked mirrors
            // IsProtected.
            RemoveIdentityCommand = new RelayCommandAsync(DeleteIdentityAsync, () => SelectedIdentity != null && !IdentityLocked);
            TabItems = new ConcurrentObservableCollection<IUserPermissionTabItem>();
        }

        /// <summary>
        /// Raised after privileges are loaded, and also for protected identities, where
        /// IdentityPrivileges is left null.
        /// </summary>
        public event EventHandler<PrivilegesLoadedEventArgs>? PrivilegesLoaded;
        public override string HelpTopic => "configure-user-permissions";
        public override string AutomationId => "user_permissions_config_item";
        public override string TelemetryName => UserInteractionTelemetryResources.UserPermissions;
        public override string Title => Resources.UserPermissions_Title;
        public override string ToolTip => Resources.Configuration_Userpermissions_ToolTip;
        public override ConfigureItemId NavigationId => ConfigureItemId.UserPermission;

        public ICommand AddIdentityCommand { get; }

        public ICommand RemoveIdentityCommand { get; }

        public IdentityConcurrentObservableCollection IdentityList { get; }

        public IdentityViewModel? SelectedIdentity
        {
            get => Get<IdentityViewModel?>();
            set
            {
                // An identity whose server is no longer known to the server information service is
                // treated as a request to clear the selection.
                if (value is not null && !serverInformationService.Contains(value.Server.ServerId))
                    value = null;

                // A prompt is already pending, so this assignment is dropped; the prompt's outcome
                // decides the final selection.
                if (isHandlingUnsavedSelection)
                    return;

                if (ReferenceEquals(value, SelectedIdentity))
                    return;

                // Only unsaved privilege or web-tab changes trigger the prompt. An unsaved new
                // identity with no edited privileges does not, and logging out bypasses the check
                // entirely.
                bool requiresUnsavedCheck = !suppressSelectionValidation && !logOnService.IsLoggingOut && HasUnsavedPrivilegeChanges;
                if (requiresUnsavedCheck)
                {
                    // The stored value is captured before dispatching; it is what
                    // RestoreSelectionToCurrentIdentity puts back if the user stays.
                    var current = Get<IdentityViewModel?>("SelectedIdentity");
                    var pending = value;

                    isHandlingUnsavedSelection = true;
                    // The prompt is shown later on the UI thread and the setter returns without
                    // storing the value, so SelectedIdentity keeps pointing at the current
                    // identity until the outcome is known.
                    dispatcherService.BeginDispatchOnUIThread(() =>
                        HandleUnsavedChangesBeforeSelectingAsync(current, pending).CrashOnFaulted());
                    return;
                }

                Set(value);
                OnPropertyChanged(nameof(IdentityLocked));
                // Fire-and-forget reload of tabs and privileges for the new selection; cts!
                // assumes OnLoaded has run.
                HandleSelectedIdentityChangedAsync(value, cts!.Token).CrashOnFaulted();
            }
        }

        /// <summary>
        /// False when nothing is selected.
        /// </summary>
        public bool IdentityLocked => SelectedIdentity?.IsProtected ?? false;

        public RoleTypeDto Role
        {
            get => Get<RoleTypeDto>();
            // Every role change, including those from LoadPermissionsAsync, also pushes the role
            // into the tabs through SetSelectedRoleConfiguration.
            private set
            {
                Set(value);
                SetSelectedRoleConfiguration(value);
            }
        }

        public CompositePrivilegesDto? IdentityPrivileges { get; private set; }

        public bool ConfigurationAvailable
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Only Operator and Viewer show per-privilege configuration; Administrator, None and Mixed
        /// do not.
        /// </summary>
        public bool IsShowingPrivilegeConfiguration => (Role == RoleTypeDto.Operator || Role == RoleTypeDto.Viewer);

        public bool IsAdministrator
        {
            get => Role == RoleTypeDto.Administrator;
            // Only true assignments change Role. A false value is ignored, so deselecting one
            // option never clears the role. The same rule applies to IsOperator and IsViewer.
            set
            {
                if (value)
                    Role = RoleTypeDto.Administrator;
            }
        }

        public bool IsOperator
        {
            get => Role == RoleTypeDto.Operator;
            set
            {
                if (value)
                    Role = RoleTypeDto.Operator;
            }
        }

        public bool IsViewer
        {
            get => Role == RoleTypeDto.Viewer;
            set
            {
                if (value)
                    Role = RoleTypeDto.Viewer;
            }
        }

        public string SelectedRoleDescription
        {
            // None has two texts, depending on whether any identity is selected; unrecognised
            // roles give an empty description.
            get => Role switch
            {
                RoleTypeDto.None when SelectedIdentity is null => Resources.UserPermissionView_RoleTypeNone_NoIdentity,
                RoleTypeDto.None => Resources.UserPermissionView_RoleTypeNone,
                RoleTypeDto.Administrator => Resources.UserPrivileges_RoleTypeAdministrator,
                RoleTypeDto.Operator => Resources.UserPrivileges_RoleTypeOperator,
                RoleTypeDto.Viewer => Resources.UserPrivileges_RoleTypeViewer,
                RoleTypeDto.Mixed => Resources.UserPermissionView_RoleTypeMultiple,
                _ => string.Empty
            };
        }

        public IConcurrentObservableCollection<IUserPermissionTabItem> TabItems
        {
            get => Get<IConcurrentObservableCollection<IUserPermissionTabItem>>();
            set => Set(value);
        }

        public IUserPermissionTabItem CurrentTab
        {
            get => Get<IUserPermissionTabItem>();
            set => Set(value);
        }

        public string FilterText
        {
            get => Get<string>();
            // Besides storing the text, the filter is forwarded to every web-page tab.
            set
            {
                Set(value);
                NotifyWebPageTabsFilterChanged(value);
            }
        }

        public string IdentityFilterText
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Unsaved changes are either identities added to the list but not yet saved, or edits to
        /// the selected identity's privileges.
        /// </summary>
        public override bool HasUnsavedChanges =>
            IdentityList.UnsavedIdentities.Any() || HasUnsavedPrivilegeChanges;

        /// <summary>
        /// Covers both the server-side privilege DTO and the separate state of each web-page tab.
        /// </summary>
        private bool HasUnsavedPrivilegeChanges =>
            HasUnsavedPrivileges(IdentityPrivileges) ||
            TabItems
                .OfType<UserPermissionWebPageTabViewModel>()
                .Any(tab => tab.HasAnyChanges);

        /// <summary>
        /// Saved identities and an empty selection always pass. An unsaved identity passes only
        /// after a role other than None is chosen, for example a freshly added identity with Role
        /// None cannot be applied yet.
        /// </summary>
        private bool NewIdentityHasRole =>
            (SelectedIdentity?.IsSaved ?? true) || Role != RoleTypeDto.None;

        public override void OnLoaded()
        {
            suppressSelectionValidation = false;
            // The source must exist before GetIdentities, and before any selection, because both
            // use its token.
            cts = new CancellationTokenSource();
            IdentityList.GetIdentities(cts.Token);
            IdentityList.Subscribe();
            AddStaticTabItems();
            webPageCacheService.WebPagesRemoved += OnWebPagesChanged;
            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            // Suppression goes first so that clearing the list, which may reset the selection
            // through bindings, does not raise the unsaved-changes prompt.
            suppressSelectionValidation = true;
            // Cancel comes before Dispose so that pending loads observe cancellation before the
            // source is released.
            cts?.Cancel();
            IdentityList.UnSubscribe();
            IdentityList.Clear();
            IdentityPrivileges = null;
            cts?.Dispose();
            cts = null;
            webPageCacheService.WebPagesRemoved -= OnWebPagesChanged;
            base.OnUnloaded();
        }

        public override async Task OnUnloadedAsync()
        {
            await base.OnUnloadedAsync();
            // Web-page tabs hold browser resources that are released asynchronously, one tab at a
            // time, after the base unload.
            foreach (UserPermissionWebPageTabViewModel webTab in TabItems.OfType<UserPermissionWebPageTabViewModel>())
                await webTab.DisposePermissionWebPageAsync();
        }

        public override void OnNavigatedFrom(bool initial)
        {
            base.OnNavigatedFrom(initial);
            // Both filters are reset, so the page shows unfiltered lists when it is visited again.
            FilterText = string.Empty;
            IdentityFilterText = string.Empty;
        }

        public override async Task<bool> OnNavigatingFromAsync(bool isForced = false)
        {
            // Forced navigation and logout leave without any unsaved-changes handling.
            if (isForced || logOnService.IsLoggingOut) return true;

            // While the base decides whether leaving is allowed, selection changes caused by that
            // decision must not raise a second prompt.
            suppressSelectionValidation = true;
            bool canLeave = await base.OnNavigatingFromAsync(isForced);
            return RestoreValidationIfStaying(canLeave);
        }

        public override async Task<bool> OnTabRemovingAsync(bool isForced = false)
        {
            if (isForced || logOnService.IsLoggingOut) return true;

            suppressSelectionValidation = true;
            bool canLeave = await base.OnTabRemovingAsync(isForced);
            return RestoreValidationIfStaying(canLeave);
        }

        /// <summary>
        /// Leaves suppression on when the page is actually left, and turns it back off when the
        /// user stays, so later selections are checked again.
        /// </summary>
        private bool RestoreValidationIfStaying(bool canLeave)
        {
            if (canLeave)
                return true;

            suppressSelectionValidation = false;
            return false;
        }

        /// <summary>
        /// Cancel, or Yes with a failed save, keeps the current identity; No, or Yes with a
        /// successful save, moves to the pending one. The pending-prompt flag is cleared before
        /// selecting, otherwise the setter would return early.
        /// </summary>
        private async Task HandleUnsavedChangesBeforeSelectingAsync(IdentityViewModel? current, IdentityViewModel? pending)
        {
            var result = ShowUnsavedChangesWarningDialog();
            bool stayOnCurrent = result == MessageBoxResult.Cancel
                || (result == MessageBoxResult.Yes && !await TrySaveChangesAsync());

            if (stayOnCurrent)
            {
                RestoreSelectionToCurrentIdentity(current);
                return;
            }

            isHandlingUnsavedSelection = false;
            SelectIdentityWithoutValidation(pending);
        }

        private async Task<bool> TrySaveChangesAsync()
        {
            lastApplyFailed = false;
            // A save that cannot run, such as a new identity still without a role, counts as
            // failed, so the user stays on the current identity.
            if (ApplyCommand?.CanExecute(null) != true)
                return false;

            await ((IAsyncCommand)ApplyCommand).ExecuteAsync(null);
            return !lastApplyFailed;
        }

        private void RestoreSelectionToCurrentIdentity(IdentityViewModel? current)
        {
            // The identity filter is emptied before the selection is restored.
            IdentityFilterText = string.Empty;
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // Setting null first makes the following Set a real change from the stored value,
                // so bound controls re-read the current identity. The flag is cleared only in this
                // dispatched action, so assignments arriving in between are still ignored.
                Set<IdentityViewModel?>(null, nameof(SelectedIdentity));
                Set(current, nameof(SelectedIdentity));
                OnPropertyChanged(nameof(IdentityLocked));
                isHandlingUnsavedSelection = false;
            });
        }

        private MessageBoxResult ShowUnsavedChangesWarningDialog() =>
            viewService.ShowMessageBoxWithTelemetry(
                this,
                Resources.UserPermissions_UnsavedChanges_Question,
                Title,
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Warning,
                UserInteractionTelemetryResources.SaveChangesBeforeLeaving);

        /// <summary>
        /// Bypasses the prompt for one assignment and turns validation back on right after.
        /// </summary>
        private void SelectIdentityWithoutValidation(IdentityViewModel? identity)
        {
            suppressSelectionValidation = true;
            SelectedIdentity = identity;
            suppressSelectionValidation = false;
        }

        private static bool HasUnsavedPrivileges(CompositePrivilegesDto? privileges)
        {
            // Null privileges, or any null section, count as unchanged.
            if (privileges is null)
                return false;

            return privileges.SelectedRole?.ValueChanged == true ||
                   privileges.PlaybackPrivileges?.HasAnyChanges == true ||
                   privileges.SnapshotPrivileges?.HasAnyChanges == true ||
                   privileges.LogsPrivileges?.HasAnyChanges == true ||
                   privileges.SystemPrivileges?.HasAnyChanges == true ||
                   privileges.DataSearchPrivileges?.HasBeenChanged == true ||
                   privileges.CameraPrivileges?.Any(c => c.AnyChanges) == true ||
                   privileges.ViewPrivileges?.Any(v => v.AnyChanges) == true ||
                   privileges.DecoderPrivileges?.Any(d => d.AnyChanges) == true ||
                   privileges.IOPortPrivileges?.Any(p => p.AnyChanges) == true ||
                   privileges.EventCategoryPrivileges?.Any(e => e.AnyChanges) == true ||
                   privileges.ComponentPrivileges?.Any(c => c.AnyChanges) == true;
        }

        private async Task HandleSelectedIdentityChangedAsync(IdentityViewModel? identity, CancellationToken ct)
        {
            // Tabs are rebuilt for the identity's server before loading privileges, so that
            // LoadPrivileges reaches the new tabs too. A null identity skips this and only resets
            // the page.
            if (identity is not null)
            {
                await RefreshPermissionTabItemsAsync(identity.Server.ServerId);
                await RefreshComponentPermissionTabItemsAsync(identity.Server.ServerId);
            }

            await LoadPermissionsAsync(true, ct);
        }

        private void AddStaticTabItems()
        {
            TabItems.Clear();
            // Static tabs are sorted by their own DisplayOrder. For example, three static tabs
            // leave the counter at 4 for the first dynamic tab.
            var tabItems = staticTabItems.Value.OrderBy(item => item.DisplayOrder).ToList();
            TabItems.AddRange(tabItems);
            displayOrderCounter = TabItems.Count() + 1;
            // An existing CurrentTab is kept; otherwise the first static tab becomes current.
            if (CurrentTab == null && !TabItems.IsEmpty())
            {
                CurrentTab = TabItems.First();
            }
        }

        private async Task LoadPermissionsAsync(bool isSelectingNewIdentity, CancellationToken ct)
        {
            // Configuration stays disabled unless the load completes; the early returns below
            // leave it false.
            ConfigurationAvailable = false;

            // When selecting a new identity, tabs are cleared before the request. For a reload
            // after apply, clearing waits until fresh data has arrived, so old values stay visible
            // meanwhile.
            if (isSelectingNewIdentity)
            {
                ClearPrivileges();
            }

            if (SelectedIdentity is null)
            {
                IdentityPrivileges = null;
                Role = RoleTypeDto.None;
                return;
            }

            Role = SelectedIdentity.Role;

            Log.Debug($"Loading Permissions for {SelectedIdentity.Name} ({SelectedIdentity.Sid})");

            AuthorizationRuleDto identity = SelectedIdentity.Dto;
            // Protected identities are never loaded from the server; listeners are still told that
            // loading finished, with no privileges.
            if (SelectedIdentity.IsProtected || ct.IsCancellationRequested)
            {
                IdentityPrivileges = null;
                PrivilegesLoaded?.Invoke(this, new PrivilegesLoadedEventArgs(SelectedIdentity));
                return;
            }

            // Requests privileges for this single identity from its own server.
            var privilegesDto = await userPermissionRequestService.GetCompositePrivilegesAsync(this, SelectedIdentity!.Server.ServerId, [identity], true);

            // On a failed request or cancellation the previous IdentityPrivileges and tab state
            // stay as they are, and no event is raised.
            if (privilegesDto is null || ct.IsCancellationRequested)
                return;

            IdentityPrivileges = privilegesDto;

            if (!isSelectingNewIdentity) ClearPrivileges();

            foreach (var tabItem in TabItems)
            {
                // Each tab receives the same DTO and role and reads its own section.
                tabItem.LoadPrivileges(IdentityPrivileges, Role);
            }
            ConfigurationAvailable = true;
            PrivilegesLoaded?.Invoke(this, new PrivilegesLoadedEventArgs(SelectedIdentity));
        }

        private void ClearPrivileges()
        {
            foreach (var tabItem in TabItems)
            {
                tabItem.ClearPrivileges();
            }
        }

        private void SetSelectedRoleConfiguration(RoleTypeDto role)
        {
            OnPropertyChanged(nameof(IsAdministrator));
            OnPropertyChanged(nameof(IsOperator));
            OnPropertyChanged(nameof(IsViewer));
            OnPropertyChanged(nameof(SelectedRoleDescription));
            OnPropertyChanged(nameof(IsShowingPrivilegeConfiguration));
            // Single requires exactly one system tab in TabItems and throws otherwise. That tab
            // gets the role even before privileges are loaded.
            TabItems.Single(item => item is UserPermissionSystemTabViewModel).ApplyRolePrivileges(role);

            if (IdentityPrivileges != null)
            {
                // The role is written into the DTO as the index of the matching available role; if
                // the role is not offered, the selected index is left unchanged.
                var availableRole = IdentityPrivileges.AvailableRoles.FirstOrDefault(v => v.RoleTypeDto == Role);
                if (availableRole is not null)
                {
                    IdentityPrivileges.SelectedRole.Value = availableRole.Index;
                }

                // Other tabs are updated only when privileges exist, and the system tab receives
                // the role a second time here.
                foreach (var tabItem in TabItems)
                {
                    tabItem.ApplyRolePrivileges(role);
                }
            }
        }

        private bool CanApplyConfiguration()
        {
            // Every condition must hold: loaded, unlocked, selected, privileges present, something
            // changed, and for a new identity a role chosen.
            return ConfigurationAvailable
                && !IdentityLocked
                && SelectedIdentity is not null
                && IdentityPrivileges is not null
                && HasUnsavedChanges
                && NewIdentityHasRole;
        }

        private async Task ApplyConfigurationAsync()
        {
            // Disabling configuration also makes CanApplyConfiguration false, which blocks a
            // second apply while this one runs.
            ConfigurationAvailable = false;
            Log.Info($"Applying privileges to: {SelectedIdentity.Name} ({SelectedIdentity.Sid})");
            // Captured before the update, because the server response may mark the identity as
            // saved.
            var isNewUser = !SelectedIdentity.IsSaved;
            var responses = await userPermissionRequestService.UpdateCompositePrivilegesAsync(this, SelectedIdentity.Server.ServerId, IdentityPrivileges!);

            // A null response counts as a failed apply: configuration is re-enabled and the audit
            // entry is logged as not fully applied, with no tab names.
            if (responses is null)
            {
                ConfigurationAvailable = true;
                lastApplyFailed = true;
                AddAuditLog(isNewUser, true, []);
                return;
            }

            // The list takes the server's identities first, then the DTO's affected identities are
            // aligned with them.
            IdentityList.Update(responses.TrustedIdentities);
            SyncAffectedIdentitiesWithServerResult(responses.TrustedIdentities);

            bool webPageApplyFailed = false;
            var failedTabNames = new List<string>();
            // Web-page permissions are applied only for non-administrator roles. Every tab is
            // attempted even after an earlier one fails, and the titles of failed tabs are
            // collected.
            if (Role != RoleTypeDto.Administrator)
            {
                foreach (var webTab in TabItems.OfType<UserPermissionWebPageTabViewModel>())
                {
                    if (!await webTab.ApplyAsync())
                        failedTabNames.Add(webTab.Title);
                }
                if (failedTabNames.Count > 0)
                {
                    webPageApplyFailed = true;
                    viewService.ShowMessageBoxWithTelemetry(
                        this,
                        string.Format(CultureInfo.CurrentCulture, Resources.UserPermissionView_ApplyWebPageFailed_Message,
                            string.Join(Environment.NewLine, failedTabNames)),
                        Resources.UserPermissionView_ApplyWebPageFailed_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning,
                        UserInteractionTelemetryResources.ApplyWebPagePermissionFailed);
                }
            }

            AddAuditLog(isNewUser, webPageApplyFailed, failedTabNames);

            // A web-tab failure is reported to TrySaveChangesAsync, and the page stays editable
            // without a reload, so the user can retry.
            lastApplyFailed = webPageApplyFailed;
            if (webPageApplyFailed)
            {
                ConfigurationAvailable = true;
                return;
            }

            // On full success the tabs and privileges are reloaded on the UI thread.
            dispatcherService.BeginDispatchOnUIThread(() =>
                RefreshUIAfterUpdateForExistingSelectedIdentityAsync().CrashOnFaulted());
        }

        /// <summary>
        /// Matching is by Sid. Affected identities get the server's Id and Version, so the next
        /// apply sends current values; affected identities absent from the response keep their old
        /// values.
        /// </summary>
        private void SyncAffectedIdentitiesWithServerResult(IList<AuthorizationRuleDto> trustedIdentities)
        {
            if (IdentityPrivileges?.AffectedIdentities is null)
                return;

            foreach (var affected in IdentityPrivileges.AffectedIdentities)
            {
                var fresh = trustedIdentities.FirstOrDefault(r => r.Sid == affected.Sid);
                if (fresh is not null)
                {
                    affected.Id = fresh.Id;
                    affected.Version = fresh.Version;
                }
            }
        }

        private void AddAuditLog(bool isNewUser, bool webPageApplyFailed, List<string> failedTabNames)
        {
            // FailedTabNames is comma-separated and empty when every tab succeeded.
            auditLogService.PostAuditLog(SelectedIdentity.Server.ServerId,
                new UserPermissionApplyAddAuditLogDto
                {
                    UserName = SelectedIdentity.Name,
                    IsNewUser = isNewUser,
                    IsFullyApplied = !webPageApplyFailed,
                    FailedTabNames = string.Join(", ", failedTabNames)
                });
        }

        private async Task RefreshUIAfterUpdateForExistingSelectedIdentityAsync()
        {
            // Returns without doing anything if the selection was cleared or the page unloaded
            // before this dispatched call ran.
            if (SelectedIdentity is null || cts is null)
                return;
            var ct = cts.Token;
            var serverIdOfSelectedIdentity = SelectedIdentity.Server.ServerId;
            await RefreshPermissionTabItemsAsync(serverIdOfSelectedIdentity);
            await RefreshComponentPermissionTabItemsAsync(serverIdOfSelectedIdentity);
            // The token is taken before the awaits, because cts is null after OnUnloaded.
            await LoadPermissionsAsync(false, ct);
        }

        private async Task DeleteIdentityAsync()
        {
            // RemoveIdentityCommand only runs with a selection, so this is never null here.
            var toRemove = SelectedIdentity!;

            // Unsaved identities live only in the in-memory list - no server call needed.
            if (!toRemove.IsSaved)
            {
                // Suppression stops clearing the selection from raising the unsaved-changes
                // prompt; finally restores validation even if removal throws.
                suppressSelectionValidation = true;
                try
                {
                    SelectedIdentity = null;
                    IdentityList.Remove(toRemove);
                }
                finally
                {
                    suppressSelectionValidation = false;
                }
                return;
            }

            var result = viewService.ShowMessageBoxWithTelemetry(
                this,
                Resources.UserPermissionView_RemoveIdentity_Question,
                Resources.UserPermissionView_RemoveIdentity_Title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning,
                UserInteractionTelemetryResources.RemoveIdentity);

            // Only Yes deletes; No leaves everything as it was.
            if (result == MessageBoxResult.Yes)
            {
                ConfigurationAvailable = false;
                Log.Info($"Attempting to delete: {toRemove.Name} ({toRemove.Sid})");
                var response = await userPermissionRequestService.RemoveTrustedIdentitiesAsync(this,
                    toRemove.Server.ServerId,
                    new List<AuthorizationRuleDto> { toRemove.Dto });

                // A failed removal keeps the identity selected and re-enables configuration.
                if (response is null)
                {
                    ConfigurationAvailable = true;
                    return;
                }

                suppressSelectionValidation = true;
                try
                {
                    // The list is updated from the server before the deleted identity is removed
                    // locally and the selection is cleared.
                    IdentityList.Update(response.TrustedIdentities);
                    SelectedIdentity = null;
                    IdentityList.Remove(toRemove);
                }
                finally
                {
                    suppressSelectionValidation = false;
                }
            }
        }

        private void AddNewIdentity()
        {
            var newIdentityDialogViewModel = newIdentityDialogViewModelProvider();
            // Result is read after ShowDialog returns; an empty result adds nothing and clears the
            // selection.
            viewService.ShowDialog<AddIdentityDialog>(this, newIdentityDialogViewModel);

            var results = newIdentityDialogViewModel.Result.ToList();
            // Identities already in the list are not added a second time.
            IdentityList.AddWithoutDuplicate(results);
            // Only a single added identity is selected automatically; adding several leaves
            // nothing selected. This assignment goes through the normal setter, so it may raise
            // the unsaved-changes prompt.
            SelectedIdentity = results.Count == 1 ? results.Single() : null;
        }

        private void OnWebPagesChanged(object? sender, WebPagesEventArgs e)
        {
            // The server is captured now, and only web-page tabs for that server are rebuilt;
            // component tabs are left alone.
            var serverId = SelectedIdentity?.Server.ServerId;

            if (serverId is null)
                return;

            // ContextIdle priority defers the refresh until the dispatcher has finished
            // higher-priority work.
            dispatcherService.BeginDispatchOnUIThread(() =>
                RefreshPermissionTabItemsAsync(serverId.Value).CrashOnFaulted(),
                System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private async Task RefreshPermissionTabItemsAsync(ServerId serverId)
        {
            // Only pages meant for permission configuration on the given server are taken into
            // account.
            var webPages = webPageCacheService.GetWebPageModels(p =>
                p.PresentationPlace == WindowsClientApi.Services.WebPages.Dtos.PresentationPlace.PermissionConfiguration &&
                p.ServerId == serverId);

            var tabItemsAdded = new List<UserPermissionWebPageTabViewModel>();
            var tabItemsRemoved = new List<UserPermissionWebPageTabViewModel>();

            // Under the write lock, tabs are matched by WebPageKey. For example, with tabs A and B
            // and cached pages B and C, B is kept, C is added and A is removed.
            TabItems.SyncLock.Write(() =>
            {
                var existingTab = TabItems.OfType<UserPermissionWebPageTabViewModel>().ToList();

                foreach (var webPage in webPages)
                {
                    var viewModelExist = existingTab.FirstOrDefault(item => item.WebPageKey == webPage.WebPageKey);
                    if (viewModelExist is not null)
                    {
                        existingTab.Remove(viewModelExist);
                        continue;
                    }

                    var newTabItem = new UserPermissionWebPageTabViewModel(
                        webPage.Title,
                        displayOrderCounter++,
                        webPage.WebPageUri,
                        webPage.ComponentId,
                        serverId,
                        webPage.WebPageKey,
                        webBrowserEndpointService,
                        componentWebPageRequestEditorFactory.Invoke(),
                        webBrowserViewModelProvider);
                    tabItemsAdded.Add(newTabItem);
                }

                foreach (var tabItemRemoved in existingTab)
                {
                    TabItems.Remove(tabItemRemoved);
                    tabItemsRemoved.Add(tabItemRemoved);
                }

                // New tabs are appended after the removals, with display orders taken from the
                // counter.
                TabItems.AddRange(tabItemsAdded);
            });

            // Browser setup and teardown happen after the lock is released: removed tabs are
            // disposed first, then added tabs are initialised.
            foreach (var windows in tabItemsRemoved)
            {
                await windows.DisposePermissionWebPageAsync();
            }

            foreach (var windows in tabItemsAdded)
            {
                windows.InitializePermissionWebPage();
            }
        }

        private async Task RefreshComponentPermissionTabItemsAsync(ServerId serverId)
        {
            // A cached list is reused; a miss fetches from the server and stores whatever comes
            // back. An empty list from a failed fetch is cached the same way and reused on later
            // selections for that server.
            var componentPermission = serverComponentPermissions.Read(componentPermissions =>
                componentPermissions.TryGetValue(serverId, out var permissions) ? permissions : null);
            if (componentPermission is null)
            {
                var response = await GetAllComponentPermissionsAsync(serverId);
                componentPermission = response;
                serverComponentPermissions.Write(componentPermissions => componentPermissions[serverId] = componentPermission);
            }

            // One tab per GroupName, ordered by group name; for example, groups B and A yield tabs
            // for A, then B.
            var componentPermissionTabItems = componentPermission
                .GroupBy(r => r.GroupName)
                .OrderBy(r => r.Key)
                .ToList();

            TabItems.SyncLock.Write(() =>
            {
                var existingTab = TabItems.OfType<UserPermissionComponentConfigurationTabViewModel>().ToList();

                foreach (var newTabItem in componentPermissionTabItems)
                {
                    // Existing component tabs are matched by Title. A matching tab keeps its
                    // DisplayOrder and is refreshed through UpdateViewModel with a new instance
                    // carrying the group's permissions.
                    var viewModelExist = existingTab.FirstOrDefault(item => item.Title == newTabItem.Key);
                    if (viewModelExist is null)
                    {
                        TabItems.Add(new UserPermissionComponentConfigurationTabViewModel(
                            newTabItem.Key,
                            displayOrderCounter++,
                            [.. newTabItem]));
                    }
                    else
                    {
                        viewModelExist.UpdateViewModel(new UserPermissionComponentConfigurationTabViewModel(
                            newTabItem.Key,
                            viewModelExist.DisplayOrder,
                            [.. newTabItem]));
                        existingTab.Remove(viewModelExist);
                    }
                }

                // Component tabs whose group no longer exists are removed.
                foreach (var tabItemToRemove in existingTab)
                {
                    TabItems.Remove(tabItemToRemove);
                }
            });
        }

        private void NotifyWebPageTabsFilterChanged(string filterText)
        {
            foreach (var webTab in TabItems.OfType<UserPermissionWebPageTabViewModel>())
            {
                // Each filter runs without being awaited; a faulted task goes to CrashOnFaulted.
                webTab.FilterAsync(filterText).CrashOnFaulted();
            }
        }

        private async Task<IReadOnlyList<ComponentPermissionDto>> GetAllComponentPermissionsAsync(ServerId serverId)
        {
            // The default is an empty list, which is also returned when loading is cancelled or
            // fails.
            IReadOnlyList<ComponentPermissionDto> responses = new List<ComponentPermissionDto>();

            // No request is made once the page is unloaded or its loads are cancelled.
            if (cts is null || cts.IsCancellationRequested)
                return responses;
            var languageCode = localizationService.GetLanguageCodeSetting();

            try
            {
                // Permissions are requested in the user's language setting, using the page's
                // token.
                responses = await componentPermissionFacade.GetAllComponentPermissionAsync(new ServerIdDto((Guid)serverId), languageCode, cts.Token);
            }
            catch (CommunicationException e)
            {
                // A communication failure is logged and produces no component tabs.
                Log.Warn("Failed to load component permission tab items from database when loading view: {0}", e);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Loading component permission tab items cancelled");
            }

            return responses;
        }
    }
}
