/*
 * Backs the server-choice step of logging on. The view binds to the radio-button properties, which
 * all read and write one shared selectedLogOnType, and NotifyAllPropertiesChanged recomputes the
 * visibility and credential properties that derive from it. A caller awaits GetResultAsync, which
 * seeds the view from a previous ChosenServers, starts a remote server fetch and then waits on a
 * TaskCompletionSource that is completed only by LogOn, EntraIdLoginAsync or an import that leaves
 * no server lists. TryGetChosenServersFromView turns the current selection into the ChosenServers
 * handed back. OnLoaded subscribes to the server-list and last-used change events and
 * OnUnloadedAsync unsubscribes after cancelling the fetch and stopping discovery, while remote
 * fetches are serialized by a semaphore and restarted by ReloadRemoteServerListAsync.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using CA.Core.Processes;
using Client.Application.ServerDiscovery;
using Client.Common.UI.ValidationRules;
using Client.Configuration;
using Client.Configuration.Application.ServerLists;
using Client.Configuration.Application.ServerLists.Commands;
using Client.Configuration.Application.Settings.Servers;
using Client.Application.LogOn.Private.Commands;
using Client.Properties;
using Client.Application.LogOn.Commands;
using Client.Common.SecureRemoteAccessV2.SignIn.Private;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.Properties;

namespace Client.Application.LogOn.Private.UI
{
    using Settings = Client.Properties.Settings;
    public class ChooseServerControlViewModel : ViewModelBase, IChooseServerControlViewModel
    {
        private readonly IServerListService serverListService;
        private readonly ILastUsedServersService lastUsedServersService;
        private readonly IImportServerListCommand importServerListCommand;

        private readonly IRemoteServerList remoteServerList;
        private readonly ISolmeBexSignInService solmeBexSignInService;
        private readonly IProcessService processService;
        /// <summary>
        /// Initial count of one, so at most one GetRemoteServersAsync is past its wait at any time.
        /// </summary>
        private readonly SemaphoreSlim remoteAccessServerListSemaphore = new(1);
        private readonly IDevelopmentFeatures developmentFeatures;

        /// <summary>
        /// Replaced by each GetResultAsync and each reload; reload and unload cancel the current
        /// one before anything else.
        /// </summary>
        private CancellationTokenSource remoteAccessServerListCts;
        /// <summary>
        /// A new source is created by each GetResultAsync; TrySetResult is used everywhere, so a
        /// second completion before the next GetResultAsync has no effect.
        /// </summary>
        private TaskCompletionSource<ChosenServers> completionSource;
        /// <summary>
        /// Shared by all four Is...Selected properties; GetResultAsync, EnsureValidLogOnType and
        /// the server-list change handler assign it directly and raise no notification themselves.
        /// </summary>
        private LogOnType selectedLogOnType;
        /// <summary>
        /// Arms the remote-address validator: cleared when the remote option is chosen, set by any
        /// text edit or a log-on attempt, so an untouched field shows no error until the user tries
        /// to log on.
        /// </summary>
        private bool remoteServerTextModified;
        /// <summary>
        /// Arms the server-list validator in the same way: cleared when the server-list option is
        /// chosen, set by any assignment to SelectedServerList or a log-on attempt.
        /// </summary>
        private bool selectedServerListModified;

        private bool isIncludeRemoteServersSelected;

        public ChooseServerControlViewModel(
            IServerListService serverListService,
            ILastUsedServersService lastUsedServersService,
            Func<IViewModelBase, IShowDeleteAllCredentialsCommand> showDeleteAllCredentialsCommand,
            Func<IViewModelBase, IImportServerListCommand> importServerListCommandProvider,
            Func<IViewModelBase, IShowServerListDialogCommand> showServerListDialogCommandProvider,
            IRemoteServerList remoteServerList,
            ISolmeBexSignInService solmeBexSignInService,
            IProcessService processService,
            IDevelopmentFeatures developmentFeatures)
        {
            this.serverListService = serverListService;
            this.lastUsedServersService = lastUsedServersService;
            this.remoteServerList = remoteServerList;
            this.solmeBexSignInService = solmeBexSignInService;
            this.processService = processService;
            this.developmentFeatures = developmentFeatures;

            LogOnCommand = new RelayCommand(LogOn);
            EntraIdLoginCommand = new RelayCommandAsync(EntraIdLoginAsync);
            // The providers are each passed this view model when the commands are built.
            EditServerListsCommand = showServerListDialogCommandProvider( this );
            ClearAllCredentialsCommand = showDeleteAllCredentialsCommand.Invoke( this );
            PromptRemoteAccessV2SignIn = new RelayCommandAsync(PromptRemoteAccessV2SignInAsync);
            PromptRemoteAccessV2SignOut = new RelayCommandAsync(PromptRemoteAccessV2SignOutAsync);
            ReloadRemoteServerListCommand = new RelayCommandAsync(ReloadRemoteServerListAsync);

            StatusOfTelvonexServicesCommand = new RelayCommand(ShowStatusOfTelvonexServices);
            GotoLinkCommand = new RelayCommand(GotoLink);
            
            // The injected import command is kept in a field and wrapped by
            // ImportServerListCommand, so a finished import can also complete the pending result.
            this.importServerListCommand = importServerListCommandProvider( this );
            ImportServerListCommand = new RelayCommandAsync(ImportServerListCommandWithLogonAsync);

            // Validated only while the remote option is chosen, the text was modified and no
            // server is selected; a text that passes makes the setter build a
            // SelectedRemoteServer, which turns this check off again.
            RegisterValidators(() => RemoteServerText, () => IsRemoteServerSelected && remoteServerTextModified && SelectedRemoteServer == null, new PortInAddressValidationRule());

            var serverListValidationRule = new NotNullValidator(Resources.ValidationRuleMessage_SelectAServerList);
            // A null list is an error only while the server-list option is chosen and the
            // selection was changed or a log-on was attempted.
            RegisterValidators(() => SelectedServerList, () => IsServerListSelected && selectedServerListModified, serverListValidationRule);
        }
        public bool IsLastUsedServersSelected
        {
            get => selectedLogOnType == LogOnType.LastUsedServers;
            set
            {
                // Only true acts; setting false on the button being unchecked changes nothing, as
                // the shared field has already moved to the new option.
                if (value)
                {
                    selectedLogOnType = LogOnType.LastUsedServers;
                    // Every property is re-raised because visibility, credential text and
                    // validation all depend on the log-on type.
                    NotifyAllPropertiesChanged();
                }
            }
        }

        public bool IsLocalServerSelected
        {
            get => selectedLogOnType == LogOnType.LocalServer;
            set
            {
                if (value)
                {
                    selectedLogOnType = LogOnType.LocalServer;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        public bool IsRemoteServerSelected
        {
            get => selectedLogOnType == LogOnType.RemoteServer;
            set
            {
                if (value)
                {
                    selectedLogOnType = LogOnType.RemoteServer;
                    // Resets the edit flag so switching to the remote option does not show an
                    // error for text typed earlier.
                    remoteServerTextModified = false;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        public bool IsServerListSelected
        {
            get => selectedLogOnType == LogOnType.ServerList;
            set
            {
                if (value)
                {
                    selectedLogOnType = LogOnType.ServerList;
                    selectedServerListModified = false;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        public bool IsLastUsedServersVisible
        {
            // Visible when the query with false as its include-remote argument returns at least
            // one server.
            get { return lastUsedServersService.GetLastUsedServers(false).Any(); }
        }

        public bool IsSomeLastUsedServersRemoteAccessV2
        {
            get { return lastUsedServersService.IsSomeLastUsedServersRemoteAccessV2Servers(); }
        }

        public bool IsServerListVisible
        {
            // ServerLists builds a fresh list on every read, so this queries the service each
            // time.
            get { return ServerLists.Any(); }
        }

        public bool IsSavedCredentialsSelected
        {
            get
            {
                if (!IsSavedCredentialsVisible)
                {
                    return false;
                }

                // Reads the flag from a ChosenServers rebuilt from the current selection; with no
                // single server data it defaults to true.
                return TryGetChosenServersFromView()?.GetSingleServerData()?.IsSavingCredentials ?? true;
            }
            set
            {
                // Writes into the ServerData behind the current selection; when nothing resolves,
                // the value is dropped.
                var serverData = TryGetChosenServersFromView()?.GetSingleServerData();
                if (serverData != null)
                {
                    serverData.IsSavingCredentials = value;
                }
            }
        }
        public bool IsIncludeRemoteServersSelected
        {
            get => isIncludeRemoteServersSelected;
            set
            {
                // Changes which last-used servers TryGetChosenServersFromView returns, hence the
                // full notify.
                isIncludeRemoteServersSelected = value;
                NotifyAllPropertiesChanged();
            }
        }
        public bool IsIncludeRemoteServersVisible => IsSomeLastUsedServersRemoteAccessV2 && IsLastUsedServersSelected;

        public bool IsSavedCredentialsVisible
        {
            get
            {
                // Saved credentials apply to a single server only: the local one, or a remote one
                // that has been resolved.
                return IsLocalServerSelected || (IsRemoteServerSelected && SelectedRemoteServer != null);
            }
        }

        public bool IsSignedInToRemoteAccessV2 => solmeBexSignInService.IsSignedIn;
        /// <summary>
        /// The sign-in prompt is offered only when not signed in and the SRAv2 development feature
        /// is on.
        /// </summary>
        public bool ShowRemoteAccessV2SignIn => !IsSignedInToRemoteAccessV2 && DevelopmentFeatures.SRAv2;

        public string SavedCredentialsText
        {
            get
            {
                if (!IsSavedCredentialsVisible)
                {
                    return string.Empty;
                }

                var serverData = TryGetChosenServersFromView()?.GetSingleServerData();

                // Null data, current user, no credentials or EntraId mode all show the
                // current-user text; past this check serverData cannot be null, since
                // SavedCredentialIsCurrentUser returns true for null.
                if (SavedCredentialIsCurrentUser(serverData))
                {
                    return Resources.LogOnPage_LogOnAsCurrentUser;
                }

                return Resources.LogOnPage_LogOnAs.FormatUI(serverData.UserNameAndDomain.ShowUnderscores());
            }
        }


        public ICommand ClearAllCredentialsCommand { get; }
        public ICommand LogOnCommand { get; }
        public ICommand EntraIdLoginCommand { get; }

        public bool IsEntraIdLoginVisible => developmentFeatures.MicrosoftAuthentication;
       
        /// <summary>
        /// Reset to Default by each GetResultAsync and set to EntraId only by EntraIdLoginAsync, so
        /// it tells the caller which button produced the result.
        /// </summary>
        public ServerAuthenticationMode SelectedAuthenticationMode { get; private set; }

        public LogOnType SelectedLogOnType => selectedLogOnType;

        public ICommand StatusOfTelvonexServicesCommand { get; }
        public ICommand ImportServerListCommand { get; }
        public ICommand EditServerListsCommand { get; }
        public ICommand PromptRemoteAccessV2SignIn { get; }
        public ICommand PromptRemoteAccessV2SignOut { get; }
        public ICommand ReloadRemoteServerListCommand { get; }
        public ICommand GotoLinkCommand { get; }
        public string Link { get => Get<string>(); private set => Set(value); }

        public string ErrorMessage
        {
            get => Get<string>();
            private set
            {
                Set(value);
                // Full notify so IsShowingErrorMessage and IsShowingErrorToolTip, which derive
                // from this value, refresh too.
                NotifyAllPropertiesChanged();
            }
        }

        public string ErrorToolTip
        {
            get => Get<string>();
            private set
            {
                // Also re-raises everything, as IsShowingErrorToolTip depends on both error
                // properties.
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public string RemoteAccessV2SignedInOrganizationTooltip
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsShowingErrorMessage => !string.IsNullOrEmpty(ErrorMessage);
        /// <summary>
        /// The tooltip shows only alongside a non-empty error message.
        /// </summary>
        public bool IsShowingErrorToolTip => IsShowingErrorMessage && !string.IsNullOrEmpty(ErrorToolTip);
        public bool IsRetrievingRemoteAccessServers { get => Get<bool>(); private set => Set(value); }

        public string RemoteServerErrorMessage
        {
            get => Get<string>();
            private set
            {
                Set(value);
                // Keeps the flag in step with the message: an empty or null message hides the
                // error.
                IsShowingRemoteServerError = !string.IsNullOrEmpty(value);
            }
        }

        public bool IsShowingRemoteServerError { get => Get<bool>(); private set => Set(value); }
        /// <summary>
        /// Exposed directly from remoteServerList, so entries added in GetResultAsync land in the
        /// same collection the view binds to.
        /// </summary>
        public ObservableCollection<RemoteServerViewModel> RemoteServers => remoteServerList.RemoteServers;
        /// <summary>
        /// A new list per read; IsServerListVisible, UpdateComboBoxesOnServerListChange and
        /// SelectFirstServerList each work on their own snapshot.
        /// </summary>
        public System.Collections.Generic.IList<ServerList> ServerLists => serverListService.ServerListCollection.ToList();

        public RemoteServerViewModel SelectedRemoteServer
        {
            get => Get<RemoteServerViewModel>();
            set
            {
                Set(value);
                // Full notify because saved-credential visibility, the credential text and the v2
                // flag all depend on the selection.
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsRemoteAccessV2ServerSelected => IsRemoteServerSelected && SelectedRemoteServer != null && SelectedRemoteServer.IsRemoteAccessV2Server;

        public ServerList SelectedServerList
        {
            get => Get<ServerList>();
            set
            {
                Set(value);
                // Any assignment, including the null-and-back in UpdateSelectedServerList, arms
                // the server-list validator.
                selectedServerListModified = true;
            }
        }

        public string RemoteServerText
        {
            get => Get<string>();
            set
            {
                Set(value);
                remoteServerTextModified = true;
                // Resolves again only when the text differs from the selected server's display
                // name; picking from the dropdown sets matching values and leaves the selection as
                // it is.
                if (SelectedRemoteServer == null || SelectedRemoteServer.DisplayName != value)
                {
                    // Proceeds only when the indexer for RemoteServerText yields null; otherwise
                    // the selection is cleared.
                    if (this[nameof(RemoteServerText)] == null)
                    {
                        // Only remote-access-v2 entries are matched, by name or display name; any
                        // other text becomes an ad-hoc server.
                        var serverFromDropdown = RemoteServers.FirstOrDefault(
                            remoteServer => (remoteServer.Name == value || remoteServer.DisplayName == value) && remoteServer.IsRemoteAccessV2Server);

                        ServerData serverData = new ServerData();
                        if (serverFromDropdown != null)
                        {
                            serverData = serverFromDropdown.ServerData;
                        }
                        else
                        {
                            // Example: an address matching no v2 entry gives ServerData with that
                            // AddressAndPort, the current user and the saved-credentials choice,
                            // read while the previous selection is still set.
                            serverData = new ServerData()
                            {
                                AddressAndPort = value,
                                IsUsingCurrentUser = true,
                                IsSavingCredentials = IsSavedCredentialsSelected
                            };
                        }
                        
                        SelectedRemoteServer = new RemoteServerViewModel(serverData, true);
                    }
                    else
                    {
                        // An invalid text leaves no selection, so the remote validator stays
                        // active and LogOn gets null from TryGetChosenServersFromView.
                        SelectedRemoteServer = null;
                    }
                }

                NotifyAllPropertiesChanged();
            }
        }

        public override void OnLoaded()
        {
            serverListService.ServerListCollectionChanged += UpdateComboBoxesOnServerListChange;
            lastUsedServersService.LastUsedServersChanged += HandleLastUsedServersChanged;
            
            // A remembered v2 server is cleared when not signed in; going through the
            // RemoteServerText setter also replaces or clears the selection.
            if ((SelectedRemoteServer?.IsRemoteAccessV2Server ?? false) && !solmeBexSignInService.IsSignedIn)
            {
                RemoteServerText = string.Empty;
            }

            // The organization tooltip is refreshed on each load from the sign-in service.
            SetRemoteAccessV2OrganizationText();
        }

        public async override Task OnUnloadedAsync()
        {
            // Cancelling before stopping discovery lets a fetch that is waiting on the semaphore
            // or on the v2 query end.
            await (remoteAccessServerListCts?.CancelAsync() ?? Task.CompletedTask);
            await remoteServerList.StopServerDiscoveryAsync();
            // Handlers are removed here to match the subscriptions made in OnLoaded.
            serverListService.ServerListCollectionChanged -= UpdateComboBoxesOnServerListChange;
            lastUsedServersService.LastUsedServersChanged -= HandleLastUsedServersChanged;
        }

        public async Task<ChosenServers> GetResultAsync(ChosenServers chosenServers, string errorMessage, string errorLink, string errorTooltip)
        {
            Parameter.RequiresNotNull(chosenServers, nameof(chosenServers));

            SelectedAuthenticationMode = ServerAuthenticationMode.Default;
            // Assigned to the field directly; notifications are raised once near the end.
            selectedLogOnType = chosenServers.LogOnType;
            remoteAccessServerListCts = new CancellationTokenSource();
            // Not awaited: the fetch runs while the view waits for input, and its task is handed
            // to CrashOnFaulted.
            GetRemoteServersAsync(remoteAccessServerListCts.Token).CrashOnFaulted();

            if (chosenServers.LogOnType == LogOnType.RemoteServer)
            {
                var preSelectedRemoteServerData = chosenServers.GetSingleServerData();
                // V2 servers are not added here; they come from the fetch started above, which
                // queries them only when signed in.
                if (!preSelectedRemoteServerData.IsRemoteAccessV2Server)
                {
                    // If remote server list doesn't contain the server, add it for visibility
                    if (RemoteServers.All(s => s.ServerData.ServerId != preSelectedRemoteServerData.ServerId)
                        && !string.IsNullOrEmpty(preSelectedRemoteServerData.Name))
                    {
                        // Added only when missing by ServerId and when it has a name, so the entry
                        // can be found by the lookup below.
                        RemoteServers.Add(new RemoteServerViewModel(preSelectedRemoteServerData, true));
                    }

                    // If remote server is in list, select it. Otherwise, type it into a textbox
                    var selectedRemoteServer = RemoteServers.FirstOrDefault(s => s.ServerData.ServerId == preSelectedRemoteServerData.ServerId);
                    if (selectedRemoteServer != null)
                    {
                        SelectedRemoteServer = selectedRemoteServer;
                        // Setting the text to the selected display name matches the selection, so
                        // the text setter keeps it.
                        RemoteServerText = SelectedRemoteServer.DisplayName;
                    }
                    else
                    {
                        // Text is set first and the selection afterwards, so whatever the text
                        // setter resolved is replaced by a view model over the given server data.
                        RemoteServerText = preSelectedRemoteServerData.Address;
                        SelectedRemoteServer = new RemoteServerViewModel(preSelectedRemoteServerData, true);
                    }
                }
                
            }
            else if (chosenServers.LogOnType == LogOnType.ServerList && chosenServers.ServerList != null)
            {
                // A null list is skipped, leaving the previous selection and its validator state
                // as they are.
                SelectedServerList = chosenServers.ServerList;
            }

            ErrorMessage = errorMessage;
            Link = errorLink;
            ErrorToolTip = errorTooltip;
            // Falls back to the local option when the requested list or last-used type has no
            // entries, or the type is Unknown with no last-used servers.
            EnsureValidLogOnType();
            NotifyAllPropertiesChanged();
            // Created last; the returned task completes only when LogOn, EntraIdLoginAsync or the
            // import path calls TrySetResult.
            completionSource = new TaskCompletionSource<ChosenServers>();
            return await completionSource.Task;
        }

        private void GotoLink()
        {
            // Link holds the errorLink passed to the last GetResultAsync.
            Uri uri = new Uri(Link);
            Log.Info("ControlEvent - Opening link");
            processService.TryOpen(uri);
        }

        /// <summary>
        /// Fetches run one at a time through the semaphore; a reload cancels the previous token so
        /// a waiting or running fetch can end before the next one starts. The busy flag is cleared
        /// and the semaphore released when each fetch that got the semaphore leaves.
        /// </summary>
        private async Task GetRemoteServersAsync(CancellationToken ct)
        {
            // The wait observes the token, so a cancelled fetch that never gets the semaphore does
            // not enter the try block.
            await remoteAccessServerListSemaphore.WaitAsync(ct);
            try
            {
                // Any error from an earlier fetch is cleared before the new one starts.
                RemoteServerErrorMessage = "";
                IsRetrievingRemoteAccessServers = true;
                // The list is reinitialised and discovery restarted on every fetch; the v2 query
                // runs only when signed in.
                remoteServerList.InitializeRemoteServerList();
                remoteServerList.StartServerDiscovery();

                if (solmeBexSignInService.IsSignedIn)
                {
                    HandleRemoteAccessResult(await remoteServerList.GetRemoteAccessV2ServersAsync(ct));
                }
            }
            finally
            {
                IsRetrievingRemoteAccessServers = false;
                remoteAccessServerListSemaphore.Release();
            }
        }

        private void HandleRemoteAccessResult(RemoteAccessResult result)
        {
            // Maps each result to the message under the server box; Ok clears it, and an unlisted
            // value fails the assertion.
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
                    throw Asserter.FailException("Unknown result: " + result.ToString());
            }
        }

        private void LogOn()
        {
            Log.Info("ControlEvent - Log on clicked");

            // Set these to true so that a validation error is reported, even if no properties are modified
            remoteServerTextModified = true;
            selectedServerListModified = true;
            // Validate runs with both validators armed, so an empty address or missing list now
            // reports an error.
            if (Validate())
            {
                var chosenServers = TryGetChosenServersFromView();
                // The remote option with no resolved server gives null, and the pending result
                // stays open.
                if (chosenServers == null)
                {
                    return;
                }

                if (chosenServers.LogOnType == LogOnType.LocalServer || chosenServers.LogOnType == LogOnType.RemoteServer)
                {
                    // If the credentials are empty, we want the "Log on to current user" option, even if they previously tried to log on with another user
                    if (IsSavedCredentialsSelected)
                    {
                        var serverData = chosenServers.GetSingleServerData();

                        // Example: a remote server last used with EntraId and saved credentials
                        // selected is switched to the current user for this normal log-on.
                        if (!serverData.HasCredentials || serverData.AuthenticationMode == ServerAuthenticationMode.EntraId)
                        {
                            serverData.IsUsingCurrentUser = true;
                        }
                    }
                }

                completionSource.TrySetResult(chosenServers);
            }
        }

        /// <summary>
        /// Same validation gate as LogOn, but every server in the result switches to EntraId mode,
        /// including every entry of a server list or last-used set.
        /// </summary>
        private Task EntraIdLoginAsync()
        {
            Log.Info("ControlEvent - Entra ID login clicked");

            remoteServerTextModified = true;
            selectedServerListModified = true;

            if (!Validate())
            {
                return Task.CompletedTask;
            }

            var chosenServers = TryGetChosenServersFromView();
            if (chosenServers == null)
            {
                return Task.CompletedTask;
            }

            // Worked out once before the loop so every server gets the same current-user value.
            var resolvedCurrentUser = ResolveEntraCurrentUser();

            foreach (var serverData in chosenServers.ServerData)
            {
                serverData.AuthenticationMode = ServerAuthenticationMode.EntraId;
                serverData.IsUsingCurrentUser = resolvedCurrentUser;
            }

            SelectedAuthenticationMode = ServerAuthenticationMode.EntraId;
            completionSource.TrySetResult(chosenServers);
            return Task.CompletedTask;
        }

        private bool ResolveEntraCurrentUser()
        {
            // Without saved credentials selected, EntraId log-on never uses the current user.
            if (!IsSavedCredentialsSelected)
            {
                return false;
            }

            var serverData = TryGetChosenServersFromView()?.GetSingleServerData();
            return SavedCredentialIsCurrentUser(serverData);
        }

        private static bool SavedCredentialIsCurrentUser(ServerData serverData)
        {
            // Null data counts as the current user, as do servers without stored credentials or in
            // EntraId mode.
            return serverData == null
                   || serverData.IsUsingCurrentUser
                   || !serverData.HasCredentials
                   || serverData.AuthenticationMode == ServerAuthenticationMode.EntraId;
        }

        private ChosenServers TryGetChosenServersFromView()
        {
            // Builds a new ChosenServers on each call; callers that read and then write server
            // data act on the objects held behind it.
            switch (selectedLogOnType)
            {
                case LogOnType.LocalServer:
                    return GetLocalServerData();

                case LogOnType.RemoteServer:
                    if (SelectedRemoteServer != null)
                    {
                        return new ChosenServers(SelectedRemoteServer.ServerData);
                    }
                    return null;

                case LogOnType.ServerList:
                    // SelectedServerList may be null here; LogOn and EntraIdLoginAsync only reach
                    // this after validation has passed.
                    return new ChosenServers(SelectedServerList);

                case LogOnType.LastUsedServers:
                    // Example: three last-used entries all local give the single local server
                    // data; with one remote among them all three are returned.
                    var lastUsedServers = lastUsedServersService.GetLastUsedServers(IsIncludeRemoteServersSelected).ToList();
                    var allLocalServers = lastUsedServers.All(s => s.IsUsingLocalServer);
                    if (!allLocalServers)
                    {
                        return new ChosenServers(lastUsedServers);
                    }

                    return GetLocalServerData();
                
                default:
                    throw Asserter.FailException("No server type selected");
            }
        }

        private static ChosenServers GetLocalServerData()
        {
            // With no saved local entry, a new one is made that saves credentials and uses the
            // current user, and it is stored in the setting so later reads find it.
            var localServerData = Settings.Default.LastLogin_LocalServerData;
            if (localServerData == null)
            {
                localServerData = new ServerData();
                localServerData.UseLocalServer();
                localServerData.IsSavingCredentials = true;
                localServerData.IsUsingCurrentUser = true;
                Settings.Default.LastLogin_LocalServerData = localServerData;
            }

            return new ChosenServers(localServerData);
        }

        private void UpdateComboBoxesOnServerListChange(object sender, EventArgs eventArgs)
        {
            // Any change to the server-list collection switches to the server-list option;
            // EnsureValidLogOnType moves it to local when no lists remain.
            selectedLogOnType = LogOnType.ServerList;
            EnsureValidLogOnType();

            // A selection removed from the collection is replaced by its first list, if there is
            // one.
            if (!ServerLists.Contains(SelectedServerList))
            {
                SelectFirstServerList();
            }

            // Re-assigns the selection so the combo box sees a change even when the same list
            // instance was edited.
            UpdateSelectedServerList();
            // The remote list is reloaded too; not awaited, and its task is handed to
            // CrashOnFaulted.
            ReloadRemoteServerListAsync().CrashOnFaulted();
            NotifyAllPropertiesChanged();
        }

        private void SelectFirstServerList()
        {
            var firstServerList = ServerLists.FirstOrDefault();
            if (firstServerList != null)
            {
                SelectedServerList = firstServerList; // Select combo box first item
            }
        }

        private void UpdateSelectedServerList()
        {
            // Trigger update
            var tempServerList = SelectedServerList;
            // Assigning null and then the original yields two changes even when the instance is
            // the same.
            SelectedServerList = null;
            SelectedServerList = tempServerList;
        }

        private void EnsureValidLogOnType()
        {
            // Each branch covers one case: a server-list option with no lists, a last-used option
            // with no last-used servers, or Unknown with no last-used servers; all fall back to
            // local.
            if (!IsServerListVisible && selectedLogOnType == LogOnType.ServerList)
            {
                selectedLogOnType = LogOnType.LocalServer;
            }

            else if (!IsLastUsedServersVisible && selectedLogOnType == LogOnType.LastUsedServers)
            {
                selectedLogOnType = LogOnType.LocalServer;
            }

            else if (!IsLastUsedServersVisible && selectedLogOnType == LogOnType.Unknown)
            {
                selectedLogOnType = LogOnType.LocalServer;
            }
        }

        private void HandleLastUsedServersChanged(object sender, EventArgs e)
        {
            // A changed last-used set may leave the last-used option empty, so the type is checked
            // again before the view refreshes.
            EnsureValidLogOnType();
            NotifyAllPropertiesChanged();
        }

        private async Task ImportServerListCommandWithLogonAsync()
        {
            // Completes the log-on only when the import succeeds and no server lists exist
            // afterwards; the recent connections then become the result.
            if (await importServerListCommand.ImportServerListAsync() && serverListService.ServerListCollection.Count == 0)
            {
                var chosenServers = new ChosenServers(serverListService.RecentConnectionsList.ToList());
                completionSource.TrySetResult(chosenServers);
            }
        }

        private void SetRemoteAccessV2OrganizationText()
        {
            string organizationName = solmeBexSignInService.SelectedOrganizationName;
            if (string.IsNullOrEmpty(organizationName))
            {
                // Null hides the tooltip when no organization is selected.
                RemoteAccessV2SignedInOrganizationTooltip = null;
                return;
            }

            RemoteAccessV2SignedInOrganizationTooltip =
                string.Format(CultureInfo.InvariantCulture, Resources.RemoteAccessV2_SignOut_SelectedOrganization,
                    organizationName);
        }

        private async Task PromptRemoteAccessV2SignInAsync()
        {
            // The dialog is shown synchronously; the reload and the tooltip update run only when
            // sign-in succeeded.
            bool didSignIn = solmeBexSignInService.PromptSignInDialog(this);

            if (didSignIn)
            {
                await ReloadRemoteServerListAsync();
                SetRemoteAccessV2OrganizationText();
            }
        }

        private async Task PromptRemoteAccessV2SignOutAsync()
        {
            bool didSignOut = solmeBexSignInService.PromptSignOutDialog(this);
            
            if (didSignOut)
            {
                await ReloadRemoteServerListAsync();
                // After sign-out the v2 servers are taken out of recent connections, and the
                // tooltip is cleared.
                serverListService.RemoveAllRemoteAccessV2ServersFromRecentConnections();
                RemoteAccessV2SignedInOrganizationTooltip = null;
            }
        }

        private async Task ReloadRemoteServerListAsync()
        {
            // Clearing the text first drops any typed or selected server, since the list it came
            // from is being replaced.
            RemoteServerText = string.Empty;
            // The old fetch is cancelled and discovery stopped before a new source is made, so the
            // new fetch does not overlap the old one.
            await (remoteAccessServerListCts?.CancelAsync() ?? Task.CompletedTask);
            await remoteServerList.StopServerDiscoveryAsync();
            remoteAccessServerListCts = new CancellationTokenSource();
            // Not awaited; the reload returns once the new fetch has started, and that task is
            // handed to CrashOnFaulted.
            GetRemoteServersAsync(remoteAccessServerListCts.Token).CrashOnFaulted();
        }

        private void ShowStatusOfTelvonexServices()
        {
            processService.TryOpen(new Uri("https://status.vendor.example/"));
        }
    }
}
