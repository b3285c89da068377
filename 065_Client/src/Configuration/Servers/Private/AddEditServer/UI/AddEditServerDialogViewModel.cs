/*
 * View model for the add or edit server dialog, which works in one of two modes set by the public
 * constructor used. In add mode the user picks a discovered server or types an address, and enters
 * credentials. Discovery runs while the dialog is loaded and hides servers whose id matches an
 * existing server. In edit mode the name and address come from a ServerData object and only the
 * host name is validated. On OK, add mode copies the chosen server's address into HostName, so
 * HostName holds the address in both modes.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.ServerDiscovery;
using Client.Common.UI;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Client.Configuration.Servers.Private.AddEditServer.UI
{
    using System.Collections.ObjectModel;

    internal class AddEditServerDialogViewModel : DialogViewModelBase
    {
        private readonly bool isEditing;
        private readonly IRemoteServerList remoteServerList;
        /// <summary>
        /// Set only in add mode and null in edit mode; the discovery filter reads it, and that
        /// filter is set only in add mode.
        /// </summary>
        private readonly IEnumerable<ServerViewModel> otherServers;

        /// <summary>
        /// Add mode; otherServers lists the servers already configured, whose ids are left out of
        /// the discovery results.
        /// </summary>
        public AddEditServerDialogViewModel(IEnumerable<ServerViewModel> otherServers)
            : this(false, ServiceLocator.Get<IRemoteServerList>())
        {
            this.otherServers = otherServers;
        }

        /// <summary>
        /// Edit mode: fills the name and host fields from the existing server's data.
        /// </summary>
        public AddEditServerDialogViewModel(ServerData serverData)
            : this(true, ServiceLocator.Get<IRemoteServerList>())
        {
            this.ServerName = serverData.Name;
            this.HostName = serverData.AddressAndPort;
        }

        private AddEditServerDialogViewModel(bool isEditing, IRemoteServerList remoteServerList)
        {
            this.isEditing = isEditing;
            this.remoteServerList = remoteServerList;

            var hostNameValidation = new HostNameValidation(Resources.ValidationRuleMessage_EnterIPAddressOrHostName, true);

            // Each validator has a condition: HostName is checked only while editing, and the
            // remote server text and user name are checked only while adding. The same host name
            // rule covers both address fields.
            this.RegisterValidators(() => this.HostName, () => isEditing, hostNameValidation);
            this.RegisterValidators(() => this.RemoteServerText, () => !isEditing, hostNameValidation);
            this.RegisterValidators(
                () => this.UserNameAndDomain,
                () => !isEditing,
                new ServerCredentialsUserNameValidation());
        }

        public string ServerName { get; private set; }

        public ObservableCollection<RemoteServerViewModel> RemoteServers
        {
            get
            {
                return this.remoteServerList.DiscoveredServers;
            }
        }

        public RemoteServerViewModel SelectedRemoteServer
        {
            get
            {
                return this.Get<RemoteServerViewModel>();
            }

            set
            {
                this.Set(value);
            }
        }

        public Visibility ServerNameVisibility
        {
            get
            {
                return this.isEditing ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility ComboBoxVisibility
        {
            get
            {
                return this.isEditing ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Visibility CredentialsVisibility
        {
            get
            {
                return this.isEditing ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public string WindowTitle
        {
            get
            {
                return this.isEditing ? Resources.AddEditServerDialog_EditTitle : Resources.AddEditServerDialog_AddTitle;
            }
        }

        public string RemoteServerText
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);

                // Reacts only when the typed text differs from the display name of the selected
                // server, so choosing a server from the list leaves the selection unchanged.
                if (this.SelectedRemoteServer == null || this.SelectedRemoteServer.DisplayName != value)
                {
                    // The indexer returns the validation error for RemoteServerText. If it is
                    // empty, the typed text is accepted as an address and becomes the selection as
                    // a new remote server entry; otherwise the selection is cleared.
                    if (string.IsNullOrEmpty(this[nameof(this.RemoteServerText)]))
                    {
                        var serverData = new Client.Configuration.Application.Settings.Servers.ServerData { AddressAndPort = value };
                        var remoteServerViewModel = new RemoteServerViewModel(serverData, true);

                        this.SelectedRemoteServer = remoteServerViewModel;
                    }
                    else
                    {
                        this.SelectedRemoteServer = null;
                    }
                }
            }
        }

        public string HostName
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public string UserNameAndDomain
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public string Password
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public override void OnLoaded()
        {
            if (!this.isEditing)
            {
                // A discovered server passes the filter only if its ServerId differs from the Id
                // of every existing server; with no other servers, all of them pass.
                this.remoteServerList.SetServerFilter(remoteServer => this.otherServers.All(existingServer => remoteServer.ServerData.ServerId != existingServer.Id));
                this.remoteServerList.StartServerDiscovery();
            }
        }

        public override void OnUnloaded()
        {
            if (!this.isEditing)
            {
                // The stop is started without awaiting it; FailOnFaulted is called on the task it
                // returns.
                this.remoteServerList.StopServerDiscoveryAsync().FailOnFaulted();
            }
        }

        protected override bool OnOk()
        {
            Log.Info("ControlEvent - Ok clicked");

            if (!this.isEditing)
            {
                // Relies on a selected server in add mode, from the list or from typed text
                // accepted by the RemoteServerText setter.
                this.HostName = this.SelectedRemoteServer.ServerData.AddressAndPort;
            }

            this.DialogResultCommand.Execute(true);

            return false;
        }
    }
}
