/*
 * Drives the add-devices screen by keeping a discovered-device collection subscribed to the
 * currently selected server, running searches, tracking the user's selection and starting the add
 * wizard. OnLoaded attaches the event handlers and subscribes. A change of server, or the selected
 * server coming online, triggers a resubscribe that clears the list. The search command searches
 * with the cache invalidated. Both search paths share one cancellation source, the last
 * subscription task and one throttler, so starting either one cancels the previous run. Install
 * filters the installable devices, passes a connectivity warning and a certificate authority
 * passphrase check, checks recorder disk encryption and then shows the wizard modally.
 */
namespace Client.Configuration.Discovery.Private;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.Properties;
using Client.Application.Help;
using Client.Common.Certificates;
using Client.Common.LicenseHandlingNew;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.Dialogs;
using Client.Configuration.Discovery.Private.AddDevices;
using Client.Configuration.Discovery.Private.AddDevices.Wizard;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using ServerIdDto = WindowsClientApi.Common.ServerManagement.ServerIdDto;
using PrincipalIdentityDto = WindowsClientApi.Common.UserHandling.PrincipalIdentity.TotalUserPermissionsDto;
using Client.Application.Settings;
using WindowsClientApi.DeviceHandling.Devices;

/// <summary>
/// View model for the DiscoveryConfigurationItem.
/// </summary>
[SingleInstance]
[AcmOnly]
internal class AddDeviceViewModel : DeviceConfigurationItemBase, IDiscoveryViewModel, IHelpTopic
{
    /// <summary>
    /// After the collection's search or cache refresh returns, the run stays flagged as searching
    /// for this long unless cancelled. For example, a refresh that finishes in 2 seconds keeps
    /// IsSearching true, and the no-cameras text hidden, for about 32 seconds in total.
    /// </summary>
    private static readonly TimeSpan SimulatedSearchDuration = TimeSpan.FromSeconds(30);

    private readonly ITelvonexRecorderFacade telvonexRecorderFacade;
    private readonly IServerInformationService serverInformationService;
    private readonly Func<WizardState, IAddWizardViewModel> addWizardProvider;
    private readonly Func<ServerId, AddDeviceManuallyDialogViewModel> addDeviceManuallyProvider;
    private readonly Func<ServerId, EnterStreamManuallyDialogViewModel> enterStreamManuallyProvider;
    private readonly IViewService viewService;
    private readonly IDefaultCameraConfigurationUserSettings userSettings;
    private readonly IDispatcherService dispatcherService;
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper;
    private readonly IMissingPassphraseService missingPassphraseService;
    private readonly IConnectivityStatusService connectivityStatusService;

    /// <summary>
    /// Token source of the current search or subscribe run. Each run replaces it, and CancelSearch
    /// cancels, disposes and nulls it, so starting a new run cancels the body of the previous one.
    /// </summary>
    private CancellationTokenSource? searchCts;
    /// <summary>
    /// Last task returned by Devices.SubscribeAsync. It starts out completed, so the first await on
    /// it returns at once. The subscribe path and StopAndUnsubscribeAsync await it so that
    /// subscriptions do not overlap.
    /// </summary>
    private Task subscribeTask = Task.CompletedTask;
    /// <summary>
    /// Throttler created with a limit of 1 and shared by SearchAsync and
    /// SubscribeAndRefreshFromCacheAsync, so both search bodies pass through the same instance.
    /// </summary>
    private TaskThrottler searchThrottler = new(1);

    public AddDeviceViewModel(
        Func<IViewModelBase, IDiscoveredDeviceConcurrentObservableCollection> collectionProvider,
        ITelvonexRecorderFacade telvonexRecorderFacade,
        IServerInformationService serverInformationService,
        Func<WizardState, IAddWizardViewModel> addWizardProvider,
        Func<ServerId, AddDeviceManuallyDialogViewModel> addDeviceManuallyProvider,
        Func<ServerId, EnterStreamManuallyDialogViewModel> enterStreamManuallyProvider,
        IViewService viewService,
        IDefaultCameraConfigurationUserSettings userSettings,
        IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
        IDispatcherService dispatcherService,
        IGeneralUserSettings generalUserSettings,
        ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper,
        IMissingPassphraseService missingPassphraseService,
        IConnectivityStatusService connectivityStatusService)
        : base(viewService)
    {
        this.telvonexRecorderFacade = telvonexRecorderFacade;
        this.serverInformationService = serverInformationService;
        this.addWizardProvider = addWizardProvider;
        this.addDeviceManuallyProvider = addDeviceManuallyProvider;
        this.enterStreamManuallyProvider = enterStreamManuallyProvider;
        this.viewService = viewService;
        this.userSettings = userSettings;
        this.dispatcherService = dispatcherService;
        this.generalUserSettings = generalUserSettings;
        this.certificateAuthorityPassphraseHelper = certificateAuthorityPassphraseHelper;
        this.missingPassphraseService = missingPassphraseService;
        this.connectivityStatusService = connectivityStatusService;

        ServerSelectionViewModel = serverSelectionControlViewModel;
        ServerSelectionViewModel.HasPermission = this.HasAccess;

        // The collection is built with this view model as its argument, so each view model gets
        // its own collection.
        this.Devices = collectionProvider(this);

        // The explicit search invalidates the cache, unlike the load and server-change path, which
        // only refreshes from the cache.
        SearchCommand = new RelayCommandAsync(() => this.SearchAsync(invalidateCache: true));
        this.ManualSearchCommand = new RelayCommand(this.ManualSearch);
        this.EnterStreamCommand = new RelayCommand(this.FindStream);
        this.SelectedItems = [];
        this.StopSearchCommand = new RelayCommand(
            () =>
            {
                // Sets the collection's ignore flag for auto-discovery devices before cancelling.
                // Both search paths clear this flag again when their body starts.
                this.Devices.SetIsIgnoringAutoDiscoveryDevices(ignoreAutoDiscoveryDevices: true);
                this.CancelSearch();
            });

        // CanExecute is true only while GetInstallableDevices yields at least one device.
        // EvaluateCommands makes WPF query it again whenever the devices or the selection change.
        this.InstallCommand = new RelayCommandAsync(
            p => this.InstallAsync(),
            o => this.GetInstallableDevices().Any());

        this.ClearCommand = new RelayCommand(() =>
        {
            // Works like the stop command, and also empties the selection and the device list.
            this.Devices.SetIsIgnoringAutoDiscoveryDevices(ignoreAutoDiscoveryDevices: true);
            this.CancelSearchAndClearDiscoveredDevices();
        });

        this.InstallText = Properties.Resources.DiscoveryViewModel_Add;

        // Used as the view's filter: only device view models with IsVisible pass, and any other
        // object is rejected.
        this.DiscoveredDeviceFilter = o => o is IDiscoveredDeviceViewModel { IsVisible: true };
    }

    public override string HelpTopic => "add-devices";

    public override string AutomationId => "add_devices_config_item";

    public override string TelemetryName => UserInteractionTelemetryResources.AddDevice;

    public override string Title => Properties.Resources.Configuration_Title_AddDevices;

    public override string ToolTip => Properties.Resources.Configuration_AddDevices_Infotext;

    public override ConfigureItemId NavigationId => ConfigureItemId.DeviceDiscovery;

    public bool IsSearching
    {
        get => this.Get<bool>();
        private set => this.Set(value);
    }

    public IConfigServerSelectionControlViewModel ServerSelectionViewModel
    {
        get => this.Get<IConfigServerSelectionControlViewModel>();
        private set => this.Set(value);
    }

    public IDiscoveredDeviceConcurrentObservableCollection Devices
    {
        get => this.Get<IDiscoveredDeviceConcurrentObservableCollection>();
        private set => this.Set(value);
    }

    /// <summary>
    /// Evaluated again on every enumeration, so counts and Any checks always reflect the current
    /// contents of Devices.
    /// </summary>
    public IEnumerable<IDiscoveredDeviceViewModel> VisibleDevices => this.Devices.Where(d => d.IsVisible);

    public bool HasDevices => this.VisibleDevices.Any();

    public ObservableCollection<object> SelectedItems
    {
        get => this.Get<ObservableCollection<object>>();
        set => this.Set(value);
    }

    /// <summary>
    /// Cast throws InvalidCastException if anything other than an IDiscoveredDeviceViewModel is
    /// placed in SelectedItems.
    /// </summary>
    public IEnumerable<IDiscoveredDeviceViewModel> SelectedVisibleDevices => this.SelectedItems.Cast<IDiscoveredDeviceViewModel>().Where(d => d.IsVisible);

    /// <summary>
    /// Gets or sets the item in the list of displayed class items to scroll into view.
    /// </summary>
    public IDiscoveredDeviceViewModel ScrollIntoView
    {
        get => this.Get<IDiscoveredDeviceViewModel>();
        set => this.Set(value);
    }

    public ICommand InstallCommand { get; }

    public ICommand ManualSearchCommand { get; }

    public ICommand EnterStreamCommand { get; }

    public ICommand SearchCommand { get; }

    public ICommand StopSearchCommand { get; }

    public ICommand ClearCommand { get; }

    public bool ShowNoCamerasText
    {
        get => this.Get<bool>();
        set => this.Set(value);
    }

    public string FoundOrSelectedDevicesText
    {
        get => this.Get<string>();
        set => this.Set(value);
    }

    public string InstallText
    {
        get => this.Get<string>();
        set => this.Set(value);
    }

    public bool IncludePrerecordedVideo
    {
        // Writes straight through to the general user settings; this setter raises no
        // property-changed notification of its own.
        set => generalUserSettings.IncludeDemoCamerasInDeviceDiscovery = value;
        get => generalUserSettings.IncludeDemoCamerasInDeviceDiscovery;
    }

    public Predicate<object> DiscoveredDeviceFilter { get; }

    /// <summary>
    /// Every handler attached here is detached in OnUnloaded. The subscribe call runs
    /// fire-and-forget, and CrashOnFaulted surfaces a failure instead of losing it.
    /// </summary>
    public override void OnLoaded()
    {
        base.OnLoaded();

        ((INotifyCollectionChanged)this.Devices).CollectionChanged += this.OnDeviceCollectionChanged;
        this.Devices.DeviceUpdated += this.OnDeviceUpdated;

        this.SelectedItems.CollectionChanged += this.SelectedItemsOnCollectionChanged;
        this.ServerSelectionViewModel.ServerSelectionChanged += this.OnSelectedServerChanging;
        this.serverInformationService.ServerConnectionStateChanged += this.OnServerConnectionStateChanged;

        this.SubscribeAndRefreshFromCacheAsync(this.ServerSelectionViewModel.SelectedServerId).CrashOnFaulted();

        this.UpdateFoundOrSelectedDevicesText();
        this.EvaluateCommands();
    }

    /// <summary>
    /// Reverses OnLoaded, then cancels the run, clears the list and unsubscribes. Unlike
    /// StopAndUnsubscribeAsync, it does not wait for the pending subscription task.
    /// </summary>
    public override void OnUnloaded()
    {
        base.OnUnloaded();

        ((INotifyCollectionChanged)this.Devices).CollectionChanged -= this.OnDeviceCollectionChanged;
        this.Devices.DeviceUpdated -= this.OnDeviceUpdated;

        this.SelectedItems.CollectionChanged -= this.SelectedItemsOnCollectionChanged;
        this.ServerSelectionViewModel.ServerSelectionChanged -= this.OnSelectedServerChanging;
        this.serverInformationService.ServerConnectionStateChanged -= this.OnServerConnectionStateChanged;

        this.CancelSearchAndClearDiscoveredDevices();
        this.Devices.Unsubscribe();
    }

    /// <summary>
    /// Lets a caller wait until the last subscription task has finished after cancelling and
    /// unsubscribing. A fault in that task is rethrown to the caller.
    /// </summary>
    public async Task StopAndUnsubscribeAsync()
    {
        this.CancelSearch();
        this.Devices.Unsubscribe();

        await this.subscribeTask;
    }

    private void EvaluateCommands()
    {
        // Queued on the UI thread so that WPF queries CanExecute again, for example for
        // InstallCommand, even when a change is raised from a background thread.
        this.dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
    }

    /// <summary>
    /// Unsubscribes and clears the list before creating a new token source. The cancellation inside
    /// CancelSearchAndClearDiscoveredDevices therefore hits the previous token and never the new
    /// one.
    /// </summary>
    private async Task SubscribeAndRefreshFromCacheAsync(ServerId serverId)
    {
        this.Devices.Unsubscribe();
        this.CancelSearchAndClearDiscoveredDevices();

        this.searchCts = new CancellationTokenSource();
        var ct = this.searchCts.Token;

        // This outer try swallows any OperationCanceledException raised by the throttler's Run
        // itself, which is also given ct. The inner catch handles cancellation inside the body.
        try
        {
            await this.searchThrottler.Run(
                async () =>
                {
                    try
                    {
                        this.IsSearching = true;

                        // Waits for the previous subscription to finish. The check that follows
                        // stops this body if a newer run cancelled it in the meantime, so a stale
                        // server is never subscribed.
                        await this.subscribeTask;
                        ct.ThrowIfCancellationRequested();

                        this.Devices.SetIsIgnoringAutoDiscoveryDevices(ignoreAutoDiscoveryDevices: false);

                        this.ShowNoCamerasText = false;

                        this.subscribeTask = this.Devices.SubscribeAsync(serverId);
                        this.subscribeTask.CrashOnFaulted(); // If subscribe was not awaited above, this is set as a task here to force exception in case it faults.

                        // SubscribeAsync is not awaited, so the refresh from the cache runs while
                        // the subscription is still in progress.
                        await this.Devices.RefreshFromCacheAsync(ct);

                        await Task.Delay(SimulatedSearchDuration, ct);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    finally
                    {
                        // Runs after completion and after cancellation alike, so the no-cameras
                        // text reflects what is visible once searching stops.
                        this.ShowNoCamerasText = !this.VisibleDevices.Any();
                        this.IsSearching = false;
                    }
                },
                ct);
        }
        catch (OperationCanceledException)
        {
        }
    }

    /// <summary>
    /// Unlike the subscribe path, this method keeps the existing devices and clears only the
    /// selection. Run gets no token here, and there is no outer cancellation catch.
    /// </summary>
    private async Task SearchAsync(bool invalidateCache)
    {
        this.CancelSearch();

        this.searchCts = new CancellationTokenSource();
        var ct = this.searchCts.Token;

        await this.searchThrottler.Run(
            async () =>
            {
                try
                {
                    this.IsSearching = true;

                    this.Devices.SetIsIgnoringAutoDiscoveryDevices(ignoreAutoDiscoveryDevices: false);

                    this.SelectedItems.Clear();

                    this.ShowNoCamerasText = false;

                    await this.Devices.SearchAsync(invalidateCache, ct);

                    await Task.Delay(SimulatedSearchDuration, ct);
                }
                catch (OperationCanceledException)
                {
                }
                finally
                {
                    this.ShowNoCamerasText = !this.VisibleDevices.Any();
                    this.IsSearching = false;
                }
            });
    }

    private void CancelSearch()
    {
        // Null-conditional calls make repeat calls harmless. A token already captured by a running
        // body still reports cancellation after Dispose.
        this.searchCts?.Cancel();
        this.searchCts?.Dispose();
        this.searchCts = null;
    }

    private void CancelSearchAndClearDiscoveredDevices()
    {
        this.CancelSearch();
        this.ClearDiscoveredDevices();
    }

    private void ClearDiscoveredDevices()
    {
        // The selection is emptied before the devices, so SelectedItems never holds devices that
        // have been removed. Afterwards the counts text and the commands are refreshed.
        this.SelectedItems.Clear();
        this.Devices.Clear();
        this.ShowNoCamerasText = false;

        this.UpdateFoundOrSelectedDevicesText();
        this.EvaluateCommands();
    }

    private void ManualSearch()
    {
        var viewModel = this.addDeviceManuallyProvider(
            this.ServerSelectionViewModel.SelectedServerId);

        // A dialog result of false or null, as when the user cancels, leaves the list and the
        // selection untouched.
        if (this.viewService.ShowDialog<AddDeviceManuallyDialog>(this, viewModel) != true)
        {
            return;
        }

        this.ShowNoCamerasText = false;

        // Only a single-address search is mapped back to matching visible devices to select. An IP
        // range search selects nothing.
        if (viewModel.IsIpRangeSearch == false)
        {
            var deviceToSelect = this.VisibleDevices.Where(d => DiscoveryHelper.IsSameDevice(d.Device.DeviceConnection, viewModel.SingleAddressInformation)).ToList();

            this.SelectAndScrollToDevice(deviceToSelect);
        }
    }

    private void FindStream()
    {
        var viewModel = this.enterStreamManuallyProvider(
            this.ServerSelectionViewModel.SelectedServerId);

        if (this.viewService.ShowDialog<EnterStreamManuallyDialog>(this, viewModel) != true)
        {
            return;
        }

        this.ShowNoCamerasText = false;

        // Selects the visible devices whose connection matches the entered stream address, if any
        // are already listed.
        var deviceToSelect = this.VisibleDevices.Where(d => DiscoveryHelper.IsSameDevice(d.Device.DeviceConnection, viewModel.AddressInformation)).ToList();

        this.SelectAndScrollToDevice(deviceToSelect);
    }

    private void SelectAndScrollToDevice(IList<IDiscoveredDeviceViewModel> devicesToSelect)
    {
        // An empty or null match list is a no-op, which keeps the current selection.
        if (devicesToSelect == null || devicesToSelect.IsEmpty())
        {
            return;
        }

        // Dispatched to the UI thread because SelectedItems and ScrollIntoView are bound to the
        // view. The selection is replaced, not extended, and the view scrolls to the last match.
        this.dispatcherService.BeginDispatchOnUIThread(() =>
        {
            this.SelectedItems.Clear();
            foreach (var device in devicesToSelect)
            {
                this.SelectedItems.Add(device);
            }

            this.ScrollIntoView = devicesToSelect.Last();
        });
    }

    private void UpdateFoundOrSelectedDevicesText()
    {
        if (this.VisibleDevices.Any(d => d.IsVisible) == false)
        {
            this.FoundOrSelectedDevicesText = string.Empty;
        }

        // Counts the installable devices once. The count feeds both texts below.
        var numberOfInstallableDevices = this.GetInstallableDevices().Count();

        // Selected visible devices take precedence. For example, with 5 visible, 2 selected and 1
        // of those installable, the text is SetupWizard_SelectedDevices formatted with 2 and 1.
        // With nothing selected it is SetupWizard_FoundDevices formatted with 5 and the
        // installable count of all visible devices.
        if (this.SelectedVisibleDevices.Any())
        {
            this.FoundOrSelectedDevicesText = Properties.Resources.SetupWizard_SelectedDevices.FormatUI(this.SelectedVisibleDevices.Count(), numberOfInstallableDevices);
        }
        else
        {
            this.FoundOrSelectedDevicesText = Properties.Resources.SetupWizard_FoundDevices.FormatUI(this.VisibleDevices.Count(), numberOfInstallableDevices);
        }

        // With zero installable devices the plain Add text is shown. Otherwise the count is shown,
        // for example Add_Multiple formatted with 3.
        this.InstallText = numberOfInstallableDevices == 0
                               ? Properties.Resources.DiscoveryViewModel_Add
                               : Properties.Resources.DiscoveryViewModel_Add_Multiple.FormatUI(
                                   numberOfInstallableDevices);
    }

    private IEnumerable<IDiscoveredDeviceViewModel> GetInstallableDevices()
    {
        // Works on the selected visible devices if any exist, and otherwise on all visible ones. A
        // device qualifies only if it has no error status, has its tilt orientation set, has a
        // non-empty MAC address and needs no new password. For example, with nothing selected and
        // 3 visible devices of which one has an empty MAC address, 2 are installable.
        return this.SelectedVisibleDevices.Any()
            ? this.SelectedVisibleDevices.Where(
                c => !c.Device.ErrorStatusDto.HasError &&
                     !c.Device.ErrorStatusDto.IsTiltOrientationNotSet &&
                     !string.IsNullOrEmpty(c.Device.MacAddress) &&
                     !SetPasswordStatusHelper.RequiresNewPassword(c.Device))
            : this.VisibleDevices.Where(
                c => !c.Device.ErrorStatusDto.HasError &&
                     !c.Device.ErrorStatusDto.IsTiltOrientationNotSet &&
                     !string.IsNullOrEmpty(c.Device.MacAddress) &&
                     !SetPasswordStatusHelper.RequiresNewPassword(c.Device));
    }

    private async Task InstallAsync()
    {
        var devicesToInstall = this.GetInstallableDevices().ToList();
        // Devices that the helper rejects are dropped from the list and reported to telemetry
        // before anything else happens.
        devicesToInstall = DiscoveryHelper.RemoveAndReportInvalidDevicesToTelemetry(devicesToInstall).ToList();

        var serverId = this.ServerSelectionViewModel.SelectedServerId;

        // Either check can end the install. A declined offline warning or a failed passphrase step
        // returns before the wizard state is built.
        if (!await this.ShowLicenseSyncWarningIfNeededAsync(serverId))
        {
            return;
        }

        if (!await this.TrySetCertificateAuthorityPassphraseAsync(serverId))
        {
            return;
        }

        // Cameras and all other devices go into separate lists of the wizard state. Only the
        // non-camera list is checked for recorder encryption.
        var state = new WizardState(this.userSettings, serverId)
        {
            Cameras = devicesToInstall.Where(d => d.IsCamera).ToList(),
            Devices = devicesToInstall.Where(d => !d.IsCamera).ToList(),
        };

        state.AllTelvonexRecordersHaveEncryptedStorage = await this.AllTelvonexRecorderStoragesAreEncryptedAsync(state, CancellationToken.None);

        var wizardViewModel = this.addWizardProvider(state);

        // The wizard is shown modally. The selection is cleared only after it closes, which in
        // turn refreshes the texts and the commands.
        this.viewService.ShowDialog<AddWizardView>(this, wizardViewModel);

        this.SelectedItems.Clear();
    }

    private async Task<bool> ShowLicenseSyncWarningIfNeededAsync(ServerId serverId)
    {
        using var cts = new CancellationTokenSource();
        var serverConnectivity = await this.connectivityStatusService.GetConnectivityStatusAsync(serverId, cts.Token);

        // Warns only when a status comes back and reports offline. In that case OK continues and
        // Cancel aborts. A null status or an online server continues without a prompt.
        if (serverConnectivity?.IsOnline == false)
        {
            return this.viewService.ShowMessageBoxWithTelemetry(
                       this,
                       Properties.Resources.MethodView_LicenseSyncRequiredWarning,
                       Properties.Resources.ConnectedService_ServerIsOffline,
                       MessageBoxButton.OKCancel,
                       MessageBoxImage.Warning,
                       UserInteractionTelemetryResources.LicenseSyncRequiredWarning) == MessageBoxResult.OK;
        }

        return true;
    }

    private async Task<bool> TrySetCertificateAuthorityPassphraseAsync(ServerId serverId)
    {
        var tryPassphraseResult = await this.certificateAuthorityPassphraseHelper.TryGetPassphraseIfNeededAsync(serverId, new PasswordDialogViewModel(), this);
        var isSuccessful = false;

        // UserAddedPassphrase succeeds only if the missing-passphrase service handles it.
        // AlreadyExists, CertificateAuthorityMissing and UserAddedEmptyPassphrase count as
        // success. Any other result type returns false.
        switch (tryPassphraseResult.ResultType)
        {
            case TryGetPassphraseResultType.UserAddedPassphrase:
                {
                    // Missing passphrase
                    if (await this.missingPassphraseService.HandleMissingPassphraseAsync(this, new[] { serverId }, tryPassphraseResult.Passphrase))
                    {
                        isSuccessful = true;
                    }
                    break;
                }

            case TryGetPassphraseResultType.AlreadyExists:
            case TryGetPassphraseResultType.CertificateAuthorityMissing:
            case TryGetPassphraseResultType.UserAddedEmptyPassphrase:
                {
                    isSuccessful = true;
                    break;
                }
        }

        return isSuccessful;
    }

    private async Task<bool> AllTelvonexRecorderStoragesAreEncryptedAsync(WizardState state, CancellationToken ct)
    {
        Log.Debug("Checking if Telvonex recorders to add have encrypted storage.");

        // Starts one encryption query per recorder among the non-camera devices, all before any of
        // them is awaited, so the queries run concurrently.
        var allTasks = state.Devices
                            .Where(discoveredDeviceViewModel => discoveredDeviceViewModel.Device.ProductType == ProductType.TelvonexRecorder)
                            .Select(telvonexRecorderDiscoveredDeviceViewModel => this.telvonexRecorderFacade.IsDiskEncryptedAsync((ServerIdDto)telvonexRecorderDiscoveredDeviceViewModel.Device.ServerId, telvonexRecorderDiscoveredDeviceViewModel.Device.MacAddress, ct))
                            .ToArray();

        // With no recorders in the list, encryption is irrelevant and the result is true.
        if (!allTasks.Any())
        {
            Log.Debug("There are no Telvonex recorders being added. Storage encryption is not relevant.");
            return true;
        }

        try
        {
            // True only if every query returns true. A single unencrypted recorder makes the
            // result false.
            var result = (await Task.WhenAll(allTasks)).All(status => status);

            Log.Debug(
                result
                    ? "All Telvonex recorders to add have encrypted storage."
                    : "Not all Telvonex recorders to add have encrypted storage.");

            return result;
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
            // A non-fatal failure of any query is logged and treated as not encrypted.
            Log.Warn($"Failed to retrieve an Telvonex recorder storage encryption state. {exception}");
            return false;
        }
    }

    private void OnDeviceUpdated(object? sender, EventArgs e)
    {
        // A change to a single device can change its visibility or its installability, so the
        // counts and the commands are recomputed.
        this.UpdateFoundOrSelectedDevicesText();
        this.EvaluateCommands();
    }

    private void OnDeviceCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // While a search is running, the no-cameras text stays hidden. The finally block of the
        // search sets it once the run ends.
        if (this.IsSearching == false)
        {
            this.ShowNoCamerasText = !this.VisibleDevices.Any();
        }

        this.UpdateFoundOrSelectedDevicesText();
        // HasDevices is computed from the collection and raises no notification of its own, so its
        // change is announced here.
        this.OnPropertiesChanged(nameof(this.HasDevices));
        this.EvaluateCommands();
    }

    private void SelectedItemsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs args)
    {
        this.UpdateFoundOrSelectedDevicesText();
        this.EvaluateCommands();
    }

    private void OnSelectedServerChanging(object? sender, ServerSelectionChangedEventArgs e)
    {
        // Any change of server triggers a full resubscribe, which also empties the list and
        // cancels a running search.
        this.SubscribeAndRefreshFromCacheAsync(this.ServerSelectionViewModel.SelectedServerId).CrashOnFaulted();
    }

    private void OnServerConnectionStateChanged(object? sender, ServerConnectionStateChangedEventArgs e)
    {
        // Events for servers other than the selected one are ignored.
        if (e.ServerId != this.ServerSelectionViewModel.SelectedServerId)
        {
            return;
        }

        // Reacts only when the server moves into Online from another state. Offline to Online
        // resubscribes; Online to Online and Online to Offline are ignored.
        if (e.NewConnectionState != ServerConnectionState.Online || e.PreviousConnectionState == ServerConnectionState.Online)
        {
            return;
        }

        Log.Info("Handling server connection state changed: {0}", e.ServerId);

        this.SubscribeAndRefreshFromCacheAsync(this.ServerSelectionViewModel.SelectedServerId).CrashOnFaulted();
        this.EvaluateCommands();
    }
}
