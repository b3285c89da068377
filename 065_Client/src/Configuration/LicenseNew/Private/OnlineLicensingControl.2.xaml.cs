/*
 * Shows whether the selected server's site is registered, whether it is licensed and whether its
 * cloud service component is running, and offers commands to open the license manager in a browser
 * or the site registration page in a dialog. UpdateSelectedServer and OnLoaded start background
 * fetches of site registration and license information whose results set the bound flags. Service
 * events and component status messages, attached in OnLoaded and detached in OnUnloaded, refresh
 * the same flags, ignoring data for other servers. The stored site registration information is
 * shared state read by the cloud service check and by the site registration command.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.LicenseHandlingNew;
using Client.Common.SiteRegistration;
using Client.Common.UI.Controls.Web;
using Client.ComponentDialog;
using CA.Core.Processes;
using WindowsClientApi.Common.LicensingNew;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.SiteRegistration.Dtos;
using WindowsClientApi.Services.Components;

namespace Client.Configuration.LicenseNew.Private;

public class OnlineLicensingControlViewModel : ViewModelBase
{
    /// <summary>
    /// Returned by FetchLicenseManagerAddressAsync when no server is selected, when the server
    /// supplies no address, or when fetching it fails.
    /// </summary>
    private const string DefaultLicenseManagerUrl = "https://lm.licensing.example/";

    private readonly ILicenseInformationService licenseInformationService;
    private readonly IComponentDialogService componentDialogService;
    private readonly ISiteRegistrationService siteRegistrationService;
    private readonly IWebPageCacheService webPageCacheService;
    private readonly ILicenseFacade licenseFacade;
    private readonly IEventMessenger eventMessenger;
    private readonly IComponentFacade componentFacade;
    private readonly IProcessService processService;
    /// <summary>
    /// Starts as ServerId.Empty, and every fetch returns early while it is still empty.
    /// </summary>
    private ServerId selectedServerId;
    /// <summary>
    /// Null until the first registration data arrives; while null, the cloud service is reported as
    /// not running and the site registration command only logs a warning.
    /// </summary>
    private SiteRegistrationInformationDto siteRegistrationInformation;

    /// <summary>
    /// The commands are created before the services are assigned; their delegates only run later,
    /// when invoked.
    /// </summary>
    public OnlineLicensingControlViewModel(
        ILicenseInformationService licenseInformationService,
        IComponentDialogService componentDialogService,
        ISiteRegistrationService siteRegistrationService,
        IWebPageCacheService webPageCacheService,
        ILicenseFacade licenseFacade,
        IEventMessenger eventMessenger,
        IComponentFacade componentFacade,
        IProcessService processService)
    {
        OpenLicenseManagerCommand = new RelayCommandAsync(OpenLicenseManagerAsync);
        OpenSiteRegistrationCommand = new RelayCommand(OpenSiteRegistration);

        this.licenseInformationService = licenseInformationService;
        this.componentDialogService = componentDialogService;
        this.siteRegistrationService = siteRegistrationService;
        this.webPageCacheService = webPageCacheService;
        this.licenseFacade = licenseFacade;
        this.eventMessenger = eventMessenger;
        this.componentFacade = componentFacade;
        this.processService = processService;
    }

    public ICommand OpenLicenseManagerCommand { get; }

    public ICommand OpenSiteRegistrationCommand { get; }

    /// <summary>
    /// The three flags are stored through the base class Get/Set under their property names.
    /// </summary>
    public bool IsSystemRegistered
    {
        get => Get<bool>(nameof(IsSystemRegistered));
        set => Set(value, nameof(IsSystemRegistered));
    }

    public bool IsCloudServiceRunning
    {
        get => Get<bool>(nameof(IsCloudServiceRunning));
        set => Set(value, nameof(IsCloudServiceRunning));
    }

    public bool IsSystemLicensed
    {
        get => Get<bool>(nameof(IsSystemLicensed));
        set => Set(value, nameof(IsSystemLicensed));
    }

    /// <summary>
    /// Does not compare with the current id, so passing the same server again refetches both kinds
    /// of information. The two fetches run concurrently and may finish in either order.
    /// </summary>
    public void UpdateSelectedServer(ServerId newServerId)
    {
        selectedServerId = newServerId;
        UpdateSiteRegistrationInformation();
        UpdateLicenseInformation();
    }

    public override void OnLoaded()
    {
        base.OnLoaded();

        // Handlers are attached before the initial fetches start, so changes raised while those
        // fetches run are still applied.
        licenseInformationService.LicenseInformationChanged += OnLicenseInformationChanged;
        siteRegistrationService.SiteRegistrationChanged += OnSiteRegistrationChanged;
        webPageCacheService.FlushPerformed += OnWebPageCacheFlushPerformed;
        eventMessenger.Subscribe<ComponentStatusUpdatedEventArgs>(OnComponentStatusUpdated);

        UpdateSiteRegistrationInformation();
        UpdateLicenseInformation();
    }

    /// <summary>
    /// Removes every subscription made in OnLoaded, so a control that has been unloaded stops
    /// reacting to service events and messages.
    /// </summary>
    public override void OnUnloaded()
    {
        licenseInformationService.LicenseInformationChanged -= OnLicenseInformationChanged;
        webPageCacheService.FlushPerformed -= OnWebPageCacheFlushPerformed;
        siteRegistrationService.SiteRegistrationChanged -= OnSiteRegistrationChanged;
        eventMessenger.Unsubscribe<ComponentStatusUpdatedEventArgs>(OnComponentStatusUpdated);

        base.OnUnloaded();
    }

    private void UpdateSiteRegistrationInformation()
    {
        if (selectedServerId == ServerId.Empty)
        {
            return;
        }

        // Fire-and-forget. selectedServerId is read when the task runs, so a server change made in
        // the meantime uses the newer id. Non-fatal errors are only logged and the previous values
        // stay in place.
        _ = Task.Run(async () =>
        {
            try
            {
                UpdateSiteRegistrationInformation(await siteRegistrationService.GetSiteRegistrationInformationAsync(selectedServerId, CancellationToken.None));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to update site registration status, some information might be outdated!\n{ex}");
            }
        });
    }

    private void UpdateLicenseInformation()
    {
        if (selectedServerId == ServerId.Empty)
        {
            return;
        }

        _ = Task.Run(async () =>
        {
            try
            {
                UpdateLicenseInformation(await licenseInformationService.GetLicenseInformationAsync(selectedServerId, CancellationToken.None));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to update license information, some information might be outdated!\n{ex}");
            }
        });
    }

    /// <summary>
    /// A cache flush can add or remove the site registration page, and the cloud service check
    /// depends on that page being cached.
    /// </summary>
    private void OnWebPageCacheFlushPerformed(object sender, FlushPerformedEventArgs e)
    {
        UpdateIsCloudServiceRunningAsync().CrashOnFaulted();
    }

    private void OnSiteRegistrationChanged(object sender, EventArgs<SiteRegistrationInformationDto> e)
    {
        // Events for servers other than the selected one are ignored.
        if (e.Data.ServerId != selectedServerId)
        {
            return;
        }

        UpdateSiteRegistrationInformation(e.Data);
    }

    private void OnComponentStatusUpdated(ComponentStatusUpdatedEventArgs obj)
    {
        UpdateIsCloudServiceRunningAsync().CrashOnFaulted();
    }

    private void OnLicenseInformationChanged(object sender, LicenseInformationChangedEventArgs e)
    {
        if (e.NewValue.ServerId != selectedServerId)
        {
            return;
        }

        UpdateLicenseInformation(e.NewValue);
    }

    /// <summary>
    /// Stores the data before recomputing the cloud service state, because that check reads the
    /// page key and component id from this stored value.
    /// </summary>
    private void UpdateSiteRegistrationInformation(SiteRegistrationInformationDto siteRegistrationInformationDto)
    {
        siteRegistrationInformation = siteRegistrationInformationDto;

        IsSystemRegistered = siteRegistrationInformation.RegistrationStatus == RegistrationStatusDto.Registered;

        UpdateIsCloudServiceRunningAsync().CrashOnFaulted();
    }

    private void UpdateLicenseInformation(LicenseInformation licenseInformation)
    {
        IsSystemLicensed = licenseInformation.LicenseStatus == LicenseStatus.Licensed;
    }

    /// <summary>
    /// Queries the component only when the page key and the component id are both present and the
    /// page is found in the cache. For example, a key with a null component id gives false without
    /// a server call. On a non-fatal failure the flag keeps its previous value.
    /// </summary>
    private async Task UpdateIsCloudServiceRunningAsync()
    {
        if (siteRegistrationInformation?.SiteRegistrationWebPageKey == null ||
            siteRegistrationInformation?.CloudServiceComponentId == null ||
            !webPageCacheService.TryFindWebPage(siteRegistrationInformation.SiteRegistrationWebPageKey, selectedServerId, out _))
        {
            IsCloudServiceRunning = false;
            return;
        }

        try
        {
            var componentGetResponseDto = await componentFacade.GetComponentAsync(new ComponentIdDto(selectedServerId, siteRegistrationInformation?.CloudServiceComponentId), CancellationToken.None);
            // A null response counts as not running.
            IsCloudServiceRunning = componentGetResponseDto?.Status.Equals(ComponentStatusDto.Running) ?? false;
            Log.Debug($"Cloud Service status updated ({(IsCloudServiceRunning ? "running" : "stopped")})");
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Debug($"Cloud Service status update failed, {ex}.");
        }
    }

    /// <summary>
    /// FetchLicenseManagerAddressAsync always yields either the server address or the default,
    /// never an empty string. An address that is not a well-formed absolute URI makes the Uri
    /// constructor throw here.
    /// </summary>
    private async Task OpenLicenseManagerAsync()
    {
        Log.Info("Clicked go to TELVONEX License Manager in external browser");

        var address = new Uri(await FetchLicenseManagerAddressAsync());

        processService.TryOpen(address);
    }

    private void OpenSiteRegistration()
    {
        Log.Info("Clicked open site registration button");

        // Only a missing key is logged. If the key exists but the page is not in the cache for
        // this server, nothing opens and nothing is logged.
        if (siteRegistrationInformation?.SiteRegistrationWebPageKey == null)
        {
            Log.Warn("Could not open site registration web page, since it does not exist.");
            return;
        }

        if (webPageCacheService.TryFindWebPage(siteRegistrationInformation.SiteRegistrationWebPageKey, selectedServerId, out var cachedWebPage))
        {
            componentDialogService.OpenComponentDialog(cachedWebPage, true, null);
        }
    }

    /// <summary>
    /// Falls back to the default when the server id is empty, when the response, its URL or that
    /// URL's text is null or empty, or on a non-fatal exception. For example, a response whose
    /// LicenseManagerUrl is null becomes an empty string and returns the default.
    /// </summary>
    private async Task<string> FetchLicenseManagerAddressAsync()
    {
        if (selectedServerId == ServerId.Empty)
        {
            return DefaultLicenseManagerUrl;
        }

        try
        {
            var uri = (await licenseFacade.GetLicenseManagerUrlAsync(selectedServerId, CancellationToken.None))?.LicenseManagerUrl?.ToString() ?? string.Empty;
            if (!string.IsNullOrEmpty(uri))
            {
                Log.Debug($"Fetched TELVONEX License Manager address ({uri}) from server");
                return uri;
            }
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Failed to fetch TELVONEX License Manager address from server\n{e.Message}");
        }

        return DefaultLicenseManagerUrl;
    }
}
