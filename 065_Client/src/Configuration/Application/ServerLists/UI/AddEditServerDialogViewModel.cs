/*
 * View model for a dialog that either adds a server or edits one in place. With no selected server
 * it builds a new ServerData and runs in add mode; otherwise it edits the passed object.
 * ServerDataToViewModel copies the ServerData fields into bindable properties, and
 * ViewModelToServerData writes them back. In add mode, OnLoaded filters out servers already in
 * otherServers, starts discovery and fetches the remote access V2 list under a cancellation
 * source. OnUnloaded cancels that fetch and stops discovery. The validators depend on the
 * ComboBoxModified and TextBoxModified flags, so empty-field errors only appear once the user has
 * typed in a field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Application.ServerDiscovery;
using Client.Common.SecureRemoteAccessV2.SignIn;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Application.ServerLists.UI
{
    public class AddEditServerDialogViewModel : DialogViewModelBase
    {
        private readonly IViewService viewService;
        /// <summary>
        /// Assigned only in add mode and read only by the add-mode branch of OnLoaded; in edit mode
        /// it stays unset.
        /// </summary>
        private readonly IList<ServerData> otherServers;
        private readonly IRemoteServerList remoteServerList;
        private readonly IMyTelvonexSignInService myTelvonexSignInService;

        /// <summary>
        /// Created by each add-mode load and cancelled on unload; never created when editing.
        /// </summary>
        private CancellationTokenSource? remoteAccessServerListCts;

        /// <summary>
        /// Single backing value for both radio options, so IsUsingLocalServer and
        /// IsUsingRemoteServer are always opposites.
        /// </summary>
        private bool isLocal = true;

        public AddEditServerDialogViewModel(ServerData? selectedServer, IList<ServerData> otherServers, IViewService viewService, IRemoteServerList remoteServerList, IMyTelvonexSignInService myTelvonexSignInService)
        {
            this.remoteServerList = remoteServerList;
            this.myTelvonexSignInService = myTelvonexSignInService;
            this.viewService = viewService;

            var notNullOrWhiteSpaceValidationRule = new NotNullOrWhiteSpaceValidationRule(Resources.ValidationRuleMessage_EnterServerName);

            if (selectedServer == null)
            {
                this.otherServers = otherServers;
                IsEditing = false;

                ServerData = new ServerData { Name = Resources.AddEditServerDialog_NewServerName, IsUsingCurrentUser = true };
                IsUsingLocalServer = false;
                // The server-name rule applies only in add mode, with a remote server chosen,
                // after the combo text was typed, and not when the selection is a V2 server.
                RegisterValidators(() => RemoteServerText, () => !IsUsingLocalServer && ComboBoxModified && !IsEditing && (SelectedRemoteServer==null || !SelectedRemoteServer.IsRemoteAccessV2Server), notNullOrWhiteSpaceValidationRule);
            }
            else
            {
                ServerData = selectedServer;
                IsEditing = true;
                isLocal = ServerData.IsUsingLocalServer;
                RegisterValidators(() => RemoteServerText, () => !IsUsingLocalServer && ComboBoxModified && !IsEditing, notNullOrWhiteSpaceValidationRule);
            }

            // Copying goes through the property setters, so the HostName setter already sets
            // TextBoxModified here.
            ServerDataToViewModel();

            IsEnabled = true;

            // Credentials are checked only when the user has chosen not to sign in as the current
            // user.
            RegisterValidators(() => UserNameAndDomain, () => !IsUsingCurrentUser, new ServerCredentialsUserNameValidation());
            RegisterValidators(() => HostName, () => !IsUsingLocalServer && TextBoxModified && IsEditing, notNullOrWhiteSpaceValidationRule);
        }

        /// <summary>
        /// Passes the list's own ObservableCollection through, so servers found by discovery appear
        /// through that collection's change events.
        /// </summary>
        public ObservableCollection<RemoteServerViewModel> RemoteServers => remoteServerList.DiscoveredServers;

        public RemoteServerViewModel? SelectedRemoteServer
        {
            get => Get<RemoteServerViewModel?>(nameof(SelectedRemoteServer));
            set
            {
                Set(value, nameof(SelectedRemoteServer));
                // Raises change notices for every property because IsRemoteAccessV2ServerSelected
                // and the validation conditions depend on the selection.
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsRemoteAccessV2ServerSelected
        {
            get
            {
                // A leftover selection does not count while the local option is chosen.
                if (IsUsingLocalServer || SelectedRemoteServer == null)
                    return false;

                return SelectedRemoteServer.IsRemoteAccessV2Server;
            }
        }


        public string RemoteServerText
        {
            get => Get<string>(nameof(RemoteServerText));
            set
            {
                Set(value, nameof(RemoteServerText));
                // Set before validating, because the RemoteServerText rule only applies once
                // ComboBoxModified is true.
                ComboBoxModified = true;
                // Picking an entry from the list sets the text to its DisplayName, so this return
                // keeps the discovered entry instead of replacing it with a typed one.
                if (SelectedRemoteServer != null && SelectedRemoteServer.DisplayName == value)
                    return;

                if (IsValid(() => RemoteServerText))
                {
                    // Typed text becomes an ad hoc server, e.g. typing "host:1234" selects a new
                    // entry whose AddressAndPort is "host:1234"; invalid text clears the
                    // selection.
                    var data = new ServerData() { AddressAndPort = value };
                    SelectedRemoteServer = new RemoteServerViewModel(data, true);
                }
                else
                {
                    SelectedRemoteServer = null;
                }
            }
        }

        public bool IsEnabled
        {
            get => Get<bool>(nameof(IsEnabled));
            set => Set(value, nameof(IsEnabled));
        }

        public string ServerName => ServerData.Name;

        public bool ShowEditServerNameControls => IsEditing;

        /// <summary>
        /// False for V2 servers, which hides the host name radio buttons, the edit text box and the
        /// combo box.
        /// </summary>
        public bool NotSecureRemoteAccessServer => !ServerData.IsRemoteAccessV2Server;

        public bool ShowHostNameRadioButtons => NotSecureRemoteAccessServer;

        /// <summary>
        /// The edit mode shows a free text box for the host, while the add mode shows the discovery
        /// combo box instead.
        /// </summary>
        public bool ShowEditHostNameTextBox => IsEditing && NotSecureRemoteAccessServer;

        public bool ShowRemoteServerComboBox => !IsEditing && NotSecureRemoteAccessServer;

        public ServerData ServerData { get; protected set; }

        public string WindowTitle
        {
            get
            {
                if (!IsEditing)
                    return Resources.AddEditServerDialog_AddTitle;
                else
                    return Resources.AddEditServerDialog_EditTitle;
            }
        }

        public string HostName 
        {
            get => Get<string>(nameof(HostName));
            set
            {
                // Marks the text as touched, which the HostName rule needs before it reports an
                // empty name.
                TextBoxModified = true;
                Set(value, nameof(HostName));
            }
        }

        public bool IsUsingLocalServer
        {
            get => isLocal;
            set
            {
                // Only a true value acts, so the radio being unchecked never changes isLocal; the
                // other option's setter does.
                if (!value) return;

                isLocal = true;
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsUsingRemoteServer
        {
            get => !isLocal;
            set
            {
                if (!value) return;

                // Switching to remote clears both touched flags, so empty fields are not flagged
                // until the user types again.
                ComboBoxModified = false;
                TextBoxModified = false;
                isLocal = false;
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsUsingCurrentUser
        {
            get => Get<bool>(nameof(IsUsingCurrentUser));
            set => Set(value, nameof(IsUsingCurrentUser));
        }

        [SuppressMessage("BrareRa.StyleCop", "AV1704", Justification = "Conversion to property of property causes unnecessary change backs")]
        public string UserNameAndDomain
        {
            get => Get<string>(nameof(UserNameAndDomain));
            set => Set(value, nameof(UserNameAndDomain));
        }

        public string Password
        {
            get => Get<string>(nameof(Password));
            set => Set(value, nameof(Password));
        }

        public bool IsSavingCredentials
        {
            get => Get<bool>(nameof(IsSavingCredentials));
            set => Set(value, nameof(IsSavingCredentials));
        }

        public string ErrorMessage
        {
            get => Get<string>(nameof(ErrorMessage));
            set => Set(value, nameof(ErrorMessage));
        }

        /// <summary>
        /// Collapsed for both null and empty messages.
        /// </summary>
        public Visibility ShowErrorMessage => string.IsNullOrEmpty(ErrorMessage) ? Visibility.Collapsed : Visibility.Visible;

        public bool IsRetrievingRemoteAccessServers
        {
            get => Get<bool>(nameof(IsRetrievingRemoteAccessServers));
            private set => Set(value, nameof(IsRetrievingRemoteAccessServers));
        }


        public string RemoteServerErrorMessage
        {
            get => Get<string>(nameof(RemoteServerErrorMessage));
            private set
            {
                Set(value, nameof(RemoteServerErrorMessage));
                // Derived here, so an empty message also hides the error area.
                IsShowingRemoteServerError = !string.IsNullOrEmpty(value);
            }
        }

        public bool IsShowingRemoteServerError
        {
            get => Get<bool>(nameof(IsShowingRemoteServerError));
            private set => Set(value, nameof(IsShowingRemoteServerError));
        }

        protected bool ComboBoxModified { get; set; }

        protected bool TextBoxModified { get; set; }

        protected bool IsEditing { get; set; }

        /// <summary>
        /// An edited remote server gets focus in the host name box and nothing else. An edited
        /// local server needs no setup, and the add mode starts discovery.
        /// </summary>
        public override void OnLoaded()
        {
            if(IsEditing && !ServerData.IsUsingLocalServer)
            {
                viewService.SetFocus(this, nameof(AddEditServerDialog.TextBoxHostName));
                return;
            }

            if (!IsEditing)
            {
                if (!ServerData.IsUsingLocalServer)
                    viewService.SetFocus(this, nameof(AddEditServerDialog.ComboBoxServers));

                // A found server is hidden if it shares a ServerId with a listed server. A V2
                // server is the exception, shown if its InventoryId differs. For example, with a
                // listed server of ServerId 7 and inventory A, a V2 server with ServerId 7 and
                // inventory B is shown, while a plain server with ServerId 7 is not. With no other
                // servers, All is true and everything is shown.
                remoteServerList.SetServerFilter(server => otherServers.All(serverData => server.ServerData.ServerId != serverData.ServerId || (server.IsRemoteAccessV2Server && server.ServerData.InventoryId != serverData.InventoryId)));

                remoteServerList.StartServerDiscovery();

                // A fresh source per load, whose token OnUnloaded cancels.
                remoteAccessServerListCts = new();
                GetRemoteAccessServersAsync(remoteAccessServerListCts.Token).CrashOnFaulted();
            }
        }

        public override void OnUnloaded()
        {
            // Only the add mode started discovery and the fetch, so only it tears them down.
            if (!IsEditing)
            {
                remoteAccessServerListCts?.Cancel();
                remoteServerList.StopServerDiscoveryAsync().CrashOnFaulted();
            }
        }

        protected void ServerDataToViewModel()
        {
            IsUsingLocalServer = ServerData.IsUsingLocalServer;
            HostName = ServerData.AddressAndPort;

            IsUsingCurrentUser = ServerData.IsUsingCurrentUser;
            UserNameAndDomain = ServerData.UserNameAndDomain;
            Password = ServerData.Password;
            IsSavingCredentials = ServerData.IsSavingCredentials;
        }

        protected void ViewModelToServerData()
        {
            // The local choice goes through UseLocalServer rather than writing HostName, so a host
            // typed earlier is not stored.
            if (IsUsingLocalServer)
                ServerData.UseLocalServer();
            else
                ServerData.AddressAndPort = HostName;

            // Credential fields are copied even when the current user is chosen.
            ServerData.IsUsingCurrentUser = IsUsingCurrentUser;
            ServerData.UserNameAndDomain = UserNameAndDomain;
            ServerData.Password = Password;
            ServerData.IsSavingCredentials = IsSavingCredentials;
        }

        private async Task GetRemoteAccessServersAsync(CancellationToken ct)
        {
            try
            {
                // Clears any earlier error before the spinner flag is raised.
                RemoteServerErrorMessage = "";
                IsRetrievingRemoteAccessServers = true;

                // When not signed in, no request is made and no error is shown.
                if (myTelvonexSignInService.IsSignedIn == false)
                    return;

                HandleRemoteAccessResult(await remoteServerList.GetRemoteAccessV2ServersAsync(ct));
            }
            finally
            {
                // Resets the flag on every exit: early return, completion, cancellation or
                // exception.
                IsRetrievingRemoteAccessServers = false;
            }
        }

        private void HandleRemoteAccessResult(RemoteAccessResult result)
        {
            switch (result)
            {
                case RemoteAccessResult.Ok:
                    RemoteServerErrorMessage = "";
                    break;

                case RemoteAccessResult.InvalidCredentials:
                    RemoteServerErrorMessage = Resources.RemoteAccess_ServerList_InvalidCredentials;
                    break;

                case RemoteAccessResult.NoContact:
                    RemoteServerErrorMessage = Resources.RemoteAccess_ServerList_NoContact;
                    break;

                case RemoteAccessResult.NoDataLeft:
                    RemoteServerErrorMessage = Resources.LogOnErrorMessage_No_data_left;
                    break;

                case RemoteAccessResult.NoServersFound:
                    RemoteServerErrorMessage = Resources.RemoteAccessV2_ServerSearch_IssueReasonNoServers;
                    break;

                default:
                    // Any result value not listed above fails through Asserter instead of showing
                    // no message.
                    throw Asserter.FailException($"Unknown result: {result}");
            }
        }
    }
}
