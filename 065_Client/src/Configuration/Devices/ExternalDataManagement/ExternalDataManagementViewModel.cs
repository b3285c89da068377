/*
 * Backs the configuration page that lists external data sources from all servers and lets users
 * with system-management rights add, edit and remove them. OnLoadedAsync subscribes to server
 * events and fills ExternalDataSources. Every later change goes back through
 * PopulateExternalDataSourcesViewAsync, which replaces the whole list: a server added or removed,
 * a server reconnecting, a dialog closing with true, or a removal finishing. A server losing its
 * connection is handled in place by flagging its sources instead of reloading. Add and edit open
 * ExternalDataSourceDialogView with a view model from the injected factory, while removal is
 * confirmed by a message box and run by the facade under a progress dialog.
 */
namespace Client.Configuration.Devices.ExternalDataManagement;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Extensions.System.Threading;
using Client.Common.Telemetering;
using Client.Configuration.Devices.ExternalDataManagement.Private;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Recordings.ExternalData;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.VideoSourceHandling.ExternalData.Management;

/// <summary>
/// The overrides below give the base class this page's help topic, automation id, telemetry name,
/// title, tooltip and navigation id.
/// </summary>
internal class ExternalDataManagementViewModel : DeviceConfigurationItemBase
{
    private readonly IServerInformationService serverInformationService;
    private readonly IExternalDataManagementFacade externalDataManagementFacade;
    private readonly IExternalDataSourceService externalDataSourceService;
    private readonly IViewService viewService;
    private readonly IProgressService progressService;
    /// <summary>
    /// Factory that turns ProviderParameters, built for either add or edit mode, into a new dialog
    /// view model each time a dialog is opened.
    /// </summary>
    private readonly Func<ExternalDataSourceDialogViewModel.ProviderParameters, ExternalDataSourceDialogViewModel>
        externalDataSourceDialogViewModelProvider;

    /// <summary>
    /// Token source for the current load. It is replaced at the start of each load, and is
    /// cancelled, disposed and set to null on unload.
    /// </summary>
    private CancellationTokenSource? getExternalDataSourcesCts;

    public ExternalDataManagementViewModel(
        IServerInformationService serverInformationService,
        IExternalDataManagementFacade externalDataManagementFacade,
        IViewService viewService,
        IProgressService progressService,
        Func<ExternalDataSourceDialogViewModel.ProviderParameters, ExternalDataSourceDialogViewModel>
            externalDataSourceDialogViewModelProvider,
        IExternalDataSourceService externalDataSourceService)
        : base(viewService)
    {
        this.serverInformationService = serverInformationService;
        this.externalDataManagementFacade = externalDataManagementFacade;
        this.viewService = viewService;
        this.progressService = progressService;
        this.externalDataSourceDialogViewModelProvider = externalDataSourceDialogViewModelProvider;
        this.externalDataSourceService = externalDataSourceService;

        // Add is always enabled. Edit needs exactly one selected row. Remove needs at least one
        // selected row, and none of them may have a ComponentName.
        AddExternalDataSourceCommand = new RelayCommandAsync(AddExternalDataSourceAsync);
        EditExternalDataSourceCommand = new RelayCommandAsync(EditExternalDataSourceAsync, this.OneSelected);
        RemoveExternalDataSourceCommand = new RelayCommandAsync(RemoveExternalDataSourceAsync, this.CanRemoveSource);
        // Starts empty rather than null so the CanExecute predicates and OnUnloaded can use it
        // before the view binds a selection.
        SelectedItems = [];
        ExternalDataSources = new ConcurrentObservableCollection<ExternalDataSourceModel>();
    }

    public IConcurrentObservableCollection<ExternalDataSourceModel> ExternalDataSources
    {
        get => Get<IConcurrentObservableCollection<ExternalDataSourceModel>>();
        set => Set(value);
    }

    public bool IsLoading
    {
        get => Get<bool>();
        set => Set(value);
    }

    public ObservableCollection<object> SelectedItems
    {
        get => Get<ObservableCollection<object>>();
        set => Set(value);
    }

    public override string HelpTopic => "external-data-sources";

    public override string AutomationId => "external_data_management_config_item";

    public override string TelemetryName => UserInteractionTelemetryResources.ExternalDataManagement;

    public override string Title => Properties.Resources.ExternalDataManagement_Title;

    public override string ToolTip => Properties.Resources.ExternalDataManagement_Tip;

    public override ConfigureItemId NavigationId => ConfigureItemId.ExternalDataSources;

    public ICommand AddExternalDataSourceCommand { get; }

    public ICommand EditExternalDataSourceCommand { get; }

    public ICommand RemoveExternalDataSourceCommand { get; }

    /// <summary>
    /// Only users whose permissions include CanManageSystem get this page.
    /// </summary>
    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
        return permissions.CanManageSystem;
    }

    /// <summary>
    /// The subscriptions here must match the unsubscriptions in OnUnloaded one for one, or handlers
    /// would pile up across repeated loads.
    /// </summary>
    public override async Task OnLoadedAsync()
    {
        await base.OnLoadedAsync();
        serverInformationService.ServerAdded += OnServerChanged;
        serverInformationService.ServerRemoved += OnServerChanged;
        serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;

        await PopulateExternalDataSourcesViewAsync();
    }

    /// <summary>
    /// Clearing the selection means a later load starts with Edit and Remove disabled.
    /// </summary>
    public override void OnUnloaded()
    {
        base.OnUnloaded();
        serverInformationService.ServerAdded -= OnServerChanged;
        serverInformationService.ServerRemoved -= OnServerChanged;
        serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
        SelectedItems.Clear();
        CancelGetExternalDataSources();
    }

    /// <summary>
    /// Safe to call when no load has started, since both calls are null-conditional and the field
    /// ends up null either way.
    /// </summary>
    private void CancelGetExternalDataSources()
    {
        this.getExternalDataSourcesCts?.Cancel();
        this.getExternalDataSourcesCts?.Dispose();
        this.getExternalDataSourcesCts = null;
    }

    /// <summary>
    /// Example: selecting two sources, one of which has ComponentName set, disables Remove.
    /// Selecting nothing also disables it, because Any() is false.
    /// </summary>
    private bool CanRemoveSource()
    {
        return SelectedItems.Any() &&
               SelectedItems.Cast<ExternalDataSourceModel>().All(model => string.IsNullOrEmpty(model.ComponentName));
    }

    private bool OneSelected()
    {
        return SelectedItems.Count == 1;
    }

    /// <summary>
    /// On a CommunicationException or a cancellation, the failure is only logged and the previous
    /// list is left in place. IsLoading is reset in finally on every path.
    /// </summary>
    private async Task PopulateExternalDataSourcesViewAsync()
    {
        RestartLoadingExternalDataSources();
        try
        {
            this.IsLoading = true;
            var externalDataSources = await this.externalDataSourceService.GetExternalDataSourcesAsync();
            // Clear and AddRange run under one write lock, so readers of the concurrent collection
            // never see an empty or half-filled list between the two steps.
            this.ExternalDataSources.SyncLock.Write(() =>
            {
                this.ExternalDataSources.Clear();
                this.ExternalDataSources.AddRange(externalDataSources);
            });
        }
        catch (CommunicationException exception)
        {
            Log.Warn("Failed to load sources from database when loading view: {0}", exception);
        }
        catch (OperationCanceledException)
        {
            Log.Debug("Loading data cancelled");
        }
        finally
        {
            this.IsLoading = false;
        }
    }

    /// <summary>
    /// Called first by every load, so any earlier token source is cancelled and disposed before the
    /// new one takes its place.
    /// </summary>
    private void RestartLoadingExternalDataSources()
    {
        this.CancelGetExternalDataSources();
        this.getExternalDataSourcesCts = new CancellationTokenSource();
    }

    /// <summary>
    /// Event handlers cannot await, so the reload task is started here and passed to CrashOnFaulted
    /// instead of being awaited.
    /// </summary>
    private void OnServerChanged(object? sender, ServersChangedEventArgs e)
    {
        PopulateExternalDataSourcesViewAsync().CrashOnFaulted();
    }

    private void OnServerConnectionStateChanged(object? sender, ServerConnectionStateChangedEventArgs e)
    {
        // A reconnect does a full reload, which brings in fresh models for that server.
        if (e.NewConnectionState == ServerConnectionState.Connected)
        {
            PopulateExternalDataSourcesViewAsync().CrashOnFaulted();
            return;
        }

        // Any state other than Connected only marks that server's sources. The rows stay in the
        // list, and the change shows through the notifying IsServerConnected property.
        DisableSourcesWhenServerNotConnected(e.ServerId);
    }

    private void DisableSourcesWhenServerNotConnected(ServerId serverId)
    {
        foreach (var source in ExternalDataSources.Where(s => s.ServerId == serverId))
        {
            source.IsServerConnected = false;
        }
    }

    private async Task AddExternalDataSourceAsync()
    {
        // The dialog is given the current list of sources.
        var addDialog =
            this.externalDataSourceDialogViewModelProvider(
                ExternalDataSourceDialogViewModel.ProviderParameters.CreateForAdd(this.ExternalDataSources));
        var result = this.viewService.ShowDialog<ExternalDataSourceDialogView>(this, addDialog);

        // ShowDialog returns a nullable bool, so cancelling or closing the window (false or null)
        // leaves the list untouched.
        if (result == true)
        {
            await PopulateExternalDataSourcesViewAsync();
        }
    }

    private async Task EditExternalDataSourceAsync()
    {
        // First() relies on the command's OneSelected guard, which ensures exactly one item is
        // selected.
        var selectedSource = SelectedItems.Cast<ExternalDataSourceModel>().First();
        // A source counts as the same only if both SourceId and ServerId match. For example,
        // source 5 on server A is excluded, while source 5 on server B stays among the others.
        var otherSources = this.ExternalDataSources.Where(s =>
            s.SourceId != selectedSource.SourceId ||
            s.ServerId != selectedSource.ServerId).ToList();

        var editDialog = this.externalDataSourceDialogViewModelProvider(
            ExternalDataSourceDialogViewModel.ProviderParameters.CreateForEdit(selectedSource, otherSources));
        var result = this.viewService.ShowDialog<ExternalDataSourceDialogView>(this, editDialog);

        if (result == true)
        {
            await PopulateExternalDataSourcesViewAsync();
            SelectedItems.Clear();
            // The reload replaces every model instance, so the old reference is swapped for the
            // matching new one. If the source is no longer in the reloaded list, nothing is selected.
            var editedSource = ExternalDataSources.FirstOrDefault(s =>
                    s.SourceId == selectedSource.SourceId &&
                    s.ServerId == selectedSource.ServerId);
            if (editedSource != null)
            {
                SelectedItems.Add(editedSource); // Add updated model back into the SelectedItems
            }
        }
    }

    private async Task RemoveExternalDataSourceAsync()
    {
        // Answering No closes the dialog without removing anything or reloading.
        var removeDialogResult = ShowRemoveConfirmationDialog();

        if (removeDialogResult == MessageBoxResult.Yes)
        {
            // The Select is lazy. It reads SelectedItems when ToList runs inside the progress
            // callback, which happens before the reload that follows.
            var selectedModels = SelectedItems.Cast<ExternalDataSourceModel>().Select(model =>
                new RemoveExternalDataSourceRequestDto(model.ServerId, model.SourceId));

            await RemoveSourceWhileShowingProgressAsync(selectedModels);

            await PopulateExternalDataSourcesViewAsync();
        }
    }

    private MessageBoxResult ShowRemoveConfirmationDialog()
    {
        return this.viewService.ShowMessageBoxWithTelemetry(
            this,
            Properties.Resources.ExternalDataManagement_Remove_Confirm,
            Properties.Resources.ExternalDataManagement_Remove_Title,
            MessageBoxButton.YesNo,
            MessageBoxImage.Question,
            UserInteractionTelemetryResources.RemoveExternalDataSource);
    }

    private async Task RemoveSourceWhileShowingProgressAsync(
        IEnumerable<RemoveExternalDataSourceRequestDto> sources)
    {
        // The remove call runs inside the progress service, which supplies the progress view model
        // and the cancellation token passed to the facade.
        await this.progressService.ShowProgressWithTelemetryAsync(
            this,
            async (IProgressViewModel model, CancellationToken ct) =>
            {
                model.Title = Title;
                model.Message = Properties.Resources.ExternalDataManagement_Removing_Sources;
                // Registers a failure message shown for exceptions of type Exception raised while
                // the sources are removed.
                model.AddErrorMessage<Exception>(Properties.Resources.ExternalDataManagement_Failed_Removing);

                await externalDataManagementFacade.RemoveExternalDataSourcesAsync(sources.ToList(), ct);
            },
            UserInteractionTelemetryResources.RemovingExternalDataSources);
    }
}

/// <summary>
/// One row of the source list. Only IsServerConnected goes through the Notifier Get/Set store; the
/// other properties are plain auto-properties.
/// </summary>
public class ExternalDataSourceModel : Notifier, IFilterable
{
    public string Name { get; set; }

    public int SourceId { get; set; }

    public string SourceKey { get; set; }

    public int? ViewId { get; set; }

    public string? ViewName { get; set; }

    public string? ComponentName { get; set; }

    public Guid ServerId { get; set; }

    public string ServerName { get; set; }

    public bool IsServerConnected
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gives five text values for filtering; ViewName and ComponentName may be null. SourceId,
    /// ViewId and ServerId are not included, so a filter cannot match on them.
    /// </summary>
    public object[] GetFilterableObjects()
    {
        return new object[]
        {
            this.Name,
            this.SourceKey,
            this.ViewName,
            this.ComponentName,
            this.ServerName
        };
    }
}

/// <summary>
/// Name is required and fixed, and Id is fixed; Id and Version may be null, and only Version can
/// change after construction.
/// </summary>
public class ViewFrameModel
{
    public ViewFrameModel(int? id, string name, int? version)
    {
        Parameter.RequiresNotNull(name);
        Id = id;
        Name = name;
        Version = version;
    }

    public int? Id { get; }

    public string Name { get; }

    public int? Version { get; set; }

    /// <summary>
    /// Each access builds a new instance with no id or version and the localized no-view name.
    /// </summary>
    public static ViewFrameModel Empty => new ViewFrameModel(id: null, Properties.Resources.ExternalDataSource_NoViewName, version: null);
}
