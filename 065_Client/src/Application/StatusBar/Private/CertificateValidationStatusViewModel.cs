/*
 * Drives a status-bar indicator that is true only while every connected server reports HTTPS
 * certificate validation as enabled. OnLoaded subscribes to certificate-settings messages and to
 * server added, removed and connection-state events. Each of these events, and the load itself,
 * triggers a full recomputation. The recomputation also rebuilds a list of servers with validation
 * turned off, which the redirect command reads to open the certificates configuration page for the
 * first such server. OnUnloaded detaches the same handlers.
 */
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Configuration.Tab;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Application.StatusBar.Private;

internal class CertificateValidationStatusViewModel : ViewModelBase, ICertificateValidationStatusViewModel
{
    private readonly ICertificateFacade certificateFacade;
    private readonly IEventMessenger eventMessenger;
    private readonly IConfigurationPageService configurationPageService;
    private readonly IServerInformationService serverInformationService;
    /// <summary>
    /// Cleared at the start of every recomputation, then filled with connected servers whose HTTPS
    /// settings report validation off, in the order the server IDs were enumerated.
    /// </summary>
    private readonly List<ServerId> serversWithHttpsValidationDisabled;

    public CertificateValidationStatusViewModel(ICertificateFacade certificateFacade, IEventMessenger eventMessenger, IConfigurationPageService configurationPageService, IServerInformationService serverInformationService)
    {
        this.certificateFacade = certificateFacade;
        this.eventMessenger = eventMessenger;
        this.configurationPageService = configurationPageService;
        this.serverInformationService = serverInformationService;
        RedirectToCertificatesPage = new RelayCommand(GoToCertificatesPage);
        serversWithHttpsValidationDisabled = [];
    }

    public bool IsValidatingCertificate
    {
        get => Get<bool>();
        set => Set(value);
    }

    public ICommand RedirectToCertificatesPage
    {
        get => Get<ICommand>();
        private set => Set(value);
    }

    public override void OnLoaded()
    {
        base.OnLoaded();

        eventMessenger.Subscribe<CertficateSettingsChangedEventArgs>(OnCertificateSettingsChanged);
        serverInformationService.ServerAdded += OnServerAdded;
        serverInformationService.ServerRemoved += OnServerRemoved;
        serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;

        // Computes the initial state right away instead of waiting for the first event; the task
        // is started without being awaited and passed to CrashOnFaulted.
        UpdateIsValidatingCertificateAsync().CrashOnFaulted();
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();

        serverInformationService.ServerAdded -= OnServerAdded;
        serverInformationService.ServerRemoved -= OnServerRemoved;
        serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
        eventMessenger.Unsubscribe<CertficateSettingsChangedEventArgs>(OnCertificateSettingsChanged);
    }

    private void OnServerConnectionStateChanged(object? sender, ServerConnectionStateChangedEventArgs e)
    {
        UpdateIsValidatingCertificateAsync().CrashOnFaulted();
    }

    private void OnServerRemoved(object? sender, ServersChangedEventArgs e)
    {
        UpdateIsValidatingCertificateAsync().CrashOnFaulted();
    }

    private void OnServerAdded(object? sender, ServersChangedEventArgs e)
    {
        UpdateIsValidatingCertificateAsync().CrashOnFaulted();
    }

    private void OnCertificateSettingsChanged(CertficateSettingsChangedEventArgs e)
    {
        UpdateIsValidatingCertificateAsync().CrashOnFaulted();
    }

    /// <summary>
    /// Starts from true and ANDs in each connected server's flag, so with no servers, or none
    /// connected, the result stays true. Example: three servers where one is disconnected, one
    /// validates and one does not gives false, with only the last one in the list. A server whose
    /// fetch throws a non-fatal exception is logged and skipped, so it does not change the result.
    /// </summary>
    private async Task UpdateIsValidatingCertificateAsync()
    {
        var allServersAreValidatingCertificate = true;
        serversWithHttpsValidationDisabled.Clear();

        foreach (var serverId in serverInformationService.GetAllServerIds())
        {
            try
            {
                // Disconnected servers are not queried and do not count against the result.
                if (!serverInformationService.IsConnected(serverId))
                {
                    continue;
                }

                var httpsSettingsDto = await certificateFacade.GetHttpsSettingsAsync((ServerIdDto)serverId);
                allServersAreValidatingCertificate &= httpsSettingsDto.IsValidatingCertificate;
                if (!httpsSettingsDto.IsValidatingCertificate && !serversWithHttpsValidationDisabled.Contains(serverId))
                {
                    serversWithHttpsValidationDisabled.Add(serverId);
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Exception occurred when fetching certificate validation settings. {e}");
            }
        }

        IsValidatingCertificate = allServersAreValidatingCertificate;
    }

    private void GoToCertificatesPage()
    {
        // If no server has validation disabled, FirstOrDefault yields the default ServerId, which
        // is passed on unchanged.
        var serverId = serversWithHttpsValidationDisabled.FirstOrDefault();
		configurationPageService.GoToConfigurationPage(ConfigureItemId.Certificates, serverId);
    }
}
