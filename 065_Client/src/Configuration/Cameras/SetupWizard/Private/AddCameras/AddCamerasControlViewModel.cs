/*
 * Drives the setup wizard page where the user picks discovered cameras to add to a server. On load
 * it asks the installation facade how many video channel licenses are left, using the server id
 * stored by ApplyWizardDataToPageAsync. If the camera list is still empty, it then starts
 * discovery through the add-cameras service without awaiting it. The service owns the camera
 * collection; its events, the toggle command and the select-all box all refresh the select-all
 * state and every bound property, so counts, license warnings and CanNavigateToNext stay current.
 * AppendToWizardData hands the checked cameras to the wizard state, and the handlers attached in
 * OnLoaded are detached in OnUnloaded.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.Collections.ObjectModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Input;

  using Telvonex.Core.Logging;
  using Telvonex.UI.Mvvm;
  using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
  using Client.Common.UI.Wizard;

  using WindowsClientApi.Video.CameraInstallation;
  using Client.Properties;

  [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Don't dispose cancellation token sources.")]
  internal class AddCamerasControlViewModel : WizardPageViewModelBase<SetupWizardState>
  {
    private readonly IAddCamerasControlService addCamerasControlService;
    private readonly IAddCameraManuallyService addCameraManuallyService;
    private readonly ICameraInstallationFacade cameraInstallationFacade;
    private readonly IViewService viewService;
    private readonly ICommandManagerService commandManager;
    private readonly ISelectAllCheckBoxViewModel<IDiscoveredCameraViewModel> selectAllCheckBoxViewModel;
    private readonly ISetPasswordControlViewModel passwordControlViewModel;
    private readonly Action cancelAction;

    private Telvonex.ClientCommunication.Servers.ServerId serverId;
    /// <summary>
    /// Replaced with a new source by IndicateSearchInitialized at the start of each search;
    /// StopSearch acts only while it is not yet cancelled.
    /// </summary>
    private CancellationTokenSource cts;
    /// <summary>
    /// Fetched by TrySetVideoChannelsLeftAsync and compared with the service's count of checked
    /// licensed cameras to detect an exceeded limit.
    /// </summary>
    private int videoChannelLicensesLeft;

    public AddCamerasControlViewModel(
      IAddCamerasControlService addCamerasControlService, 
      IAddCameraManuallyService addCameraManuallyService,
      ICameraInstallationFacade cameraInstallationFacade,
      IViewService viewService,
      ICommandManagerService commandManager,
      ISelectAllCheckBoxViewModel<IDiscoveredCameraViewModel> selectAllCheckBoxViewModel,
      AddCamerasViewModelParameters parameters)
    {
      this.addCamerasControlService = addCamerasControlService;
      this.addCameraManuallyService = addCameraManuallyService;
      this.cameraInstallationFacade = cameraInstallationFacade;
      this.viewService = viewService;
      this.commandManager = commandManager;
      this.selectAllCheckBoxViewModel = selectAllCheckBoxViewModel;
      this.passwordControlViewModel = parameters.PasswordControlViewModel;
      this.cancelAction = parameters.CancelAction;

      SearchCommand = new RelayCommandAsync(this.ExecuteSearchAgainAsync);
      AddCommand = new RelayCommand(this.ExecuteAddManually);
      SelectedItems = new ObservableCollection<object>();
      // The select-all box works on the same service-owned collection that the page lists, so its
      // Update calls reflect the current checked states.
      selectAllCheckBoxViewModel.Items = Cameras;
      ToggleCheckSelectedCamerasCommand = new RelayCommand(ToggleCheckSelectedCameras, null);
      StopSearchCommand = new RelayCommand(this.StopSearch);
    }

    public IConcurrentObservableCollection<IDiscoveredCameraViewModel> Cameras
    {
      get { return this.addCamerasControlService.Cameras; }
    }

    public ObservableCollection<object> SelectedItems
    {
      get { return Get<ObservableCollection<object>>(); }
      set { Set(value); }
    }

    public override string Title
    {
      get { return Resources.SetupWizard_AddCameras; }
    }

    public ICommand AddCommand { get; private set; }

    public ICommand ToggleCheckSelectedCamerasCommand { get; private set; }

    public ICommand SearchCommand { get; private set; }

    public ICommand StopSearchCommand { get; private set; }

    public IDiscoveredCameraViewModel ScrollIntoView
    {
      get { return Get<IDiscoveredCameraViewModel>(); }
      set { Set(value); }
    }

    public bool IsSearching
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    public bool ShowNoCamerasText
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }
    
    public bool EnableSelectAll
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    /// <summary>
    /// Checked cameras take priority over found cameras. For example, with no cameras the text is
    /// empty; with 5 found and 3 checked it is the plural selected text with 3; with 5 found and 1
    /// checked it is the singular selected text. With 5 found and none checked it is the plural
    /// found text with 5.
    /// </summary>
    public string FoundOrSelectedCamerasText
    {
      get
      {
        if (!this.addCamerasControlService.Cameras.Any())
          return string.Empty;
        
        if (this.addCamerasControlService.Cameras.Any(c => c.IsChecked))
        {
          if (this.addCamerasControlService.Cameras.Count(c => c.IsChecked) != 1)
            return Resources.SetupWizard_SelectedCameras.FormatUI(this.NumberOfCheckedCameras);

          return Resources.SetupWizard_SelectedCamera;
        }

        if (this.addCamerasControlService.Cameras.Count() != 1)
          return Resources.SetupWizard_FoundCameras.FormatUI(this.addCamerasControlService.Cameras.Count());

        return Resources.SetupWizard_FoundCamera;
      }
    }

    public string LicensesExceededText
    {
      get
      {
        // The remaining count is negative here, so Math.Abs turns it into the excess. For example,
        // 2 licenses left and 5 checked licensed cameras gives -3, shown as 3.
        if (this.IsLicenseLimitExceeded)
          return Resources.SetupWizard_CameraLicensesExceeded.FormatUI(Math.Abs(this.NumberOfCamerasLeftToAdd));
        return string.Empty;
      }
    }

    public bool IsLicenseLimitExceeded
    {
      get { return this.NumberOfCamerasLeftToAdd < 0; }
    }

    public override bool CanNavigateToNext
    {
      get
      {
        // Moving on needs at least one checked camera and a remaining count of zero or more, so
        // using exactly the last license is allowed.
        return this.addCamerasControlService.Cameras.Any(c => c.IsChecked) && !(this.NumberOfCamerasLeftToAdd < 0);
      }
    }

    public ISelectAllCheckBoxViewModel<IDiscoveredCameraViewModel> SelectAllCheckBoxViewModel
    {
      get { return this.selectAllCheckBoxViewModel; }
    }

    private int NumberOfCheckedCameras
    {
      get { return this.addCamerasControlService.Cameras.Count(c => c.IsChecked); }
    }

    private int NumberOfCamerasLeftToAdd
    {
      // Uses the service's count of checked licensed cameras, not NumberOfCheckedCameras, so
      // checked cameras the service does not count here use no license.
      get { return this.videoChannelLicensesLeft - this.addCamerasControlService.NumberOfCheckedLicensedCameras; }
    }

    public override void OnLoaded()
    {
      base.OnLoaded();
      this.addCamerasControlService.CameraCheckedStateChanged += this.OnCameraCheckedStateChanged;
      this.addCamerasControlService.CameraWantsFocusChanged += this.OnCameraWantsFocusChanged;
      this.selectAllCheckBoxViewModel.IsCheckedChanged += this.OnSelectAllCheckBoxChanged;
      this.Cameras.CollectionChanged += this.OnCameraCollectionChanged;
    }

    public override void OnUnloaded()
    {
      // A running search is cancelled before the service unsubscribes and the handlers are
      // removed.
      this.StopSearch();
      this.addCamerasControlService.Unsubscribe();
      this.addCamerasControlService.CameraCheckedStateChanged -= this.OnCameraCheckedStateChanged;
      this.addCamerasControlService.CameraWantsFocusChanged -= this.OnCameraWantsFocusChanged;
      this.selectAllCheckBoxViewModel.IsCheckedChanged -= this.OnSelectAllCheckBoxChanged;
      this.Cameras.CollectionChanged -= this.OnCameraCollectionChanged;
      base.OnUnloaded();
    }

    public override async Task ApplyWizardDataToPageAsync(SetupWizardState wizardState, WizardDirection direction)
    {
      Log.Info("ControlEvent - Opening AddCameras page. From direction: {0}", direction);
      this.serverId = wizardState.ServerId;
      try
      {
        // A communication failure only shows a message box; the page stays open without a
        // subscription.
        await this.addCamerasControlService.SubscribeAsync(this.serverId);
      }
      catch (System.ServiceModel.CommunicationException exception)
      {
        this.NotifySearchFailed(exception);
      }
    }

    public override void AppendToWizardData(SetupWizardState wizardState, WizardDirection direction)
    {
      Log.Info("ControlEvent - Leaving AddCameras page. In direction: {0}", direction);
      wizardState.SelectedCameras = this.addCamerasControlService.Cameras
                                                                 .Where(c => c.IsChecked)
                                                                 .Select(c => c.Camera)
                                                                 .Evaluate();
      // The password page is skipped only when every selected camera reports password protection;
      // an unknown value (null) counts as unprotected.
      this.passwordControlViewModel.IsSkipped = wizardState.SelectedCameras.All(c => c.IsPasswordProtected ?? false);

      this.addCamerasControlService.Unsubscribe();
    }

    public override async Task OnLoadedAsync()
    {
      Log.Debug("Loaded");
      // Runs on every load, but discovery and the license lookup below run only when the list is
      // empty. Returning to a page that already has cameras keeps them and the earlier license
      // count.
      this.addCamerasControlService.SetOwnerViewModel(this);
      
      if (!this.addCamerasControlService.Cameras.Any())
      {
        this.IndicateSearchInitialized();
        // The select-all box is refreshed against the empty list before anything is found.
        this.selectAllCheckBoxViewModel.Update();
        if (await this.TrySetVideoChannelsLeftAsync())
        {
          this.NotifyAllPropertiesChanged();
          #pragma warning disable 4014 // Do not need to await this call.
          // Search runs in the background so loading completes immediately; FailOnFaulted deals
          // with a faulted task since nothing awaits it.
          this.ExecuteSearchAsync().FailOnFaulted();
          #pragma warning restore 4014
        }
      }
    }

    private async Task<bool> TrySetVideoChannelsLeftAsync()
    {
      try
      {
        // Don't add more cameras than is allowed (unless the user changes checkbox selections and gets under the limit).
        this.videoChannelLicensesLeft = await this.cameraInstallationFacade.GetVideoChannelLicensesLeftAsync((WindowsClientApi.Common.ServerManagement.ServerIdDto)this.serverId);
        return true;
      }
      catch (System.ServiceModel.CommunicationException exception)
      {
        this.NotifyGettingLicensesFailed(exception);
        // Without a license count the page cannot enforce the limit, so the wizard is cancelled.
        // Returning false also keeps OnLoadedAsync from starting a search.
        this.cancelAction();
        return false;
      }
    }

    private void OnSelectAllCheckBoxChanged(object sender, EventArgs e)
    {
      // An indeterminate (null) select-all state counts as unchecked when setting the service's
      // default checked state.
      this.addCamerasControlService.SelectPerDefault = this.SelectAllCheckBoxViewModel.IsChecked ?? false;
    }

    private async Task ExecuteSearchAgainAsync()
    {
      // The old selection is cleared before searching again. The true argument asks the service to
      // invalidate its cache instead of reusing earlier results.
      this.SelectedItems.Clear();
      this.IndicateSearchInitialized();

      await this.ExecuteSearchAsync(true);
    }

    private void IndicateSearchInitialized()
    {
      this.ShowNoCamerasText = false;
      this.EnableSelectAll = false;
      this.IsSearching = true;
      this.cts = new CancellationTokenSource();
    }

    private async Task ExecuteSearchAsync(bool shallInvalidateCache = false)
    {
      Log.Info("Start camera discovery");
      try
      {
        await this.addCamerasControlService.ExecuteSearchAsync(shallInvalidateCache);
      }
      catch (System.ServiceModel.CommunicationException exception)
      {
        this.NotifySearchFailed(exception);
      }
      finally
      {
        // Runs after success and failure alike, so the busy indicator always stops and the
        // empty-list text reflects the final collection.
        this.ShowNoCamerasText = !this.addCamerasControlService.Cameras.Any();
        this.IsSearching = false;
        Log.Info("End camera discovery");
      }
    }

    private void ExecuteAddManually()
    {
      this.addCameraManuallyService.ExecuteAddManually(this);
      // A manually added camera means the list is no longer empty, so the empty text is hidden and
      // select-all is enabled.
      this.ShowNoCamerasText = false;
      this.EnableSelectAll = true;
      NotifyAllPropertiesChanged();
    }

    private void ToggleCheckSelectedCameras(object parameter)
    {
      Log.Info("ControlEvent - Checking selected cameras capable of being added");
      // Only enabled selected cameras are affected; disabled ones keep their state.
      var selectedCameras = this.SelectedItems
                                .Cast<IDiscoveredCameraViewModel>()
                                .Where(c => c.IsEnabled)
                                .ToList();
      
      var singleCameraParameter = (IDiscoveredCameraViewModel)parameter;
      // With no parameter, all selected cameras are checked if any is unchecked, otherwise all are
      // unchecked. For example, selecting A (checked) and B (unchecked) checks both. A parameter
      // inside the selection spreads its checked state to the whole selection; one outside affects
      // only itself.
      if (singleCameraParameter == null)
      {
        var shallCheck = selectedCameras.Any(camera => !camera.IsChecked);
        this.ToggleCheckCameras(selectedCameras, shallCheck);
      }
      else if (selectedCameras.Contains(singleCameraParameter))
      {
        this.ToggleCheckCameras(selectedCameras, singleCameraParameter.IsChecked);
      }
      else
      {
        this.ToggleCheckCameras(new[] { singleCameraParameter }, singleCameraParameter.IsChecked);
      }
    }

    private void ToggleCheckCameras(IEnumerable<IDiscoveredCameraViewModel> cameras, bool shouldBeChecked)
    {
      // The assignment runs inside a lazy Select, so Evaluate is needed to enumerate it; otherwise
      // no camera would change.
      cameras.Select(camera => camera.IsChecked = shouldBeChecked).Evaluate();
      // Asks for command availability to be re-evaluated, since the checked count affects whether
      // the wizard can move on.
      this.commandManager.InvalidateRequerySuggested();
      // Counts, the license text and CanNavigateToNext all derive from checked states, so every
      // bound property is refreshed.
      this.NotifyAllPropertiesChanged();
      this.selectAllCheckBoxViewModel.Update();
    }

    private void StopSearch()
    {
      // Guards against a search that never started (null source) and against stopping twice.
      if (this.cts != null && !cts.IsCancellationRequested)
      {
        this.cts.Cancel();
        this.IsSearching = false;
        this.addCamerasControlService.StopSearch();
      }
    }

    private void NotifySearchFailed(Exception exception)
    {
      Log.Warn("Search failed {0}", exception);
      this.viewService.ShowMessageBox(
        this,
        Resources.SetupWizard_NotifySearchFailed,
        Resources.SetupWizard_NotifySearchFailed_Title,
        MessageBoxButton.OK,
        MessageBoxImage.Error);
    }

    private void NotifyGettingLicensesFailed(Exception exception)
    {
      Log.Warn("Getting licenses failed {0}", exception);
      this.viewService.ShowMessageBox(
        this,
        Resources.SetupWizard_ServerConnectionFailed,
        Resources.SetupWizard_ServerConnectionFailedTitle,
        MessageBoxButton.OK,
        MessageBoxImage.Error);
    }

    private void OnCameraCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Keeps the first selected camera in view while cameras are added or removed.
      if (this.SelectedItems.Any())
        this.ScrollIntoView = (IDiscoveredCameraViewModel)this.SelectedItems.First();
      // Any change to the collection, including the first camera found, enables select-all, and
      // bound counts are refreshed.
      this.EnableSelectAll = true;
      this.selectAllCheckBoxViewModel.Update();
      this.NotifyAllPropertiesChanged();
    }

    private void OnCameraCheckedStateChanged(object sender, CheckedStateChangedEventArgs e)
    {
      // A single camera's checkbox change can alter the select-all state, counts and whether Next
      // is allowed.
      this.selectAllCheckBoxViewModel.Update();
      this.NotifyAllPropertiesChanged();
    }

    private void OnCameraWantsFocusChanged(object sender, CameraWantsFocusEventArgs e)
    {
      // The camera asking for focus is scrolled into view and becomes the only selected item.
      this.ScrollIntoView = e.DiscoveredCamera;
      this.SelectedItems.Clear();
      this.SelectedItems.Add(e.DiscoveredCamera);
    }
  }
}
