/*
 * Drives the servers configuration page. It keeps an observable list of ServerViewModel items in
 * step with the server cache and splits it into working and failing filtered views, whose counts
 * feed two chart segments. It also gives the add, edit and remove commands either all servers or
 * the selected ones. Cache handlers are attached in OnLoadedAsync and detached in OnUnloaded, and
 * all list changes run on the UI thread through the dispatcher. The navigation callbacks only
 * track IsNavigatedTo and never block leaving the page.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Servers.SystemServer;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Help;
using Client.Configuration.Servers.Private.AddEditServer;
using Client.Configuration.Servers.Private.RemoveServer;
using Client.Configuration.Tab;
using Client.Properties;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Client.Themes.Svg;

#endregion

namespace Client.Configuration.Servers.Private
{
  internal class ServersControlViewModel : ViewModelBase, IServersControlViewModel
  {
    private readonly IDevelopmentFeatures developmentFeatures;
    /// <summary>
    /// These factories build a new command each time the matching property is read. Each receives
    /// this view model and a delegate that yields the servers to act on.
    /// </summary>
    private readonly Func<ServerCommandParameters, IAddServerCommand> addServerCommandProvider;
    private readonly Func<ServerCommandParameters, IEditServerCommand> editServerCommandProvider;
    private readonly Func<ServerCommandParameters, IRemoveServerCommand> removeServerCommandProvider;
    private readonly IServerCacheInternal serverCache;
    private readonly IDispatcherService dispatcherService;

    private readonly SegmentViewModel serversOkSegment;
    private readonly SegmentViewModel serversWithErrorsSegment;

    private readonly ObservableCollection<ServerViewModel> servers =
      new ObservableCollection<ServerViewModel>();

    /// <summary>
    /// Holds the view's multi-selection as plain objects. They are cast to ServerViewModel when
    /// handed to the edit and remove commands.
    /// </summary>
    private readonly ObservableCollection<object> selectedServers = new ObservableCollection<object>();

    public ServersControlViewModel(Func<ServerCommandParameters, IAddServerCommand> addServerCommandProvider, Func<ServerCommandParameters, IEditServerCommand> editServerCommandProvider, Func<ServerCommandParameters, IRemoveServerCommand> removeServerCommandProvider, IServerCacheInternal serverCache,
      IDispatcherService dispatcherService, IDevelopmentFeatures developmentFeatures)
    {
      this.addServerCommandProvider = addServerCommandProvider;
      this.editServerCommandProvider = editServerCommandProvider;
      this.removeServerCommandProvider = removeServerCommandProvider;
      this.serverCache = serverCache;
      this.dispatcherService = dispatcherService;
      this.developmentFeatures = developmentFeatures;
      // The two commands switch between the overview and the manage panel.
      ManageServersCommand = new RelayCommand(() => IsManageServersShown = true);
      BackToOverviewCommand = new RelayCommand(() => IsManageServersShown = false);

      // This view over Servers shows only servers without errors. The filter casts each item, so
      // Servers must hold only ServerViewModel instances.
      ServersOk = new ObservableCollectionView(Servers)
      {
        Filter = server => !((ServerViewModel)server).HasError
      };
      // Whenever the filtered view reports a change, the segment count is copied from it. For
      // example, three servers with one failing gives counts of 2 here and 1 for errors.
      serversOkSegment = new SegmentViewModel
      {
        StatusType = Resources.ServersOverview_ServersWorking
      };
      ((INotifyCollectionChanged)ServersOk).CollectionChanged += (sender, e) => serversOkSegment.Count = ServersOk.Count;

      // This is the complementary view, holding the servers whose HasError is true.
      ServersWithErrors = new ObservableCollectionView(Servers)
      {
        Filter = server => ((ServerViewModel)server).HasError
      };
      serversWithErrorsSegment = new SegmentViewModel
      {
        StatusType = Resources.ServersOverview_ServersWithErrors
      };
      ((INotifyCollectionChanged)ServersWithErrors).CollectionChanged +=
        (sender, e) => serversWithErrorsSegment.Count = ServersWithErrors.Count;

      // The segment order is fixed: working servers first, then failing ones.
      Segments = new ObservableCollection<SegmentViewModel>(new[] {serversOkSegment, serversWithErrorsSegment});
    }

    public string HelpTopic
    {
      get { return string.Empty; }
    }

    public string AutomationId
    {
      get { return "servers_config_item"; }
    }

    public string TelemetryName
    {
      get { return "Servers"; }
    }

    public string Title
    {
      get { return Resources.Configuration_Servers_Title; }
    }

    public bool IsBeta
    {
      get { return false; }
    }

    public string ToolTip
    {
      get { return Resources.Configuration_Servers_ToolTip; }
    }

    public string IconTemplate
    {
      get { return IconKeys.PlaceholderIconTemplate; }
    }

    public ConfigureItemSortOrder Order
    {
      get { return ConfigureItemSortOrder.ConnectionStatus; }
    }

    public int OrderThenBy
    {
      get { return 0; }
    }

    public string Group
    {
      get { return null; }
    }

    public ICommand ManageServersCommand { get; private set; }
    public ICommand BackToOverviewCommand { get; private set; }

    public ICommand AddServerCommand
    {
      // The lambda is run only when the command calls it, so the command sees the list as it is at
      // that moment, not when the property was read.
      get { return addServerCommandProvider(new ServerCommandParameters(this, () => Servers.Cast<ServerViewModel>())); }
    }

    public ICommand RemoveServerCommand
    {
      // Remove and edit both act on the current selection rather than the whole list.
      get { return removeServerCommandProvider(new ServerCommandParameters(this, () => SelectedServers.Cast<ServerViewModel>())); }
    }
    
    public ICommand EditServerCommand
    {
      get { return editServerCommandProvider(new ServerCommandParameters(this, () => SelectedServers.Cast<ServerViewModel>())); }
    }

    public bool IsManageServersShown
    {
      get { return Get<bool>(); }
      private set { Set(value); }
    }

    public IList Servers
    {
      get { return servers; }
    }

    public IList SelectedServers
    {
      get { return selectedServers; }
    }

    public string PrimaryServerName
    {
      get
      {
        // SingleOrDefault throws if more than one server has the primary role. When none has it,
        // the result is an empty string.
        var primaryServer = servers.SingleOrDefault(server => server.IsPrimaryServer);
        return primaryServer == null ? string.Empty : primaryServer.Name;
      }
    }

    public CollectionView ServersWithErrors { get; private set; }

    public CollectionView ServersOk { get; private set; }

    public IList Segments { get; private set; }

    public bool IsNavigatedTo { get; private set; }

    public Guid TabId { get; set; }

    /// <summary>
    /// The page is offered only when the SystemServer development feature is on and the user may
    /// manage the system.
    /// </summary>
    public bool HasAccess(TotalUserPermissionsDto permissions)
    {
      return developmentFeatures.SystemServer && permissions.CanManageSystem;
    }

    /// <summary>
    /// Handlers are attached first, then the list is rebuilt on the UI thread. The returned task
    /// completes once the rebuild has run.
    /// </summary>
    public override Task OnLoadedAsync()
    {
      serverCache.ServersAddedInternal += OnServersAdded;
      serverCache.ServersRemovedInternal += OnServersRemoved;

      return dispatcherService.DispatchOnUIThreadAsync(ReloadServers);
    }

    /// <summary>
    /// Only the cache handlers are detached. The list stays and is rebuilt on the next load.
    /// </summary>
    public override void OnUnloaded()
    {
      serverCache.ServersAddedInternal -= OnServersAdded;
      serverCache.ServersRemovedInternal -= OnServersRemoved;
    }

    public object[] GetFilterableObjects()
    {
      return new object[]
      {
        Title,
        Group
      };
    }

    public void OnNavigatedTo(bool initial)
    {
      IsNavigatedTo = true;
    }

    /// <summary>
    /// Always returns true, so leaving the page is never refused.
    /// </summary>
    public bool OnNavigatingFrom(bool isForced = false)
    {
      return true;
    }

    public virtual void OnNavigatedFrom(bool initial)
    {
      IsNavigatedTo = false;
    }

    private void ReloadServers()
    {
      // The list is cleared first, so repeated loads do not duplicate entries.
      servers.Clear();

      foreach (ICachedServer cachedServer in serverCache.Servers)
      {
        servers.Add(new ServerViewModel(cachedServer, dispatcherService));
      }

      // This refreshes computed values such as PrimaryServerName, which raise no notification of
      // their own.
      NotifyAllPropertiesChanged();
    }

    private void OnServersAdded(object sender, ServersChangedEventArgs e)
    {
      // The work is queued without waiting. Each id is looked up again and skipped if the cache no
      // longer holds it.
      dispatcherService.BeginDispatchOnUIThread(() =>
      {
        foreach (ServerId serverId in e.ServerIds)
        {
          ICachedServer cachedServer = serverCache.TryGetServer(serverId);
          if (cachedServer != null)
          {
            servers.Add(new ServerViewModel(cachedServer, dispatcherService));
          }
        }
      });
    }

    private void OnServersRemoved(object sender, ServersChangedEventArgs e)
    {
      dispatcherService.BeginDispatchOnUIThread(() =>
      {
        foreach (ServerId serverId in e.ServerIds)
        {
          // Matching is by id. SingleOrDefault throws if two entries share an id.
          ServerViewModel serverViewModel = servers.SingleOrDefault(s => s.Id == serverId);
          if (serverViewModel != null)
          {
            servers.Remove(serverViewModel);
          }
          else
          {
            // An id with no matching entry is only logged, and the loop goes on with the rest.
            Log.Warn("Tried to remove non-existent server view model");
          }
        }
      });
    }
  }
}
