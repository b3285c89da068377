/*
 * Configuration page item for cloud storage. It follows the selected server and reports it as
 * connected when that server's site registration is Permanent. It listens to server selection,
 * connection state and site registration events only while loaded. On each change it re-queries
 * the registration on the thread pool. Its commands open the server's cloud storage web page with
 * the current theme and language appended, open a fixed information page, or switch the
 * configuration tab to the cloud management page. Every command and status query uses the last
 * non-empty server id stored by UpdateServerInformation.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using CA.Core.Processes;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.Common.ConnectedServices;
using WindowsClientApi.Common.ConnectedServices.Dtos;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.SiteRegistration.Dtos;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Client.Common.SiteRegistration;
using Client.Tabs;

namespace Client.Configuration.ConnectedServices.CloudStorage
{
  internal class CloudStorageViewModel : ConnectedServicesConfigurationItemBase
  {
    private const string ReadMoreUrl = "https://www.camvendor.example/products/cloud-storage/";
    /// <summary>
    /// Last non-empty selected server; an empty selection leaves the previous id in place.
    /// </summary>
    private ServerId selectedServerId;

    private readonly IConnectedServicesUrlFacade connectedServicesUrlFacade;
    private readonly ITabService tabService;
    private readonly ISiteRegistrationService siteRegistrationService;
    private readonly IConnectedServicesUrlAppender connectedServicesUrlAppender;
    private readonly IProcessService processService;

    public CloudStorageViewModel(
      IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
      IConnectedServicesUrlFacade connectedServicesUrlFacade,
      ITabService tabService,
      ISiteRegistrationService siteRegistrationService,
      IConnectedServicesUrlAppender connectedServicesUrlAppender,
      IProcessService processService,
      IViewService viewService) : base(viewService)
    {
      ServerSelectionViewModel = serverSelectionControlViewModel;
      this.connectedServicesUrlFacade = connectedServicesUrlFacade;
      this.tabService = tabService;
      this.siteRegistrationService = siteRegistrationService;
      this.connectedServicesUrlAppender = connectedServicesUrlAppender;
      this.processService = processService;

      // The page command is asynchronous because the URL must first be fetched from the server.
      ShowCloudStoragePageCommand = new RelayCommandAsync(ShowCloudStoragePageAsync);
      ShowReadMorePageCommand = new RelayCommand(ShowReadMorePage);
      ManageConnectedServicesCommand = new RelayCommand(NavigateToManageConnectedServices);
    }

    /// <summary>
    /// Changed from a thread-pool task in UpdateIsConnected, not from the UI thread.
    /// </summary>
    public bool IsConnected
    {
      get => Get<bool>(nameof(IsConnected));
      private set => Set(value, nameof(IsConnected));
    }

    public IConfigServerSelectionControlViewModel ServerSelectionViewModel
    {
      get => Get<IConfigServerSelectionControlViewModel>(nameof(ServerSelectionViewModel));
      private set => Set(value, nameof(ServerSelectionViewModel));
    }

    public override string HelpTopic => "configure-cloud-storage";

    public override string AutomationId => "cloud_storage";
    public override string TelemetryName => UserInteractionTelemetryResources.CloudStorage;

    public override string ToolTip => Resources.ConnectedServices_CloudStorageToolTip;

    public override ConfigureItemId NavigationId => ConfigureItemId.CloudStorage;

    public override string Title => Resources.ConnectedServices_CloudStorageTitle;
    public bool IsSelected
    {
      get => Get<bool>();
      set => Set(value);
    }
    public ICommand ShowCloudStoragePageCommand { get; }
    public ICommand ManageConnectedServicesCommand { get; }
    public ICommand ShowReadMorePageCommand { get; }

    /// <summary>
    /// The cloud storage item should be shown regardless of the connection state.
    /// The access control will be reflected on the cloud storage web app.
    /// </summary>
    /// <param name="permissions">Ignored.</param>
    /// <returns>Always <c>false</c>.</returns>
    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
      return false;
    }

    public override void OnLoaded()
    {
      base.OnLoaded();

      // Removed again in OnUnloaded, so the item only reacts to events while it is shown.
      ServerSelectionViewModel.ServerSelectionChanged += OnSelectedServerChanged;
      ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStateChanged;
      siteRegistrationService.SiteRegistrationChanged += SiteRegistrationServiceOnSiteRegistrationChanged;
      // Refreshes once on load, since no event reports the state that already holds at that point.
      UpdateServerInformation();
    }

    public override void OnUnloaded()
    {
      ServerSelectionViewModel.ServerSelectionChanged -= OnSelectedServerChanged;
      ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStateChanged;
      siteRegistrationService.SiteRegistrationChanged -= SiteRegistrationServiceOnSiteRegistrationChanged;
      base.OnUnloaded();
    }

    private void SiteRegistrationServiceOnSiteRegistrationChanged(object sender, Telvonex.Core.Threading.EventArgs<SiteRegistrationInformationDto> e)
    {
      // Re-queries with the stored server id rather than with the event's payload.
      UpdateIsConnected();
    }

    private void OnSelectedServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
    {
      UpdateServerInformation();
    }

    private void OnSelectedServerChanged(object sender, ServerSelectionChangedEventArgs e)
    {
      UpdateServerInformation();
    }

    private void UpdateServerInformation()
    {
      var serverId = ServerSelectionViewModel.SelectedServerId;
      // An empty selection is ignored, so the connection state keeps describing the previous
      // server.
      if (serverId == ServerId.Empty)
      {
        return;
      }

      selectedServerId = serverId;
      UpdateIsConnected();
    }
    private void UpdateIsConnected()
    {
      // Runs without being awaited, so callers return at once and the result arrives later.
      Task.Run(async () =>
      {
        try
        {
          var siteRegInfo = await siteRegistrationService.GetSiteRegistrationInformationAsync(selectedServerId, CancellationToken.None);

          // For example, Temporary or Unregistered gives false, and only Permanent gives true.
          IsConnected = siteRegInfo.RegistrationStatus == RegistrationStatusDto.Permanent;
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
          // On failure IsConnected keeps its last value.
          Log.Warn($"Failed to update connection status from site registration information: {exception}");
        }
      });
    }

    private async Task ShowCloudStoragePageAsync()
    {
      try
      {
        var urlDto = await connectedServicesUrlFacade.GetMyCloudStorageUrlAsync(selectedServerId, CancellationToken.None);
        // The theme is appended first and the language second, each call taking the previous
        // result.
        var urlWithTheme = connectedServicesUrlAppender.AppendWithCurrentTheme(urlDto.Url);
        var urlWithTheAndLanguage = connectedServicesUrlAppender.AppendWithCurrentLanguage(urlWithTheme);

        processService.TryOpen(urlWithTheAndLanguage);
      }
      catch (Exception ex) when (ex.IsNotFatal())
      {
        // A failure is only logged, so the user sees no page and no message.
        Log.Info("Could not open webpage. {0}", ex);
      }
    }

    private void ShowReadMorePage()
    {
      processService.TryOpen(new Uri(ReadMoreUrl));
    }

    private void NavigateToManageConnectedServices()
    {
      // Uses the first configuration tab found; with none open, nothing happens.
      var manage = tabService.Tabs.OfType<ConfigurationTabViewModel>().FirstOrDefault();
      manage?.GoToPage(ConfigureItemId.CloudManagement);
    }
  }
}
