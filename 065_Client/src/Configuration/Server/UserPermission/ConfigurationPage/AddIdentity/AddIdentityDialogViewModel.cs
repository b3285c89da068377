/*
 * Searches the users and groups known to the selected server and returns the ones the user picks.
 * OnLoaded syncs with the server already selected and then follows selection and connection-state
 * events. A connected server triggers a domain-info request, which decides which scope radio
 * buttons are shown, falls back to a valid scope and then runs a search. Typing into SearchText
 * waits out a 300 ms debounce before searching, and every search cancels the one before it through
 * tokenSource. OnOk turns the selected rows into IdentityViewModel entries in Result, and
 * OnUnloaded unsubscribes and cancels both token sources.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.Text.FormattingTools;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserSearch;
using Telvonex.Core.Threading.CrashOnFaulted;
using System.Collections.Generic;
using Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels;
using Client.Configuration.Server.UserPermission.Data;
using Client.Configuration.Server.UserPermission.Private;
using Client.Common.Telemetering;
using Telvonex.UI.Telemetry;
using IUserSearchFacade = WindowsClientApi.Common.UserSearch.IUserSearchFacade;
using Client.Common.UI.Controls.ServerSelection;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.AddIdentity
{
    public class AddIdentityDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Each SearchText change restarts this wait, so only the last change within 300 ms leads
        /// to a search.
        /// </summary>
        private static readonly TimeSpan SearchDebounceDelay = TimeSpan.FromMilliseconds(300);
        private readonly IUserSearchFacade userSearchFacade;
        private readonly IViewService viewService;
        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// Cancels the running search; it is replaced by PrepareSearchAsync, cancelled on a server
        /// change and cleared on unload.
        /// </summary>
        private CancellationTokenSource tokenSource;
        /// <summary>
        /// The pending debounce wait; it is swapped atomically so a newer keystroke can cancel the
        /// older wait.
        /// </summary>
        private CancellationTokenSource debounceCts;
        /// <summary>
        /// Set when a search starts and used to log the elapsed time when results or a
        /// too-many-items error arrive.
        /// </summary>
        private DateTime startUserSearchDateTime;

        public AddIdentityDialogViewModel(IUserSearchFacade userSearchFacade,
            IServerInformationService serverInformationService, IViewService viewService,
            IConfigServerSelectionControlViewModel serverSelection)
        {
            this.userSearchFacade = userSearchFacade;
            this.serverInformationService = serverInformationService;
            this.viewService = viewService;
            ServerSelection = serverSelection;
            Result = new List<IdentityViewModel>();
            Identities = new ConcurrentObservableCollection<AuthorizationRuleDO>();
            SelectedIdentities = new ObservableCollection<object>();
            Scope = DomainScope.LocalServer;
            WarningMessage = null;
            IsShowingGroups = true;
            IsShowingUsers = true;
            // The refresh command searches at once, without the debounce that typing goes through.
            RefreshIdentitiesCommand = new RelayCommandAsync(UpdateIdentitiesAsync);
        }

        public ICommand RefreshIdentitiesCommand { get; }

        public string WarningMessage
        {
            get => Get<string>();
            set => Set(value);
        }

        public ServerInformation ServerInformation
        {
            get => Get<ServerInformation>();
            set => Set(value);
        }

        public IConfigServerSelectionControlViewModel ServerSelection
        {
            get => Get<IConfigServerSelectionControlViewModel>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<AuthorizationRuleDO> Identities
        {
            get => Get<IConcurrentObservableCollection<AuthorizationRuleDO>>();
            set => Set(value);
        }

        public DomainScope Scope
        {
            get => Get<DomainScope>();
            set => Set(value);
        }

        public string LocalServerName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string DomainName
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsSearching
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ObservableCollection<object> SelectedIdentities
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);
        }

        public bool IsServerConnected
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsShowingUsers
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsShowingGroups
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsShowingDomainRadioButtons
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsShowingEntraRadioButton
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string EntraName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string SearchText
        {
            get => Get<string>();
            set
            {
                Set(value);
                // Every keystroke starts a debounced search; the task is not awaited but handed to
                // CrashOnFaulted.
                DebouncedUpdateIdentitiesAsync().CrashOnFaulted();
            }
        }

        /// <summary>
        /// Filled only by OnOk, one entry per selected identity.
        /// </summary>
        public IList<IdentityViewModel> Result { get; }

        public override void OnLoaded()
        {
            // The handler is called directly first, so the dialog reflects the server selected
            // before the events were attached.
            OnServerSelectionChanged(this, new ServerSelectionChangedEventArgs(ServerSelection.SelectedServerId));
            ServerSelection.ServerSelectionChanged += OnServerSelectionChanged;
            ServerSelection.SelectedServerConnectionStateChanged += OnServerStatusChanged;
        }

        public override void OnUnloaded()
        {
            ServerSelection.ServerSelectionChanged -= OnServerSelectionChanged;
            ServerSelection.SelectedServerConnectionStateChanged -= OnServerStatusChanged;
            // Exchange takes the source and leaves null in the field in one step, so a later
            // debounce call finds null rather than a disposed source.
            var oldDebounce = Interlocked.Exchange(ref debounceCts, null);
            oldDebounce?.Cancel();
            oldDebounce?.Dispose();
            var oldCts = Interlocked.Exchange(ref tokenSource, null);
            oldCts?.Cancel();
            oldCts?.Dispose();
        }

        protected override bool OnOk()
        {
            // Items are cast to AuthorizationRuleDO; any other item type would throw
            // InvalidCastException here.
            foreach (var item in SelectedIdentities)
            {
                // item types added to SelectionIdentities is of: AuthorizationRuleDO
                var dto = DtoDOConverter.ConvertToAuthorizationDto((AuthorizationRuleDO)item);
                var access = new IdentityViewModel(dto, ServerInformation);
                Result.Add(access);
            }

            return true;
        }

        private void OnServerSelectionChanged(object sender,
            ServerSelectionChangedEventArgs serverSelectionChangedEventArgs)
        {
            // Cancelling stops results of the old server's search from landing in the list of the
            // new one.
            tokenSource?.Cancel();
            Identities.Clear();
            // Unknown blocks UpdateIdentitiesAsync until domain info arrives, and because Unknown
            // never counts as available, HandleServerInfoResult always picks Entra, then Domain,
            // then LocalServer for a newly selected server.
            Scope = DomainScope.Unknown;

            ServerInformation = serverInformationService.TryGetServerInformation(
                serverSelectionChangedEventArgs.SelectedServerId);
            // The resource prefix is unescaped so escape sequences in it become real characters;
            // without server information the generic server name is used instead.
            LocalServerName = StringFormat.CurrentCulture(
                Regex.Unescape(Properties.Resources.AddUserDialog_LocalServerName_Prefix),
                ServerInformation?.Name ?? Properties.Resources.Server);

            var serverConnectionState =
                serverInformationService.GetConnectionState(serverSelectionChangedEventArgs.SelectedServerId);
            UpdateFromNewServer(serverConnectionState);
        }

        /// <summary>
        /// Only the Connected state fetches domain info; any other state clears the list and shows
        /// the no-contact warning.
        /// </summary>
        private void UpdateFromNewServer(ServerConnectionState serverConnectionState)
        {
            if (serverConnectionState == ServerConnectionState.Connected)
            {
                IsServerConnected = true;
                UpdateDomainInfoAsync().CrashOnFaulted();
            }
            else
            {
                ResetState();
            }
        }

        private void OnServerStatusChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            UpdateFromNewServer(e.NewConnectionState);
        }

        /// <summary>
        /// Puts the dialog back into its disconnected look: no scope, no radio buttons, no search
        /// running.
        /// </summary>
        private void ResetState()
        {
            Identities.Clear();
            IsServerConnected = false;
            IsShowingDomainRadioButtons = false;
            IsShowingEntraRadioButton = false;
            IsSearching = false;
            Scope = DomainScope.Unknown;
            WarningMessage = Properties.Resources.AddUserDialog_NoContact;
        }

        private async Task UpdateDomainInfoAsync()
        {
            try
            {
                // If this fails, the warning is only logged and no search runs while Scope is
                // still Unknown.
                var serverDomainInfo = await userSearchFacade.GetServerDomainInfoAsync((ServerIdDto)ServerSelection.SelectedServerId);
                HandleServerInfoResult(serverDomainInfo);
            }
            catch (Exception x) when (x.IsNotFatal())
            {
                Log.Warn("Could not get server domain info {0}", x);
            }
        }

        /// <summary>
        /// Sets which scope radio buttons are shown, replaces a scope the server cannot serve, then
        /// starts a search.
        /// </summary>
        private void HandleServerInfoResult(ServerDomainInfoDto info)
        {
            if (info.IsEntraConfigured)
            {
                EntraName = StringFormat.CurrentCulture(
                    Properties.Resources.AddUserDialog_Entra);
                IsShowingEntraRadioButton = true;
            }
            else
            {
                IsShowingEntraRadioButton = false;
            }

            if (!string.IsNullOrEmpty(info.DomainName))
            {
                DomainName = StringFormat.CurrentCulture(
                    Regex.Unescape(Properties.Resources.AddUserDialog_DomainName_Prefix), info.DomainName);
                IsShowingDomainRadioButtons = true;
            }
            else
            {
                // Without a domain the label shows "-" and the domain radio buttons are hidden.
                DomainName = StringFormat.CurrentCulture(
                    Regex.Unescape(Properties.Resources.AddUserDialog_DomainName_Prefix), "-");
                IsShowingDomainRadioButtons = false;
            }

            // A scope that is still valid is kept; for example Domain with an empty DomainName
            // moves to Entra if it is configured, otherwise to LocalServer.
            if (!IsScopeAvailableOnServer(info))
            {
                if (info.IsEntraConfigured)
                {
                    Scope = DomainScope.Entra;
                }
                else if (!string.IsNullOrEmpty(info.DomainName))
                {
                    Scope = DomainScope.Domain;
                }
                else
                {
                    Scope = DomainScope.LocalServer;
                }
            }

            UpdateIdentitiesAsync().CrashOnFaulted();
        }

        /// <summary>
        /// LocalServer is always available; Unknown and any other value count as unavailable.
        /// </summary>
        private bool IsScopeAvailableOnServer(ServerDomainInfoDto info)
        {
            switch (Scope)
            {
                case DomainScope.LocalServer:
                    return true;
                case DomainScope.Domain:
                    return !string.IsNullOrEmpty(info.DomainName);
                case DomainScope.Entra:
                    return info.IsEntraConfigured;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Each call installs a new source and cancels the previous one, which ends the older
        /// Task.Delay so that call returns without searching. Keystrokes at 0 ms and 100 ms
        /// therefore give one search at about 400 ms. If the previous source was already disposed,
        /// this call returns without searching.
        /// </summary>
        private async Task DebouncedUpdateIdentitiesAsync()
        {
            var current = new CancellationTokenSource();
            var previous = Interlocked.Exchange(ref debounceCts, current);

            if (previous != null)
            {
                try
                {
                    await previous.CancelAsync();
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                previous.Dispose();
            }

            try
            {
                await Task.Delay(SearchDebounceDelay, current.Token);
            }
            catch (OperationCanceledException)
            {
                return;
            }

            // After the wait a full search runs, which itself cancels any search still running.
            await UpdateIdentitiesAsync();
        }

        /// <summary>
        /// Searches only while connected and with a known scope. The token source is captured
        /// locally after PrepareSearchAsync, so a newer search replacing the field does not change
        /// the token this call uses; a null field, as left by OnUnloaded, ends the call.
        /// </summary>
        private async Task UpdateIdentitiesAsync()
        {
            if (!IsServerConnected || Scope == DomainScope.Unknown)
                return;

            await PrepareSearchAsync();

            if (tokenSource is not { } cts)
                return;

            var criteriaDto = CreateSearchCriteria();

            try
            {
                // Each known failure becomes a warning or message box and ends the busy state; a
                // cancelled search shows nothing and leaves IsSearching as it is.
                var task = userSearchFacade.SearchIdentityAsync(criteriaDto, cts.Token);
                var result = await task;
                HandleSearchResult(result.ToList());

                IsSearching = false;
            }
            catch (SearchDtoException)
            {
                HandleSearchErrorException();
                IsSearching = false;
            }
            catch (ActiveDirectoryDtoException x)
            {
                HandleException(x);
                IsSearching = false;
            }
            catch (EntraAuthenticationException)
            {
                HandleEntraAuthenticationException();
                IsSearching = false;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception x) when (x.IsNotFatal())
            {
                Log.Warn("Could not get identities {0}", x);
                WarningMessage = Properties.Resources.AddUserDialog_NoContact;
                IsSearching = false;
            }
        }

        /// <summary>
        /// Waits for the previous search to be cancelled before disposing and replacing its source,
        /// then clears the list and warning and marks the dialog busy.
        /// </summary>
        private async Task PrepareSearchAsync()
        {
            await (tokenSource?.CancelAsync() ?? Task.CompletedTask);
            tokenSource?.Dispose();
            tokenSource = new CancellationTokenSource();

            IsSearching = true;
            WarningMessage = null;
            Identities.Clear();
        }

        /// <summary>
        /// SearchText is split on single spaces, so "john  smith" gives "john", "" and "smith";
        /// null text gives an empty list.
        /// </summary>
        private SearchCriteriaDto CreateSearchCriteria()
        {
            var scope = DtoDOConverter.ConvertToServerSearchTypeDto(Scope);
            // The selected server id is cast explicitly to the Guid the criteria expect.
            var serverId = (Guid)ServerSelection.SelectedServerId;
            var search = scope;
            var list = SearchText?.Split(' ').ToList();
            if (list == null)
            {
                list = new List<string>();
            }
            var criteriaDto = new SearchCriteriaDto(serverId, search, list, IsShowingUsers, IsShowingGroups);
            startUserSearchDateTime = DateTime.Now;
            Log.Info("Start user search: {0}", startUserSearchDateTime.ToString("hh:mm:ss.fff", CultureInfo.InvariantCulture));

            return criteriaDto;
        }

        /// <summary>
        /// A SearchDtoException is treated as a result that was too large: nothing is listed, only
        /// the warning is shown.
        /// </summary>
        private void HandleSearchErrorException()
        {
            // Interpret the server result as OK, but show warning text in the GUI
            Log.Info("User search received too many items. Total search time of {0} ms", (DateTime.Now - startUserSearchDateTime).TotalMilliseconds);
            WarningMessage = Properties.Resources.AddUserDialog_ToManyItems;
        }

        private void HandleEntraAuthenticationException()
        {
            WarningMessage = Properties.Resources.AddUserDialog_EntraAuthenticationError;
        }

        private void HandleException(ActiveDirectoryDtoException activeDirectoryDtoException)
        {
            // Interpret the server result as OK but show the exception message
            Log.Warn("All results received but domain error was found");
            // The message is formatted first and then unescaped, so escape sequences from both the
            // resource and the exception text become real characters.
            var formattedText = Regex.Unescape(
                string.Format(CultureInfo.CurrentCulture, Properties.Resources.UserManagement_Failed_DomainSearch,
                    activeDirectoryDtoException.Message)); // Escape characters are removed here, since otherwise "\n" would be shown instead of a linebreak

            viewService.ShowMessageBoxWithTelemetry(this, formattedText,
                Properties.Resources.UserManagement_Failed_DomainSearch_Title, MessageBoxButton.OK,
                MessageBoxImage.Error, UserInteractionTelemetryResources.NoDomainUsersFound);
        }

        /// <summary>
        /// Replaces the list with the converted items; the not-found warning appears only when the
        /// result is empty, otherwise the warning is cleared.
        /// </summary>
        private void HandleSearchResult(IReadOnlyCollection<IdentityItemDto> result)
        {
            var elapsedTime = DateTime.Now - startUserSearchDateTime;
            Log.Info("Finished user search in {0} ms with {1} results", elapsedTime.TotalMilliseconds, result.Count);
            Identities.Clear();
            Identities.AddRange(result.Select(item => new AuthorizationRuleDO(item)));
            var name = Identities.IsEmpty() ? Properties.Resources.AddUserDialog_NoUserOrGroupCouldBeFound : null;
            WarningMessage = name;
        }
    }
}
