/*
 * Lists the external event sources held by every known server and lets a user add, edit or remove
 * them through a dialog and the facade. Each load cancels the previous one through the shared
 * cancellation source and asks all servers for their sources. It sorts the results by server name,
 * then source id, and replaces the list contents under its write lock. Loads run when the view is
 * loaded, when a server is added or removed, and when a server reconnects. A server that is no
 * longer connected only has its rows flagged. Add, edit and remove reload the list after a
 * confirmed dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Extensions.System.Threading;
using Client.Common.Telemetering;
using Client.Configuration.Devices.ExternalEventManagement.Private;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using CA.Core;
using CA.Core.FeatureToggling;
using CA.Core.Remoting;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Video.ExternalData.Management;

namespace Client.Configuration.Devices.ExternalEventManagement
{
  class ExternalEventManagementViewModel : DeviceConfigurationItemBase
  {
    private readonly IServerInformationService serverInformationService;
    private readonly IExternalEventManagementFacade externalEventManagementFacade;
    private readonly IViewService viewService;
    private readonly IProgressService progressService;
    private readonly Func<ExternalDataSourceDialogViewModel.ProviderParameters, ExternalDataSourceDialogViewModel> externalDataSourceDialogViewModelProvider;

    /// <summary>
    /// Token source for the load in flight. RestartLoadingExternalEventSources replaces it before
    /// each load, and unload cancels, disposes and clears it, so a newer load cancels the token of
    /// an older one.
    /// </summary>
    private CancellationTokenSource getExternalEventSourcesCts;

    
    public ExternalEventManagementViewModel(IServerInformationService serverInformationService,
                                            IExternalEventManagementFacade externalEventManagementFacade,
                                            IViewService viewService,
                                            IProgressService progressService,
                                            Func<ExternalDataSourceDialogViewModel.ProviderParameters, ExternalDataSourceDialogViewModel> externalDataSourceDialogViewModelProvider)
    {
      this.serverInformationService = serverInformationService;
      this.externalEventManagementFacade = externalEventManagementFacade;
      this.viewService = viewService;
      this.progressService = progressService;
      this.externalDataSourceDialogViewModelProvider = externalDataSourceDialogViewModelProvider;

      AddExternalDataSourceCommand = new RelayCommandAsync(AddExternalDataSourceAsync);
      // Edit needs exactly one selection because EditExternalDataSourceAsync takes the first
      // selected item. Remove accepts any non-empty selection, but only while the feature flag is
      // on.
      EditExternalDataSourceCommand = new RelayCommandAsync(EditExternalDataSourceAsync, OneSelected);
      RemoveExternalDataSourceCommand = new RelayCommandAsync(RemoveExternalDataSourceAsync, CanRemoveSource);

      // Edit and remove cast every entry to ExternalEventSourceModel, so only those models are
      // expected here.
      SelectedItems = new ObservableCollection<object>();
      // A concurrent collection is used because loads replace its contents under SyncLock.Write
      // while event handlers and the view read it.
      ExternalEventSources = new ConcurrentObservableCollection<ExternalEventSourceModel>();
    }

    #region Properties

    public override bool IsBeta
    {
      get { return true; }
    }

    public IConcurrentObservableCollection<ExternalEventSourceModel> ExternalEventSources
    {
      get { return Get<IConcurrentObservableCollection<ExternalEventSourceModel>>(); }
      set { Set(value); }
    }

    public bool IsLoading
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    public ObservableCollection<object> SelectedItems
    {
      get => Get<ObservableCollection<object>>();
      set => Set(value);
    }
    
    public bool IsExternalEventsTabFeatureEnabled
    {
      get { return DevelopmentFeatures.ExternalEventsTab; }
    }

    public override string HelpTopic
    {
      get { return "t10148980"; }
    }

    public override string AutomationId
    {
      get { return "external_events_management_config_item"; }
    }

    [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "The string is a constant.")]
    public override string TelemetryName
    {
      get { return UserInteractionTelemetryResources.ExternalEventsManagement; }
    }

    public override string Title
    {
      get { return Resources.ExternalEventManagement_Title; }
    }

    public override string ToolTip
    {
      get { return Resources.ExternalEventManagement_Tip; }
    }

    public override ConfigureItemSortOrder Order
    {
      get { return ConfigureItemSortOrder.ExternalEventManagement; }
    }
    
    public ICommand AddExternalDataSourceCommand { get; }
    public ICommand EditExternalDataSourceCommand { get; }
    public ICommand RemoveExternalDataSourceCommand { get; }

    #endregion

    #region Methods

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
      return permissions.CanManageSystem;
    }

    public override async Task OnLoadedAsync()
    {
      await base.OnLoadedAsync();
      // Each subscription here is paired with a removal in OnUnloaded, so server events stop
      // triggering reloads once the view is gone.
      serverInformationService.ServerAdded += OnServerChanged;
      serverInformationService.ServerRemoved += OnServerChanged;
      serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
      
      await PopulateExternalEventSourcesViewAsync();
    }

    public override void OnUnloaded()
    {
      base.OnUnloaded();
      serverInformationService.ServerAdded -= OnServerChanged;
      serverInformationService.ServerRemoved -= OnServerChanged;
      serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
      SelectedItems.Clear();

      // Cancels a load still running so it does not go on querying servers for a view that is no
      // longer shown.
      CancelGetExternalEventSources();
    }
    
    private void CancelGetExternalEventSources()
    {
      // The null-conditional calls let this run before any load has started or twice in a row.
      // Nulling the field keeps a disposed source from being cancelled again.
      getExternalEventSourcesCts?.Cancel();
      getExternalEventSourcesCts?.Dispose();
      getExternalEventSourcesCts = null;
    }

    private bool CanRemoveSource()
    {
      return SelectedItems.Any() && IsExternalEventsTabFeatureEnabled;
    }

    private bool OneSelected()
    {
      return SelectedItems.Count == 1;
    }

    #endregion

    #region ExternalEventSources

    private async Task PopulateExternalEventSourcesViewAsync()
    {
      // Cancels any earlier load first, so when server events cause loads to overlap, the older
      // one sees its token cancelled. An OperationCanceledException from it is caught below and
      // only logged at debug level.
      RestartLoadingExternalEventSources();
      try
      {
        IsLoading = true;
        var externalEventSources = await GetExternalEventSourcesAsync();
        // Clear and AddRange run inside one write lock, so readers never see a half-filled list.
        ExternalEventSources.SyncLock.Write(() =>
        {
          ExternalEventSources.Clear();
          ExternalEventSources.AddRange(externalEventSources);
        });
      }
      catch (CommunicationException e)
      {
        Log.Warn("Failed to load sources from database when loading view: {0}", e);
      }
      catch (OperationCanceledException)
      {
        Log.Debug("Loading data cancelled");
      }
      finally
      {
        // Reset in finally so the busy flag turns off after success, a communication failure or a
        // cancel.
        IsLoading = false;
      }
    }

    private async Task<List<ExternalEventSourceModel>> GetExternalEventSourcesAsync()
    {
      var externalEventSources = new List<ExternalEventSourceModel>();
      
      try
      {
        // Each DTO the facade delivers through remoteResults is converted and appended to the
        // local list. Sources that arrived before a CommunicationException are still sorted and
        // returned.
        var remoteResults = new RemoteResults<GetExternalEventSourceResponseDto>(sourceDto =>
        {
          var externalEventSource = ConvertDtoToExternalEventSource(sourceDto);
          externalEventSources.Add(externalEventSource);
        });
        // One request per server known to the server information service, built from its ServerId.
        var sourcesForEachServer = serverInformationService
                                   .GetAllServerInformation()
                                   .Select(server => new GetExternalEventSourceRequestDto(server.ServerId))
                                   .ToList();

        await externalEventManagementFacade.GetExternalEventSourcesAsync(sourcesForEachServer, remoteResults, getExternalEventSourcesCts.Token);
      }
      catch (CommunicationException)
      {
        Log.Warn("Failed to load sources from server.");
      }

      // Example: sources (server B, id 1), (A, 7) and (A, 2) become (A, 2), (A, 7), (B, 1).
      externalEventSources.Sort(SourceModelSort);
      return externalEventSources;
    }

    /// <summary>
    /// Comparison for List.Sort. Reference-equal models give 0. Otherwise server names are compared
    /// ordinally, and a null name from GetServerName sorts first. When the names are equal,
    /// SourceId decides.
    /// </summary>
    static int SourceModelSort(ExternalEventSourceModel model1, ExternalEventSourceModel model2)
    {
      if (model1 == model2) return 0;
      return model1.ServerName != model2.ServerName
               ? string.CompareOrdinal(model1.ServerName, model2.ServerName)
               : model1.SourceId.CompareTo(model2.SourceId);
    }

    private void RestartLoadingExternalEventSources()
    {
      CancelGetExternalEventSources();
      getExternalEventSourcesCts = new CancellationTokenSource();
    }

    private ExternalEventSourceModel ConvertDtoToExternalEventSource(GetExternalEventSourceResponseDto dto)
    {
      // IsServerConnected starts true because the DTO came back from that server. ViewName falls
      // back to a resource text when the view name is null or empty.
      return new ExternalEventSourceModel
             {
               Name = dto.Name,
               SourceId = dto.SourceId,
               SourceKey = dto.SourceKey,
               ViewId = dto.View.Id,
               ViewName = string.IsNullOrEmpty(dto.View.Name) ? Resources.ExternalDataSource_NoViewName : dto.View.Name,
               ServerId = dto.ServerId,
               IsServerConnected = true,
               ServerName = GetServerName(dto.ServerId)
             };
    }

    /// <summary>
    /// Matches the DTO's Guid against all known servers and returns null when the server is no
    /// longer listed.
    /// </summary>
    private string GetServerName(Guid serverGuid)
    {
      var serverId = new ServerId(serverGuid);
      var serverInformation = serverInformationService.GetAllServerInformation().FirstOrDefault(s => s.ServerId == serverId);
      return serverInformation?.Name;
    }

    private void OnServerChanged(object sender, ServersChangedEventArgs e)
    {
      // Any added or removed server triggers a full reload. The task is not awaited because the
      // event handler returns void.
      PopulateExternalEventSourcesViewAsync().FailOnFaulted();
    }

    private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
    {
      // A reconnect reloads everything. Any other state keeps that server's rows visible and only
      // marks them as not connected.
      var serverIsConnected = e.NewConnectionState == ServerConnectionState.Connected;
      if(serverIsConnected)
      {
        PopulateExternalEventSourcesViewAsync().FailOnFaulted();
      }
      else
      {
        DisableSourcesWhenServerNotConnected(e.ServerId);
      }
    }

    private void DisableSourcesWhenServerNotConnected(ServerId serverId)
    {
      foreach (var source in ExternalEventSources.Where(s => s.ServerId == serverId))
      {
        source.IsServerConnected = false;
      }
    }

    #endregion

    #region External Data Source Dialog

    private async Task AddExternalDataSourceAsync()
    {
      // The dialog receives the current sources. The list is reloaded only when ShowDialog returns
      // true, so cancel or close (false or null) leaves it untouched.
      ExternalDataSourceDialogViewModel dialogViewModel = externalDataSourceDialogViewModelProvider(
                                                                   ExternalDataSourceDialogViewModel.ProviderParameters.CreateForAdd(ExternalEventSources));
      var result = viewService.ShowDialog<ExternalDataSourceDialogView>(this, dialogViewModel);

      if (result == true)
      {
        await PopulateExternalEventSourcesViewAsync();
      }
    }

    private async Task EditExternalDataSourceAsync()
    {
      var selectedSource = SelectedItems.Cast<ExternalEventSourceModel>().First();
      // The dialog receives every other source, matched on both SourceId and ServerId, because the
      // code treats that pair as the identity of a source.
      ExternalDataSourceDialogViewModel dialogViewModel = externalDataSourceDialogViewModelProvider(
                                                            ExternalDataSourceDialogViewModel.ProviderParameters.CreateForEdit(selectedSource, ExternalEventSources.Where(s => s.SourceId != selectedSource.SourceId || s.ServerId != selectedSource.ServerId).ToList()));
      var result = viewService.ShowDialog<ExternalDataSourceDialogView>(this, dialogViewModel);

      if (result == true)
      {
        await PopulateExternalEventSourcesViewAsync();

        // The reload creates new model instances, so the old selection no longer refers to listed
        // objects. It is cleared, and the new instance with the same SourceId and ServerId is
        // selected instead.
        SelectedItems.Clear();
        // The edited source may be gone after the reload, for example when its server
        // failed to answer, and then nothing is selected.
        var editedSource = ExternalEventSources.FirstOrDefault(s => s.SourceId == selectedSource.SourceId && s.ServerId == selectedSource.ServerId);
        if (editedSource != null)
        {
          SelectedItems.Add(editedSource);
        }
      }
    }
    #endregion

    #region Remove

    private async Task RemoveExternalDataSourceAsync()
    {
      var result = ShowRemoveConfirmationDialog();

      if (result == MessageBoxResult.Yes)
      {
        // Deferred query. ToList inside the progress callback enumerates the selection, which
        // happens before the reload below replaces the list.
        var externalEventSourceDtos = SelectedItems
          .Cast<ExternalEventSourceModel>()
          .Select(model => new RemoveExternalEventSourceRequestDto(model.ServerId, model.SourceId));
        await RemoveSourceWhileShowingProgressAsync(externalEventSourceDtos);
        // Reloads after the removal call so the list shows what the servers now hold.
        await PopulateExternalEventSourcesViewAsync();
      }
    }

    private MessageBoxResult ShowRemoveConfirmationDialog()
    {
      var result = viewService.ShowMessageBoxWithTelemetry(
        this,
        Resources.ExternalEventManagement_Remove_Confirm,
        Resources.ExternalEventManagement_Remove_Title,
        MessageBoxButton.YesNo,
        MessageBoxImage.Question,
        UserInteractionTelemetryResources.RemoveExternalDataSource);
      return result;
    }

    private async Task RemoveSourceWhileShowingProgressAsync(IEnumerable<RemoveExternalEventSourceRequestDto> sources)
    {
      // The progress service supplies the model and a token. Passing the token on lets a cancel
      // from the progress display reach the removal call.
      await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
      {
        model.Title = Title;
        model.Message = Resources.ExternalEventManagement_Removing_Sources;
        // Any exception from the removal is tied to this failure message on the progress model.
        model.AddErrorMessage<Exception>(Resources.ExternalEventManagement_Failed_Removing);
        await externalEventManagementFacade.RemoveExternalEventSourcesAsync(sources.ToList(), ct);
      }, UserInteractionTelemetryResources.RemovingExternalDataSources);
    }

    #endregion
  }
}
