/*
 * Runs a WPF dialog that searches identities on a server's local machine or its domain and adds
 * the selected ones to that server's authorization rules. On load it shows the server name and
 * requests the server's domain info, which sets the search scope and starts the first search. Each
 * text change restarts a 200 ms one-shot timer, and the timer then runs the search on the
 * dispatcher. Each search cancels the one before it by swapping in a new CancellationTokenSource,
 * and fills an ObservableCollection shown through a ListCollectionView. Double-click, Enter and
 * the Add button edit the selection through user management unless IsAutomaticallyAddingAsAdmin is
 * set, while the OK command adds the selection as administrators. Unloading disposes the timer and
 * token source, and later searches then return early.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Server.UserPermission.Data;
using Client.Configuration.Server.UserPermission.Private;
using Client.Configuration.Server.UserPermission.Private.Add;
using CA.Core.Text.FormattingTools;
using WindowsClientApi.Common.UserHandling;
using WindowsClientApi.Common.UserSearch;

namespace Client.Configuration.Server.UserPermission.UI
{
  public partial class AddUserDialog : IDisposable
  {
    /// <summary>
    /// Debounce delay in milliseconds. Each text change pushes the one-shot timer back, so typing
    /// "ab" with 100 ms between keys starts one search, 200 ms after "b".
    /// </summary>
    private const int TimeBetweenCharacterInput = 200;
    /// <summary>
    /// Dependency properties that the XAML binds to. Settings passes null metadata and the others
    /// pass none, so the bool properties start as false.
    /// </summary>
    public static readonly DependencyProperty ListCollectionViewProperty = DependencyProperty.Register("ListCollectionView", typeof (CollectionView), typeof (AddUserDialog));
    public static readonly DependencyProperty ScopeProperty = DependencyProperty.Register("Scope", typeof (DomainScope), typeof (AddUserDialog));
    public static readonly DependencyProperty LocalServerNameProperty = DependencyProperty.Register("LocalServerName", typeof (string), typeof (AddUserDialog));
    public static readonly DependencyProperty DomainNameProperty = DependencyProperty.Register("DomainName", typeof (string), typeof (AddUserDialog));
    public static readonly DependencyProperty IsSearchingProperty = DependencyProperty.Register("IsSearching", typeof (bool), typeof (AddUserDialog));
    public static readonly DependencyProperty IsEmptyProperty = DependencyProperty.Register("IsEmpty", typeof (bool), typeof (AddUserDialog));
    public static readonly DependencyProperty WarningMessageProperty = DependencyProperty.Register("WarningMessage", typeof (string), typeof (AddUserDialog));
    public static readonly DependencyProperty WarningTextVisibilityProperty = DependencyProperty.Register("WarningTextVisibility", typeof (Visibility), typeof (AddUserDialog));
    public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof (IDialogSettings), typeof (AddUserDialog), null);
    public static readonly DependencyProperty IsAutomaticallyAddingAsAdminProperty = DependencyProperty.Register("IsAutomaticallyAddingAsAdmin", typeof (bool), typeof (AddUserDialog));

    private readonly IUserSearchFacade userSearchFacade;
    private readonly IUserManagement userManagement;
    private readonly IServerInformationService serverInformationService;
    private readonly IViewService viewService;
    private readonly ServerId serverId;
    /// <summary>
    /// Backing store for the list view. Every search clears and refills it, and Window_Loaded wraps
    /// it in a ListCollectionView.
    /// </summary>
    private readonly ObservableCollection<AuthorizationRuleDO> authorizationItems = new ObservableCollection<AuthorizationRuleDO>();

    private Timer timerSearchInput;
    /// <summary>
    /// Replaced on every search. Cancelling the old source makes a search still in flight end in
    /// OperationCanceledException, so its results never reach the list.
    /// </summary>
    private CancellationTokenSource tokenSource;
    /// <summary>
    /// Set when each search starts so the result handlers can log the elapsed milliseconds.
    /// </summary>
    private DateTime startUserSearchDateTime;
    /// <summary>
    /// Set by Dispose so a timer tick or refresh arriving after unload returns before touching the
    /// disposed token source.
    /// </summary>
    private bool isDisposed;

    /// <summary>
    /// Resolves the four services from ServiceLocator and passes them, with the server id, to the
    /// private constructor.
    /// </summary>
    public AddUserDialog(ServerId serverId)
      : this(ServiceLocator.Get<IUserSearchFacade>(), ServiceLocator.Get<IUserManagement>(), ServiceLocator.Get<IServerInformationService>(), ServiceLocator.Get<IViewService>(), serverId)
    {
    }

    AddUserDialog(IUserSearchFacade userSearchFacade, IUserManagement userManagement, IServerInformationService serverInformationService, IViewService viewService, ServerId serverId)
    {
      // Settings is assigned before InitializeComponent, so it already holds a value when the XAML
      // is built. The callback registers the Name and Details column widths.
      Settings = DialogSettingsFactory.Acquire<AddUserDialog>(() =>
      {
        DialogSettings<AddUserDialog> s = new DialogSettings<AddUserDialog>();
        s.Columns.Register("Name", DefaultColumnWidths.IdentityName, true);
        s.Columns.Register("Details", DefaultColumnWidths.IdentityDetails, true);

        return s;
      });
      InitializeComponent();
      this.userSearchFacade = userSearchFacade;
      this.userManagement = userManagement;
      this.serverInformationService = serverInformationService;
      this.viewService = viewService;
      this.serverId = serverId;

      // Created up front because RefreshListAsync cancels and disposes the current source without
      // a null check.
      tokenSource = new CancellationTokenSource();
      // Local server stays the scope until HandleServerInfoResult finds a domain.
      Scope = DomainScope.LocalServer;
      WarningMessage = Client.Properties.Resources.AddUserDialog_ToManyItems;
      WarningTextVisibility = Visibility.Visible;
    }

    public string WarningMessage
    {
      get { return (string) GetValue(WarningMessageProperty); }
      set { SetValue(WarningMessageProperty, value); }
    }

    public CollectionView ListCollectionView
    {
      get { return (CollectionView) GetValue(ListCollectionViewProperty); }
      set { SetValue(ListCollectionViewProperty, value); }
    }

    public DomainScope Scope
    {
      get { return (DomainScope) GetValue(ScopeProperty); }
      set { SetValue(ScopeProperty, value); }
    }

    public string LocalServerName
    {
      get { return (string) GetValue(LocalServerNameProperty); }
      set { SetValue(LocalServerNameProperty, value); }
    }

    public string DomainName
    {
      get { return (string) GetValue(DomainNameProperty); }
      set { SetValue(DomainNameProperty, value); }
    }

    public bool IsSearching
    {
      get { return (bool) GetValue(IsSearchingProperty); }
      set { SetValue(IsSearchingProperty, value); }
    }

    public bool IsEmpty
    {
      get { return (bool) GetValue(IsEmptyProperty); }
      set { SetValue(IsEmptyProperty, value); }
    }

    public Visibility WarningTextVisibility
    {
      get { return (Visibility) GetValue(WarningTextVisibilityProperty); }
      set { SetValue(WarningTextVisibilityProperty, value); }
    }

    /// <summary>
    /// Copies the list view's current selection into a new list on each get, so callers work on a
    /// snapshot.
    /// </summary>
    public IList<AuthorizationRuleDO> SelectedIdentities
    {
      get
      {
        var selectedIdentities = new List<AuthorizationRuleDO>();
        foreach (object item in listViewIdentities.SelectedItems)
        {
          selectedIdentities.Add(item as AuthorizationRuleDO);
        }
        return selectedIdentities;
      }
    }

    public IDialogSettings Settings
    {
      get { return (IDialogSettings) GetValue(SettingsProperty); }
      set { SetValue(SettingsProperty, value); }
    }

    public bool IsAutomaticallyAddingAsAdmin
    {
      get { return (bool) GetValue(IsAutomaticallyAddingAsAdminProperty); }
      set { SetValue(IsAutomaticallyAddingAsAdminProperty, value); }
    }

    #region IDisposable

    public void Dispose()
    {
      Dispose(true /*disposing*/);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases resources only on the disposing path. Cancel runs before Dispose so a pending
    /// search stops, and nulling the fields lets a second call, such as from Unloaded, skip them.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        isDisposed = true;
        if (timerSearchInput != null)
        {
          timerSearchInput.Dispose();
          timerSearchInput = null;
        }
        if (tokenSource != null)
        {
          tokenSource.Cancel();
          tokenSource.Dispose();
          tokenSource = null;
        }
      }
    }

    #endregion // IDisposable

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      WindowHelper.SetupResizing(this);

      // Creates the view only when none is set, so a view assigned from outside is kept.
      if (ListCollectionView == null)
      {
        ListCollectionView = new ListCollectionView(authorizationItems);
      }

      string serverName = serverInformationService.TryGetServerInformation(serverId).Name;
      // Regex.Unescape turns escape sequences in the resource text into real characters before the
      // server name is inserted.
      LocalServerName = StringFormat.CurrentCulture(Regex.Unescape(Client.Properties.Resources.AddUserDialog_LocalServerName_Prefix), serverName);

      // Runs without awaiting, so the window finishes loading while the domain info is fetched.
      UpdateDomainInfoAsync().FailOnFaulted();
    }

    /// <summary>
    /// A communication failure is only logged. DomainName then stays unset and no search starts,
    /// which lets RefreshListView retry later.
    /// </summary>
    private async Task UpdateDomainInfoAsync()
    {
      try
      {
        ServerDomainInfoDto info = await userSearchFacade.GetServerDomainInfoAsync(serverId);
        HandleServerInfoResult(info);
      }
      catch (CommunicationException ex)
      {
        Log.Warn("Could not get server domain info {0}", ex);
      }
    }

    /// <summary>
    /// Without a domain, the scope is forced to local server, "-" is shown and the scope radio
    /// buttons are disabled. With a domain, the domain scope is selected. Either way a search
    /// starts.
    /// </summary>
    private void HandleServerInfoResult(ServerDomainInfoDto info)
    {
      if (string.IsNullOrEmpty(info.DomainName))
      {
        Scope = DomainScope.LocalServer;
        DomainName = StringFormat.CurrentCulture(Regex.Unescape(Client.Properties.Resources.AddUserDialog_DomainName_Prefix), "-");
        DomainRadioButtons.IsEnabled = false;
      }
      else
      {
        DomainName = StringFormat.CurrentCulture(Regex.Unescape(Client.Properties.Resources.AddUserDialog_DomainName_Prefix), info.DomainName);
        Scope = DomainScope.Domain;
      }
      RefreshListAsync().FailOnFaulted();
    }

    private void Window_Unloaded(object sender, RoutedEventArgs e)
    {
      Dispose(true);
    }

    private async Task RefreshListAsync()
    {
      if (isDisposed)
      {
        return;
      }
      // Cancels the previous search before starting a new one, so only the latest search updates
      // the list.
      tokenSource.Cancel();
      tokenSource.Dispose();
      tokenSource = new CancellationTokenSource();
      IsSearching = true;
      IsEmpty = false;
      WarningTextVisibility = Visibility.Collapsed;
      authorizationItems.Clear();
      ServerSearchTypeDto type = Client.Configuration.Server.UserPermission.Data.DtoDOConverter.ConvertToServerSearchTypeDto(Scope);
      // The search text is split on single spaces into terms. For example, "john admin" becomes
      // ["john", "admin"], and two spaces in a row produce an empty term.
      SearchCriteriaDto searchCriteria = new SearchCriteriaDto(serverId, type, SearchControl.Text.Split(' ').ToList(), CheckBoxShowUsers.IsChecked.Value, CheckBoxShowGroups.IsChecked.Value);

      startUserSearchDateTime = DateTime.Now;
      Log.Info("Start user search: {0}", startUserSearchDateTime.ToString("hh:mm:ss.fff", CultureInfo.InvariantCulture));
      try
      {
        // Searches start on the UI thread, so the code after the await resumes there and can set
        // dependency properties directly. A cancelled search ends in the empty
        // OperationCanceledException handler and leaves IsSearching to the search that replaced
        // it.
        IEnumerable<IdentityItemDto> identityItemList = await userSearchFacade.SearchIdentityAsync(searchCriteria, tokenSource.Token);
        IsSearching = false;
        HandleSearchResult(identityItemList);
      }
      catch (SearchDtoException)
      {
        // A SearchDtoException is shown as the too-many-items warning.
        IsSearching = false;
        HandleException();
      }
      catch (ActiveDirectoryDtoException ex)
      {
        IsSearching = false;
        HandleException(ex);
      }
      catch (CommunicationException ex)
      {
        IsSearching = false;
        Log.Warn("Could not get identities {0}", ex);
        // A lost connection shows a warning instead of the list, and the list stays empty.
        WarningMessage = Client.Properties.Resources.AddUserDialog_NoContact;
        WarningTextVisibility = Visibility.Visible;
      }
      catch (OperationCanceledException)
      {
      }
    }

    /// <summary>
    /// Logs the end time and duration of the search that hit the too-many-items case, then shows
    /// that warning.
    /// </summary>
    private void HandleException()
    {
      Log.Info("Finished user search(too many items). {0}", DateTime.Now.ToString("hh:mm:ss.fff", CultureInfo.InvariantCulture));
      Log.Info("Total search time(too many items) (ms): {0}", (DateTime.Now - startUserSearchDateTime).TotalMilliseconds);
      WarningMessage = Client.Properties.Resources.AddUserDialog_ToManyItems;
      WarningTextVisibility = Visibility.Visible;
    }

    /// <summary>
    /// Inserts the exception message into the resource text and shows it in a warning box.
    /// IsSearching has already been cleared by the caller.
    /// </summary>
    private void HandleException(ActiveDirectoryDtoException activeDirectoryDtoException)
    {
      Log.Warn("All results received but domain error was found.");
      string message = string.Format(CultureInfo.CurrentCulture, Regex.Unescape(Client.Properties.Resources.UserManagement_Failed_DomainSearch), activeDirectoryDtoException.Message);
      viewService.ShowMessageBox(this, message, Client.Properties.Resources.UserManagement_Failed_DomainSearch_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
    }

    /// <summary>
    /// Wraps each returned item in an AuthorizationRuleDO. Count() enumerates the result a second
    /// time just for the log entry.
    /// </summary>
    private void HandleSearchResult(IEnumerable<IdentityItemDto> result)
    {
      Log.Info("Finished user search. {0}", DateTime.Now.ToString("hh:mm:ss.fff", CultureInfo.InvariantCulture));
      Log.Info("Total search time (ms): {0}", (DateTime.Now - startUserSearchDateTime).TotalMilliseconds);
      authorizationItems.Clear();
      foreach (IdentityItemDto item in result)
      {
        authorizationItems.Add(new AuthorizationRuleDO(item));
      }
      Log.Info("Number of items: {0}", result.Count());
      HandleEmptyListText();
    }

    private void HandleEmptyListText()
    {
      // True when there is no view or it has no items, so a search that returns nothing sets
      // IsEmpty.
      IsEmpty = ListCollectionView == null || !(ListCollectionView.Count > 0);
    }

    private async Task AddSelectedIdentitiesAsync()
    {
      // When IsAutomaticallyAddingAsAdmin is set, these three triggers do nothing, and only the OK
      // command adds identities.
      if (IsAutomaticallyAddingAsAdmin)
      {
        return;
      }

      List<AuthorizationRuleDto> authorizationsToAdd = new List<AuthorizationRuleDto>();

      foreach (AuthorizationRuleDO authorization in SelectedIdentities)
      {
        AuthorizationRuleDto authorizationDto = Client.Configuration.Server.UserPermission.Data.DtoDOConverter.ConvertToAuthorizationDto(authorization);
        authorizationsToAdd.Add(authorizationDto);
      }

      // Only a true result closes the dialog. A null or false result keeps it open so the user can
      // try again.
      bool? result = await userManagement.EditIdentitiesAsync(this, serverId, authorizationsToAdd, null, false);
      if (result.HasValue && result.Value)
      {
        DialogResult = true;
      }
    }

    private void ListViewItemDoubleClick(object sender, RoutedEventArgs e)
    {
      Log.Info("ControlEvent - ListViewItemDoubleClick");
      AddSelectedIdentitiesAsync().FailOnFaulted();
    }

    private void ListViewIdentities_KeyDown(object sender, KeyEventArgs e)
    {
      // Marked as handled so the list view does not process the Return key any further.
      if (e.Key == Key.Return)
      {
        Log.Info("ControlEvent - ListViewIdentities_KeyDown - Key.Return");
        AddSelectedIdentitiesAsync().FailOnFaulted();
        e.Handled = true;
      }
    }

    private void ButtonAdd_Click(object sender, RoutedEventArgs e)
    {
      Log.Info("ControlEvent - ButtonAdd_Click");
      AddSelectedIdentitiesAsync().FailOnFaulted();
    }

    private void SearchControl_TextChanged(object sender, TextEventArgs e)
    {
      Log.Info("ControlEvent - SearchControl_TextChanged");
      // The first keystroke creates the timer. Later keystrokes reset its due time, and
      // Timeout.Infinite keeps it one-shot.
      if (timerSearchInput == null)
      {
        timerSearchInput = new Timer(TimerSearchInput_Elapsed, null, TimeBetweenCharacterInput, Timeout.Infinite);
      }
      else
      {
        timerSearchInput.Change(TimeBetweenCharacterInput, Timeout.Infinite);
      }
    }

    /// <summary>
    /// Runs on a thread-pool thread, so Dispatcher.Invoke moves the search onto the UI thread,
    /// where the controls and dependency properties can be used.
    /// </summary>
    private void TimerSearchInput_Elapsed(object state)
    {
      Dispatcher.Invoke(delegate
      {
        RefreshListAsync().FailOnFaulted();
      });
    }

    private void RefreshListView(object sender, RoutedEventArgs e)
    {
      // If domain info never arrived, it is requested again. When that succeeds, it starts a
      // second search that cancels the one started below.
      if (string.IsNullOrEmpty(DomainName))
      {
        UpdateDomainInfoAsync().FailOnFaulted();
      }
      RefreshListAsync().FailOnFaulted();
    }

    private void ExecuteOk(object sender, ExecutedRoutedEventArgs e)
    {
      Log.Info("ControlEvent - ExecuteOk");
      ExecuteOkAsync().FailOnFaulted();
    }

    /// <summary>
    /// Adds every selected identity as an administrator without checking
    /// IsAutomaticallyAddingAsAdmin. The dialog closes only when the call returns true.
    /// </summary>
    private async Task ExecuteOkAsync()
    {
      List<AuthorizationRuleDto> authorizationsToAdd = SelectedIdentities
        .Select(Client.Configuration.Server.UserPermission.Data.DtoDOConverter.ConvertToAuthorizationDto)
        .ToList();

      bool isAdded = await userManagement.AddIdentitiesAsAdministratorAsync(this, serverId, authorizationsToAdd.ToList());
      if (isAdded)
      {
        DialogResult = true;
      }
    }

    private void CanExecuteOk(object sender, CanExecuteRoutedEventArgs e)
    {
      // OK is enabled only while at least one identity is selected. Handled stops the query from
      // routing further.
      e.CanExecute = listViewIdentities.SelectedItems.Count > 0;
      e.Handled = true;
    }
  }
}
