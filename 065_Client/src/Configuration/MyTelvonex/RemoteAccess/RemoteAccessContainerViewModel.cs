/*
 * Hosts the remote access settings page. It builds one account view model and one remote access
 * view model, and keeps both pointed at the server chosen in a shared server selection control. On
 * load it subscribes to selection and account changes, then passes the current server id to both
 * children if a server is already selected. Unloading removes the same subscriptions. Account
 * changes flow from the account child into the remote access child, and the page's access check
 * and search terms combine both children.
 */
using Client.Configuration.Tab;
using Telvonex.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using CA.Core.FeatureToggling;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.MyTelvonex.Account;
using Client.Configuration.Workspace;
using Client.Properties;
using Telvonex.Core.Threading;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.MyTelvonex.RemoteAccess
{
    [AcsOnly]
    internal class RemoteAccessContainerViewModel : ConnectedServicesConfigurationItemBase
    {
        public RemoteAccessContainerViewModel(
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel, 
            Func<MyTelvonexAccountViewModel> telvonexAccountProvider, 
            Func<RemoteAccessViewModel> remoteAccessProvider)
        {
            // Each factory is called once, so this container keeps a single instance of each child
            // for its whole lifetime.
            MyTelvonexAccountViewModel = telvonexAccountProvider();
            RemoteAccessViewModel = remoteAccessProvider();
            ServerSelectionViewModel = serverSelectionControlViewModel;
            // The method group is passed, so the selection control tests permissions with the same
            // combined rule the page uses.
            ServerSelectionViewModel.HasPermission = HasAccess;
        }

        public override string HelpIdentifier { get { return @"remote_access.html"; } }
        public override string Title { get { return Resources.SecureRemoteAccess; } }
        public override string ToolTip { get { return Resources.SecureRemoteAccess_ToolTip; } }
        public override ConfigureItemSortOrder Order { get { return ConfigureItemSortOrder.SecureRemoteAccess; } }
        public MyTelvonexAccountViewModel MyTelvonexAccountViewModel { get; }
        public RemoteAccessViewModel RemoteAccessViewModel { get; }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return Get<IConfigServerSelectionControlViewModel>(); }
            private set { Set(value); }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            MyTelvonexAccountViewModel.AccountChanged += OnAccountChanged;

            // Empty means no server is selected yet, so the children are left alone until
            // ServerSelectionChanged fires.
            var id = ServerSelectionViewModel.SelectedServerId;
            if (id != Telvonex.ClientCommunication.Servers.ServerId.Empty)
            {
                MyTelvonexAccountViewModel.ChangeServer(id);
                RemoteAccessViewModel.ChangeServer(id);
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // These removals mirror the subscriptions in OnLoaded, so a later load does not attach
            // the handlers a second time.
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
            MyTelvonexAccountViewModel.AccountChanged -= OnAccountChanged;
        }

        public override object[] GetFilterableObjects()
        {
            // The search terms are this page's Title, ToolTip and Group, followed by every term
            // from both children.
            var list = new List<object> { Title, ToolTip, Group };
            list.AddRange(MyTelvonexAccountViewModel.GetFilterableObjects());
            list.AddRange(RemoteAccessViewModel.GetFilterableObjects());
            return list.ToArray();
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // Access needs both children to grant it, so a denial from either one hides the page.
            return MyTelvonexAccountViewModel.HasAccess(permissions) && RemoteAccessViewModel.HasAccess(permissions);
        }

        private void OnAccountChanged(object sender, EventArgs<MyTelvonexAccountDto> e)
        {
            // This keeps the remote access child in step with whatever account the account child
            // reports.
            RemoteAccessViewModel.UpdateMyTelvonexAccount(e.Data);
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            MyTelvonexAccountViewModel.ChangeServer(e.SelectedServerId);
            // Both children switch to the newly selected server together, so they never show data
            // for different servers.
            RemoteAccessViewModel.ChangeServer(e.SelectedServerId);
        }
    }
}
