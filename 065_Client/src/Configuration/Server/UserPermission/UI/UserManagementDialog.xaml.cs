/*
 * Shows the authorization rules, or trusted identities, of the server picked in a server-selection
 * view model, and lets the user add, edit and remove them or change the server's security mode.
 * Rule DTOs come from the shared UserDataManager singleton and are wrapped as AuthorizationRuleDO
 * rows in an observable collection; the collection's default view carries the column sorter and
 * the free-text search filter. The list is rebuilt when the window loads, when the manager raises
 * TrustedIdentitiesChanged and when the selected server changes. The routed command handlers pass
 * the actual work to IUserManagement and IConfigureUsers, and permission checks read the
 * per-server IUserPermissionCache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI;

using Client.Common.Cache;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Server.UserPermission.Data;

using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.UI
{
    public partial class UserManagementDialog : Window
    {
        /// <summary>
        /// Only the CLR setter below also calls SetSorterAndFilter, so a value set through SetValue
        /// or a binding gets no sorter or filter.
        /// </summary>
        public static readonly DependencyProperty WrappedTrustedIdentitiesProperty = DependencyProperty.Register("WrappedTrustedIdentities", typeof(ObservableCollection<AuthorizationRuleDO>), typeof(UserManagementDialog));

        public static readonly DependencyProperty LocalSecurityModeEnabledProperty = DependencyProperty.Register("LocalSecurityModeEnabled", typeof(bool), typeof(UserManagementDialog));

        public static readonly DependencyProperty DialogSettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(UserManagementDialog));

        /// <summary>
        /// The change callback moves the ServerSelectionChanged subscription from the old view
        /// model to the new one.
        /// </summary>
        public static readonly DependencyProperty ServerSelectionViewModelProperty = DependencyProperty.Register("ServerSelectionViewModel", typeof(IServerSelectionControlViewModel), typeof(UserManagementDialog), new PropertyMetadata(ServerSelectionViewModelChanged));

        /// <summary>
        /// Defaults to true, so editing is allowed unless the owner sets this to false.
        /// </summary>
        public static readonly DependencyProperty IsEditingUserOrGroupProperty = DependencyProperty.Register("IsEditingUserOrGroup", typeof(bool), typeof(UserManagementDialog), new PropertyMetadata(true));

        public static readonly DependencyProperty IsAutomaticallyAddingAsAdminProperty = DependencyProperty.Register("IsAutomaticallyAddingAsAdmin", typeof(bool), typeof(UserManagementDialog));

        /// <summary>
        /// Defaults to true; it is set to false while the list for a newly selected server is being
        /// loaded.
        /// </summary>
        public static readonly DependencyProperty IsControlEnabledProperty = DependencyProperty.Register("IsControlEnabled", typeof(bool), typeof(UserManagementDialog), new PropertyMetadata(true));

        private readonly GridViewSorter sorter;

        private readonly UserDataManager userDataManager;

        private readonly IUserManagement userManagement;

        private readonly IConfigureUsers configureUsers;

        private readonly ICacheService cacheService;

        /// <summary>
        /// Blocks re-entry while an edit dialog is awaited, so a second double-click or Edit
        /// command does not start a parallel edit; EditIdentitiesAsync clears it in a finally
        /// block.
        /// </summary>
        private bool isEditingIdentities;

        public UserManagementDialog()
        {
            // The factory builds default settings with five registered columns, each given a
            // default width and the flag true.
            Settings = DialogSettingsFactory.Acquire<UserManagementDialog>(
                () =>
                {
                    var result = new DialogSettings<UserManagementDialog>();
                    result.Columns.Register(@"Name", DefaultColumnWidths.IdentityName, true);
                    result.Columns.Register(@"Type", DefaultColumnWidths.IdentityType, true);
                    result.Columns.Register(@"Details", DefaultColumnWidths.IdentityDetails, true);
                    result.Columns.Register(@"Domain", DefaultColumnWidths.DomainName, true);
                    result.Columns.Register(@"Role", DefaultColumnWidths.RoleName, true);
                    return result;
                });
            userManagement = ServiceLocator.Get<IUserManagement>();
            configureUsers = ServiceLocator.Get<IConfigureUsers>();
            cacheService = ServiceLocator.Get<ICacheService>();
            InitializeComponent();
            sorter = new GridViewSorter();
            // This is the same instance that UpdateWrappedIdentities reads through
            // UserDataManager.Instance.
            userDataManager = UserDataManager.Instance;
        }

        public ObservableCollection<AuthorizationRuleDO> WrappedTrustedIdentities
        {
            get { return (ObservableCollection<AuthorizationRuleDO>)GetValue(WrappedTrustedIdentitiesProperty); }

            // Each new collection gets its default view configured again, because sort and filter
            // belong to the view of that particular collection.
            set
            {
                SetValue(WrappedTrustedIdentitiesProperty, value);
                SetSorterAndFilter();
            }
        }

        public bool LocalSecurityModeEnabled
        {
            get { return (bool)GetValue(LocalSecurityModeEnabledProperty); }

            set { SetValue(LocalSecurityModeEnabledProperty, value); }
        }

        public IDialogSettings Settings
        {
            get { return (IDialogSettings)GetValue(DialogSettingsProperty); }

            private set { SetValue(DialogSettingsProperty, value); }
        }

        public IServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return (IServerSelectionControlViewModel)GetValue(ServerSelectionViewModelProperty); }

            set { SetValue(ServerSelectionViewModelProperty, value); }
        }

        public bool IsEditingUserOrGroup
        {
            get { return (bool)GetValue(IsEditingUserOrGroupProperty); }

            set { SetValue(IsEditingUserOrGroupProperty, value); }
        }

        public bool IsAutomaticallyAddingAsAdmin
        {
            get { return (bool)GetValue(IsAutomaticallyAddingAsAdminProperty); }

            set { SetValue(IsAutomaticallyAddingAsAdminProperty, value); }
        }

        public bool IsControlEnabled
        {
            get { return (bool)GetValue(IsControlEnabledProperty); }

            set { SetValue(IsControlEnabledProperty, value); }
        }

        /// <summary>
        /// Static because dependency property callbacks must be, so it resolves the cache service
        /// itself and reaches the dialog through the sender. It uses GetCache, while
        /// GetUserPermissionCache uses TryGetCache and returns null for ServerId.Empty.
        /// </summary>
        private static void ServerSelectionViewModelChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var cacheService = ServiceLocator.Get<ICacheService>();
            var model = (UserManagementDialog)o;
            var newArgs = (IServerSelectionControlViewModel)e.NewValue;
            // Unsubscribing from the old view model keeps it from holding this window and calling
            // into it after it is replaced.
            if (e.OldValue != null)
            {
                var oldArgs = (IServerSelectionControlViewModel)e.OldValue;
                oldArgs.ServerSelectionChanged -= model.HandleServerSelectionChanged;
            }

            if (newArgs == null)
            {
                return;
            }

            newArgs.ServerSelectionChanged += model.HandleServerSelectionChanged;

            ServerId serverId = newArgs.SelectedServerId;
            var userCache = cacheService.GetCache<IUserPermissionCache>(serverId);
            model.LocalSecurityModeEnabled = userCache.LocalSecurityModeEnabled;
        }

        private void HandleServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // The event handler is synchronous, so it starts the async reload and hands the task
            // to FailOnFaulted instead of awaiting it.
            HandleServerSelectionChangedAsync().FailOnFaulted();
        }

        /// <summary>
        /// Controls are disabled first, and they are enabled again only if the identity update
        /// reports success and a cache exists for the new server; if either fails, they stay
        /// disabled.
        /// </summary>
        private async Task HandleServerSelectionChangedAsync()
        {
            IsControlEnabled = false;
            userDataManager.SetServerId(ServerSelectionViewModel.SelectedServerId);

            if (await userDataManager.UpdateTrustedIdentitiesAsync(this))
            {
                UpdateWrappedIdentities();

                IUserPermissionCache userCache = GetUserPermissionCache();
                if (userCache != null)
                {
                    LocalSecurityModeEnabled = userCache.LocalSecurityModeEnabled;
                    // Clears a search term typed for the previous server so it does not filter the
                    // new server's list.
                    SearchControl.Text = string.Empty;
                    IsControlEnabled = true;
                }
            }
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            Log.Debug(@"Loaded");
            Title = Client.Properties.Resources.UserPermissions_Title;

            WindowHelper.SetupResizing(this);

            // Assigning through the CLR setter attaches the sorter and filter before the handler
            // is subscribed and the list is first filled.
            WrappedTrustedIdentities = new ObservableCollection<AuthorizationRuleDO>();
            userDataManager.TrustedIdentitiesChanged += TrustedIdentitiesChangedHandler;
            UpdateWrappedIdentities();
        }

        private void WindowUnloaded(object sender, RoutedEventArgs e)
        {
            Log.Debug(@"Unloaded");

            // Detaching from the singleton manager and the view model stops them from keeping this
            // closed window reachable or routing events to it.
            userDataManager.TrustedIdentitiesChanged -= TrustedIdentitiesChangedHandler;
            WrappedTrustedIdentities.Clear();

            if (ServerSelectionViewModel != null)
            {
                ServerSelectionViewModel.ServerSelectionChanged -= HandleServerSelectionChanged;
            }
        }

        /// <summary>
        /// Four columns are tied to property paths for sorting; the Role column is registered in
        /// the dialog settings but gets no sort combination here. Name is the secondary key used as
        /// a tie-breaker, and the first sort is by name.
        /// </summary>
        private void SetSorterAndFilter()
        {
            sorter.CollectionView = CollectionViewSource.GetDefaultView(WrappedTrustedIdentities);
            sorter.RegisterSortCombination(NameColumn, @"Name");
            sorter.RegisterSortCombination(TypeColumn, @"IdentityType");
            sorter.RegisterSortCombination(DetailsColumn, @"Details");
            sorter.RegisterSortCombination(DomainColumn, @"Domain");
            sorter.SetSecondaryItem(NameColumn);
            sorter.PerformSort(this, NameColumn);

            // Filter and sort share one default view, so Refresh re-applies both.
            CollectionViewSource.GetDefaultView(WrappedTrustedIdentities).Filter = UserListFilter;
        }

        private void RefreshView()
        {
            CollectionViewSource.GetDefaultView(WrappedTrustedIdentities).Refresh();
        }

        /// <summary>
        /// Public predicate for the view filter. A row is kept when the search text matches any of
        /// name, type string, domain, details or role name, as judged by
        /// SearchControl.FreeTextSearch.
        /// </summary>
        public bool UserListFilter(object value)
        {
            var search = (AuthorizationRuleDO)value;
            return SearchControl.FreeTextSearch(
                SearchControl.Text,
                search.Name,
                search.TypeString,
                search.Domain,
                search.Details,
                search.RoleName);
        }

        /// <summary>
        /// Editing needs all three: editing allowed, manage-users permission on the selected
        /// server, and at least one selected row.
        /// </summary>
        private bool CanEditSelectedIdentities()
        {
            return IsEditingUserOrGroup && CanManageUsers() && ListViewUsers.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Returns false when no view model is set or no permission cache exists for the selected
        /// server, including the ServerId.Empty case.
        /// </summary>
        private bool CanManageUsers()
        {
            if (ServerSelectionViewModel == null)
            {
                return false;
            }

            IUserPermissionCache userCache = GetUserPermissionCache();
            if (userCache == null)
            {
                return false;
            }

            return userCache.Permissions.CanManageUsers;
        }

        /// <summary>
        /// Selection, full list and server id are captured synchronously before the async edit, so
        /// later list changes do not alter the arguments.
        /// </summary>
        private void EditSelectedIdentities()
        {
            if (isEditingIdentities)
            {
                return;
            }

            isEditingIdentities = true;

            var selectedIdentities = GetSelectedUsers();
            var allIdentities = GetAllUsers();
            ServerId serverId = ServerSelectionViewModel.SelectedServerId;

            EditIdentitiesAsync(serverId, selectedIdentities, allIdentities).FailOnFaulted();
        }

        /// <summary>
        /// The finally clears the guard even when the edit throws; UpdateLayout runs only when the
        /// await completes normally.
        /// </summary>
        private async Task EditIdentitiesAsync(ServerId serverId, IList<AuthorizationRuleDto> selectedIdentities, IList<AuthorizationRuleDto> allIdentities)
        {
            try
            {
                await userManagement.EditIdentitiesAsync(this, serverId, selectedIdentities, allIdentities, editable: true);
            }
            finally
            {
                isEditingIdentities = false;
            }

            UpdateLayout();
        }

        private void RemoveSelectedIdentities(ServerId serverId)
        {
            var selectedIdentities = GetSelectedUsers();
            var allIdentities = GetAllUsers();

            userManagement.RemoveTrustedIdentities(this, serverId, selectedIdentities, allIdentities);
        }

        /// <summary>
        /// The "all" list is whatever the ListView currently yields from Items, unwrapped to its
        /// DTOs.
        /// </summary>
        private IList<AuthorizationRuleDto> GetAllUsers()
        {
            var rule = new List<AuthorizationRuleDto>();
            foreach (AuthorizationRuleDO item in ListViewUsers.Items)
            {
                rule.Add(item.Dto);
            }

            return rule;
        }

        private IList<AuthorizationRuleDto> GetSelectedUsers()
        {
            IList<AuthorizationRuleDto> rule = new List<AuthorizationRuleDto>();
            foreach (AuthorizationRuleDO item in ListViewUsers.SelectedItems)
            {
                rule.Add(item.Dto);
            }

            return rule;
        }

        /// <summary>
        /// A double-click opens the editor only when CanEditSelectedIdentities allows it, the same
        /// check the Edit command uses.
        /// </summary>
        private void ListViewItemDoubleClick(object sender, RoutedEventArgs e)
        {
            Log.Info(@"ControlEvent - ListViewItemDoubleClick");

            if (CanEditSelectedIdentities())
            {
                EditSelectedIdentities();
            }
        }

        private void SearchControlTextChanged(object sender, TextEventArgs e)
        {
            Log.Info(@"ControlEvent - SearchControlTextChanged");
            // Refresh re-runs UserListFilter on every row using the new search text.
            RefreshView();
        }

        private void TrustedIdentitiesChangedHandler(object source, EventArgs e)
        {
            Log.Info(@"ControlEvent - TrustedIdentitiesChangedHandler");

            UpdateWrappedIdentities();
        }

        /// <summary>
        /// Clears and refills the existing collection instead of replacing it, so the view keeps
        /// its sorter and filter. Each DTO from the manager becomes a new AuthorizationRuleDO.
        /// WrappedTrustedIdentities must already be set, as WindowLoaded does.
        /// </summary>
        private void UpdateWrappedIdentities()
        {
            WrappedTrustedIdentities.Clear();

            foreach (var dto in UserDataManager.Instance.TrustedIdentities)
            {
                var authorizationRule = new AuthorizationRuleDO(dto);
                WrappedTrustedIdentities.Add(authorizationRule);
            }
        }

        private void ColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            // The cast yields null when the click came from an element other than a column header.
            sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
        }

        private void ButtonEditSecurityClick(object sender, RoutedEventArgs e)
        {
            EditSecurityAsync().FailOnFaulted();
        }

        /// <summary>
        /// Returns without showing anything when no permission cache exists. The dialog opens with
        /// the current mode; the server is updated only when the user confirms, and the local flag
        /// and view change only when that update reports success.
        /// </summary>
        private async Task EditSecurityAsync()
        {
            Log.Info(@"ControlEvent - ButtonEditSecurityClick");

            IUserPermissionCache userCache = GetUserPermissionCache();
            if (userCache == null)
            {
                return;
            }

            var securityDialog = new EditLocalSecurityDialog { Owner = this, IsLocalSecurityMode = userCache.LocalSecurityModeEnabled };
            EditLocalSecurityDialog dialog = securityDialog;

            if (dialog.ShowDialog() == true)
            {
                if (await configureUsers.UpdateSecurityModeAsync(this, ServerSelectionViewModel.SelectedServerId, dialog.IsLocalSecurityMode))
                {
                    LocalSecurityModeEnabled = dialog.IsLocalSecurityMode;
                    RefreshView();
                }
            }
        }

        private void ExecuteAddIdentities(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info(@"ControlEvent - ExecuteAddIdentities");

            // The add dialog is given this window's Owner as its parent, not this window.
            userManagement.OpenAddIdentitiesDialog(Owner, ServerSelectionViewModel.SelectedServerId, IsAutomaticallyAddingAsAdmin);

            e.Handled = true;
        }

        private void ExecuteEditIdentities(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info(@"ControlEvent - ExecuteEditIdentities");

            EditSelectedIdentities();

            e.Handled = true;
        }

        private void ExecuteRemoveIdentities(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info(@"ControlEvent - ExecuteRemoveIdentities");

            RemoveSelectedIdentities(ServerSelectionViewModel.SelectedServerId);

            e.Handled = true;
        }

        /// <summary>
        /// Before load the command is disabled outright. With no view model, or no cache for the
        /// selected server, the event is left unhandled, so it keeps routing and CanExecute keeps
        /// its current value.
        /// </summary>
        private void CanExecuteAdd(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsLoaded)
            {
                e.CanExecute = false;
                e.Handled = true;
                return;
            }

            if (ServerSelectionViewModel != null)
            {
                IUserPermissionCache userCache = GetUserPermissionCache();
                if (userCache == null)
                {
                    return;
                }

                e.CanExecute = userCache.Permissions.CanManageUsers;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Unlike add and remove, this handles the event in every case, with the result from
        /// CanEditSelectedIdentities.
        /// </summary>
        private void CanExecuteEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsLoaded)
            {
                e.CanExecute = false;
                e.Handled = true;
                return;
            }

            e.CanExecute = CanEditSelectedIdentities();
            e.Handled = true;
        }

        /// <summary>
        /// Needs manage-users permission and at least one selected row; unlike edit, it does not
        /// check IsEditingUserOrGroup. The unhandled cases match CanExecuteAdd.
        /// </summary>
        private void CanExecuteRemove(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!IsLoaded)
            {
                e.CanExecute = false;
                e.Handled = true;
                return;
            }

            if (ServerSelectionViewModel != null)
            {
                IUserPermissionCache userCache = GetUserPermissionCache();
                if (userCache == null)
                {
                    return;
                }

                if (!userCache.Permissions.CanManageUsers)
                {
                    e.CanExecute = false;
                }
                else
                {
                    e.CanExecute = ListViewUsers.SelectedItems.Count > 0;
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// ServerSelectionViewModel must be non-null here. ServerId.Empty maps to null, and
        /// TryGetCache may also return null, so every caller checks the result.
        /// </summary>
        private IUserPermissionCache GetUserPermissionCache()
        {
            ServerId serverId = ServerSelectionViewModel.SelectedServerId;
            return serverId == ServerId.Empty ? null : cacheService.TryGetCache<IUserPermissionCache>(serverId);
        }
    }
}
