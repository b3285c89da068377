/*
 * Drives a dialog for picking users and groups to add as authorization rules on one server.
 * Construction starts a domain lookup, whose result sets the search scope and launches the first
 * identity search; every later change to SearchText, or use of the refresh command, launches
 * another search. Each search runs through PrepareSearchAsync, which cancels the running search by
 * swapping the shared CancellationTokenSource, then through CreateSearchCriteria and the facade
 * call. Results or errors then update Identities, IsEmpty and the warning text, and OnOkAsync
 * sends the selected identities to user management.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Server.UserPermission.Data;
using Client.Properties;
using WindowsClientApi;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling;
using WindowsClientApi.Common.UserSearch;

namespace Client.Configuration.Server.UserPermission.Private.Add
{
    public class AddUserDialogViewModel : DialogViewModelBase
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IUserSearchFacade userSearchFacade;
        private readonly IUserManagement userManagement;
        private readonly IViewService viewService;
        private readonly ServerId serverId;
        /// <summary>
        /// Replaced for every search, so a search still in flight sees its own token cancelled as
        /// soon as a newer one starts.
        /// </summary>
        private CancellationTokenSource tokenSource;
        /// <summary>
        /// Set when the criteria are built and read by the result and error handlers to log the
        /// elapsed search time.
        /// </summary>
        private DateTime startUserSearchDateTime;

        public AddUserDialogViewModel(
            IDispatcherService dispatcherService,
            IUserSearchFacade userSearchFacade,
            IUserManagement userManagement,
            IServerInformationService serverInformationService,
            IViewService viewService,
            ServerId serverId)
        {
            // The dialog's column settings come from DialogSettingsFactory keyed by the dialog
            // type; the factory lambda registers the resizable Name and Details columns.
            Settings = DialogSettingsFactory.Acquire<AddUserDialog>(() =>
            {
                var s = new DialogSettings();
                s.Register("Name",
                    DefaultColumnWidths.IdentityName,
                    canResize: true);
                s.Register("Details",
                    DefaultColumnWidths.IdentityDetails,
                    canResize: true);
                return s;
            });
            this.dispatcherService = dispatcherService;
            this.userSearchFacade = userSearchFacade;
            this.userManagement = userManagement;
            this.viewService = viewService;
            this.serverId = serverId;
            Identities = new ConcurrentObservableCollection<AuthorizationRuleDO>();
            SelectedIdentities = new ObservableCollection<object>();
            tokenSource = new CancellationTokenSource();
            Scope = DomainScope.LocalServer;
            // The too-many-items warning is visible from construction until PrepareSearchAsync
            // collapses it at the start of the first search.
            WarningMessage = Resources.AddUserDialog_ToManyItems;
            WarningTextVisibility = Visibility.Visible;
            IsShowingGroups = true;
            IsShowingUsers = true;
            IsShowingDomainRadioButtons = true;
            // The local server's display name is formatted once, here, from the server information
            // service.
            string serverName = serverInformationService.TryGetServerInformation(serverId).Name;
            LocalServerName = CA.Core.Text.FormattingTools.StringFormat.CurrentCulture(Regex.Unescape(Resources.AddUserDialog_LocalServerName_Prefix), serverName);
            RefreshIdentitiesCommand = new RelayCommandAsync(UpdateIdentitiesAsync);
            // Fire-and-forget: the constructor does not wait for the domain lookup, and
            // HandleServerInfoResult starts the first search only when the lookup returns.
            UpdateDomainInfoAsync().FailOnFaulted();
        }

        public ICommand RefreshIdentitiesCommand { get; }

        public string WarningMessage
        {
            get => Get<string>();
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

        public bool IsEmpty
        {
            get => Get<bool>();
            set => Set(value);
        }

        public Visibility WarningTextVisibility
        {
            get => Get<Visibility>();
            set
            {
                Set(value);
                // Raises change notifications for every property, not just this one, so all
                // bindings refresh whenever the warning is shown or hidden.
                NotifyAllPropertiesChanged();
            }
        }

        public ObservableCollection<object> SelectedIdentities
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);
        }

        public IDialogSettings Settings
        {
            get => Get<IDialogSettings>();
            set => Set(value);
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

        public string SearchText
        {
            get => Get<string>();
            set
            {
                Set(value);
                // Each change to the text starts a new search. Earlier searches are not awaited;
                // they are cancelled through the token swap in PrepareSearchAsync.
                UpdateIdentitiesAsync().FailOnFaulted();
            }
        }

        /// <summary>
        /// Converts each selected item to a DTO and submits all of them in one EditIdentitiesAsync
        /// call. A null result counts as false.
        /// </summary>
        protected override async Task<bool> OnOkAsync()
        {
            var dtos = new List<AuthorizationRuleDto>();
            // The foreach casts every element to AuthorizationRuleDO, so SelectedIdentities must
            // hold only that type.
            foreach (AuthorizationRuleDO item in SelectedIdentities)
            {
                AuthorizationRuleDto dto = DtoDOConverter.ConvertToAuthorizationDto(item);
                dtos.Add(dto);
            }

            bool? result = await userManagement.EditIdentitiesAsync(View.FindOwner(), serverId, dtos, null, false);
            return result.GetValueOrDefault();
        }

        /// <summary>
        /// Catches only CommunicationException, logging it and leaving DomainName unset. Any other
        /// exception reaches the caller.
        /// </summary>
        private async Task UpdateDomainInfoAsync()
        {
            try
            {
                ServerDomainInfoDto info = await userSearchFacade.GetServerDomainInfoAsync((ServerIdDto)serverId);
                HandleServerInfoResult(info);
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Could not get server domain info {0}", ex);
            }
        }

        /// <summary>
        /// An empty domain name means the server is not in a domain. In that case the scope is
        /// forced to the local server, the domain radio buttons are hidden and the domain label
        /// shows "-"; otherwise the Domain scope is chosen. Scope is set before the search below so
        /// that CreateSearchCriteria picks it up.
        /// </summary>
        private void HandleServerInfoResult(ServerDomainInfoDto info)
        {
            if (string.IsNullOrEmpty(info.DomainName))
            {
                Scope = DomainScope.LocalServer;
                DomainName = CA.Core.Text.FormattingTools.StringFormat.CurrentCulture(Regex.Unescape(Resources.AddUserDialog_DomainName_Prefix), "-");
                IsShowingDomainRadioButtons = false;
            }
            else
            {
                DomainName = CA.Core.Text.FormattingTools.StringFormat.CurrentCulture(Regex.Unescape(Resources.AddUserDialog_DomainName_Prefix), info.DomainName);
                Scope = DomainScope.Domain;
            }

            UpdateIdentitiesAsync().FailOnFaulted();
        }

        /// <summary>
        /// PrepareSearchAsync runs first so the previous search is cancelled and the list cleared
        /// before the new criteria are built. Every outcome except cancellation clears IsSearching.
        /// </summary>
        private async Task UpdateIdentitiesAsync()
        {
            await PrepareSearchAsync();

            SearchCriteriaDto searchCriteria = CreateSearchCriteria();

            try
            {
                var identityItems = await userSearchFacade.SearchIdentityAsync(searchCriteria, tokenSource.Token);
                HandleSearchResult(identityItems.ToList());
                IsSearching = false;
            }
            catch (SearchDtoException)
            {
                HandleSearchErrorException();
                IsSearching = false;
            }
            catch (ActiveDirectoryDtoException activeDirectoryDtoException)
            {
                HandleException(activeDirectoryDtoException);
                IsSearching = false;
            }
            catch (CommunicationException communicationException)
            {
                Log.Warn("Could not get identities {0}", communicationException);
                WarningMessage = Resources.AddUserDialog_NoContact;
                WarningTextVisibility = Visibility.Visible;
                IsSearching = false;
            }
            catch (OperationCanceledException)
            {
            }
        }

        private async Task PrepareSearchAsync()
        {
            // If DomainName is still empty, because the constructor's lookup has not finished or
            // has failed, the lookup is awaited here first. HandleServerInfoResult then starts a
            // search of its own as well.
            if (string.IsNullOrEmpty(DomainName))
            {
                await UpdateDomainInfoAsync();
            }

            // Cancel must come before Dispose, because cancelling an already disposed source
            // throws ObjectDisposedException.
            tokenSource.Cancel();
            tokenSource.Dispose();
            tokenSource = new CancellationTokenSource();
            IsSearching = true;
            IsEmpty = false;
            WarningTextVisibility = Visibility.Collapsed;
            Identities.Clear();
        }

        /// <summary>
        /// Splits SearchText on each single space into terms; "john smith" gives ["john", "smith"],
        /// and null gives an empty list. The search start time is recorded here.
        /// </summary>
        private SearchCriteriaDto CreateSearchCriteria()
        {
            ServerSearchTypeDto scopeType = DtoDOConverter.ConvertToServerSearchTypeDto(Scope);
            var queryFilters = new SearchCriteriaDto(
                (Guid)serverId,
                scopeType,
                SearchText?.Split(' ').ToList() ?? new System.Collections.Generic.List<string>(),
                IsShowingUsers,
                IsShowingGroups);

            startUserSearchDateTime = DateTime.Now;
            // "hh" is the 12-hour clock, so a search started at 14:05:03.120 is logged as
            // 02:05:03.120.
            Log.Info("Start user search: {0}", startUserSearchDateTime.ToString("hh:mm:ss.fff", CultureInfo.InvariantCulture));
            return queryFilters;
        }

        /// <summary>
        /// A SearchDtoException is treated as a result set too large to show. The elapsed time is
        /// logged: a start at 10:00:00.000 and an end at 10:00:01.250 logs 1250 ms.
        /// </summary>
        private void HandleSearchErrorException()
        {
            Log.Info("User search received too many items. Total search time of {0} ms", (DateTime.Now - startUserSearchDateTime).TotalMilliseconds);
            ShowWarningText();
        }

        private void ShowWarningText()
        {
            WarningMessage = Resources.AddUserDialog_ToManyItems;
            WarningTextVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Puts the exception message into the domain-search failure text and shows it in a warning
        /// message box, marshalled onto the UI thread by the dispatcher service. The warning text
        /// in the dialog is left collapsed.
        /// </summary>
        private void HandleException(ActiveDirectoryDtoException activeDirectoryDtoException)
        {
            Log.Warn("All results received but domain error was found");
            string messageBoxText = string.Format(CultureInfo.CurrentCulture, Regex.Unescape(Resources.UserManagement_Failed_DomainSearch), activeDirectoryDtoException.Message);
            dispatcherService.DispatchOnUIThread(() =>
            {
                viewService.ShowMessageBox(this, messageBoxText, Resources.UserManagement_Failed_DomainSearch_Title, MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            });
        }

        /// <summary>
        /// Replaces the contents of Identities with one AuthorizationRuleDO for each result and
        /// sets IsEmpty from the filled collection, then refreshes every binding.
        /// </summary>
        private void HandleSearchResult(IReadOnlyList<IdentityItemDto> result)
        {
            Log.Info("Finished user search in {0} ms with {1} results", (DateTime.Now - startUserSearchDateTime).TotalMilliseconds, result.Count());

            Identities.Clear();
            foreach (var item in result)
            {
                Identities.Add(new AuthorizationRuleDO(item));
            }

            IsEmpty = Identities.IsEmpty();
            NotifyAllPropertiesChanged();
        }
    }
}
