/*
 * Configuration page view model that lists a server's trusted identities and offers add, edit and
 * remove actions. Loading subscribes to the shared user data manager and to server selection and
 * connection events, then fetches the identities. Unloading undoes those subscriptions and cancels
 * any pending update source. Fetching only tells the manager which server to query. The visible
 * list is rebuilt from the manager's TrustedIdentities in the change handler, which also clears
 * the selection and raises IdentitiesUpdated. The add, edit and remove actions hand off to
 * IUserManagement with the main window as dialog owner.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Utilities;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.CollectionViewSource;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.UIDispatcher.Extensions;
using Client.Common.ContextMenu;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Server.UserPermission.Data;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.ContextualHelp;
using Client.Properties;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Firmware;
using CA.Core.ApplicationSettings;
using CA.Core.Base;
using CA.Core.Extensions;
using CA.Core.Properties;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Server.UserPermission.Private
{
    public class UserPermissionViewModel : SecurityConfigurationItemBase
    {
        private readonly IUserManagement userManagement;
        private readonly IProductInformation productInformation;
        private readonly IViewService viewService;
        private readonly IDispatcherService dispatcherService;
        private readonly UserDataManager userDataManager;
        private readonly IMainWindowProvider mainWindowProvider;
        private CancellationTokenSource updateCts;

        public event EventHandler IdentitiesUpdated;

        public override string HelpTopic
        {
            get { return "t10129786"; }
        }

        public override string AutomationId
        {
            get { return "user_permissions_config_item"; }
        }

        public override string Title
        {
            get { return Resources.UserPermissions_Title; }
        }

        public override string ToolTip
        {
            get { return Resources.Configuration_Userpermissions_ToolTip; }
        }

        public override ConfigureItemSortOrder Order
        {
            get { return ConfigureItemSortOrder.UserPermission; }
        }

        /// <summary>
        /// The info text is formatted with the product name each time it is read.
        /// </summary>
        public string InfoText
        {
            get { return Resources.Configuration_UserPermission_Infotext.FormatUI(this.productInformation.ProductName); }
        }

        public ICommand RemoveIdentitiesCommand { get; }

        public ICommand AddIdentitiesCommand { get; }

        public ICommand EditIdentitiesCommand { get; }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return Get<IConfigServerSelectionControlViewModel>(nameof(ServerSelectionViewModel)); }
            private set { Set(value, nameof(ServerSelectionViewModel)); }
        }

        public IConcurrentObservableCollection<AuthorizationRuleDO> Identities
        {
            get { return Get<IConcurrentObservableCollection<AuthorizationRuleDO>>(nameof(Identities)); }
            set { Set(value, nameof(Identities)); }
        }

        public ObservableCollection<object> SelectedItems
        {
            get { return Get<ObservableCollection<object>>(nameof(SelectedItems)); }
            set { Set(value, nameof(SelectedItems)); }
        }

        public bool IsUpdating
        {
            get { return Get<bool>(nameof(IsUpdating)); }
            set { Set(value, nameof(IsUpdating)); }
        }

        /// <summary>
        /// Handlers are attached before the first fetch so a change raised by that fetch reaches
        /// the list.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            this.userDataManager.TrustedIdentitiesChanged += this.OnTrustedIdentitiesChanged;
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            this.ServerSelectionViewModel.SelectedServerConnectionStateChanged += this.OnSelectedServerConnectionStatusChanged;
            UpdateIdentitiesAsync(CancellationToken.None).FailOnFaulted();
        }

        /// <summary>
        /// Detaches exactly the three handlers added in OnLoaded, so events are no longer handled
        /// after unload.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.userDataManager.TrustedIdentitiesChanged -= this.OnTrustedIdentitiesChanged;
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
            this.ServerSelectionViewModel.SelectedServerConnectionStateChanged -= this.OnSelectedServerConnectionStatusChanged;
            if (this.updateCts != null)
            {
                this.updateCts.Cancel();
                this.updateCts.Dispose();
                this.updateCts = null;
            }
        }

        /// <summary>
        /// The page is available only to users whose combined permissions allow managing users.
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageUsers;
        }

        /// <summary>
        /// Cancellation before or during the fetch ends the method silently; other exceptions
        /// propagate to the caller.
        /// </summary>
        private async Task UpdateIdentitiesAsync(CancellationToken ct)
        {
            try
            {
                ct.ThrowIfCancellationRequested();

                // The manager must be pointed at the selected server before fetching, because the
                // fetch itself takes no server argument.
                userDataManager.SetServerId(ServerSelectionViewModel.SelectedServerId);

                var updateSuccess = await userDataManager.UpdateTrustedIdentitiesAsync(ct);
                if (!updateSuccess)
                {
                    // The selection is cleared before the list it refers to, so no selected item
                    // is left without its entry in Identities.
                    SelectedItems.Clear();
                    Identities.Clear();
                    // The message box is dispatched to the UI thread, whichever thread runs the
                    // code after the await.
                    dispatcherService.DispatchOnUIThread(() =>
                    {
                        this.viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow, Resources.FailedToRetrieveIdentities, this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    });
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void AddIdentities()
        {
            userManagement.OpenAddIdentitiesDialog(mainWindowProvider.GetMainWindow(), ServerSelectionViewModel.SelectedServerId);
        }

        private async Task EditIdentitiesAsync()
        {
            // Selected rows and the full list are unwrapped to their DTOs. The full list lets the
            // lockout rule count every administrator, and getCurrentPrivileges is set to true for
            // this call.
            await userManagement.EditIdentitiesAsync(mainWindowProvider.GetMainWindow(), ServerSelectionViewModel.SelectedServerId, SelectedItems.Cast<AuthorizationRuleDO>().Select(i => i.Dto).ToList(),
                Identities.Select(i => i.Dto).ToList(), getCurrentPrivileges: true);
        }

        private void RemoveIdentities()
        {
            var identitiesToRemove = SelectedItems.Cast<AuthorizationRuleDO>().Select(i => i.Dto).ToList();
            // The full list comes from the manager's TrustedIdentities rather than from the
            // displayed Identities collection.
            var allIdentities = userDataManager.TrustedIdentities.ToList();

            userManagement.RemoveTrustedIdentities(mainWindowProvider.GetMainWindow(), ServerSelectionViewModel.SelectedServerId, identitiesToRemove, allIdentities);
        }

        private void OnTrustedIdentitiesChanged(object sender, EventArgs eventArgs)
        {
            // A null list from the manager leaves the current display and selection as they are.
            if (userDataManager.TrustedIdentities == null)
                return;

            this.SelectedItems.Clear();
            this.Identities.Clear();

            foreach (var rule in userDataManager.TrustedIdentities)
            {
                var ruleInfo = new AuthorizationRuleDO(rule);
                Identities.Add(ruleInfo);
            }

            IsUpdating = false;
            // Raised with null event args once the list has been fully rebuilt and IsUpdating
            // reset.
            IdentitiesUpdated?.Invoke(this, null);
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            UpdateIdentitiesAsync(CancellationToken.None).FailOnFaulted();
        }

        private void OnSelectedServerConnectionStatusChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Only a transition to Connected triggers a reload; any other state empties the list
            // and selection.
            if (e.NewConnectionState == ServerConnectionState.Connected)
            {
                UpdateIdentitiesAsync(CancellationToken.None).FailOnFaulted();
            }
            else
            {
                SelectedItems.Clear();
                Identities.Clear();
            }
        }
    }
}
