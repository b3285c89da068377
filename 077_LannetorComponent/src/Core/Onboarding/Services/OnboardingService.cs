/*
 * Runs the component's onboarding sequence against the server. It reads the server info and logs
 * the server version and API versions. It then initializes or synchronizes the target, audio file,
 * volume controller, audio session, web page, trigger, action and zone map services, awaiting each
 * before the next starts. Once every step succeeds, it sends an "Onboarded" metric whose counts
 * are read back from the services initialized earlier. An exception from any step ends the
 * sequence and reaches the caller wrapped in an OnboardingException.
 */
using Lannetor.Component.Core.ServerInfo.Dto;
using Lannetor.Component.Core.AcsActions.Services;
using Lannetor.Component.Core.AcsTriggers.Service;
using Lannetor.Component.Core.Onboarding.Exceptions;
using Lannetor.Component.Core.AudioFiles.Services;
using Lannetor.Component.Core.AudioSessions.Services;
using Lannetor.Component.Core.Map.Services;
using Lannetor.Component.Core.ServerInfo.Services;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Core.VolumeControllers.Services;
using Lannetor.Component.Core.WebPages.Services;
using Lannetor.Component.Shared;
using Lannetor.Component.Telemetry;

namespace Lannetor.Component.Core.Onboarding.Services;

public class OnboardingService : IOnboardingService
{
    private readonly ITargetService uc_TargetService;
    private readonly IAudioFilesService uc_AudioFilesService;
    private readonly IVolumeControllersService uc_VolumeControllersService;
    private readonly IAudioSessionsService uc_AudioSessionsService;
    private readonly IWebPageService uc_WebPageService;
    private readonly IAcsActionService uc_AcsActionService;
    private readonly IAcsTriggersService uc_AcsTriggersService;
    private readonly IMapService uc_MapService;
    private readonly IServerInfoService uc_ServerInfoService;
    private readonly ILogger<OnboardingService> uc_Logger;
    private readonly ITelemetryService uc_TelemetryService;

    public OnboardingService(ITargetService targetService, IAudioFilesService audioFilesService, IVolumeControllersService volumeControllersService,
        IAudioSessionsService audioSessionsService, IWebPageService webPageService, IAcsActionService acsActionService,
        IAcsTriggersService acsTriggersService, IMapService mapService, IServerInfoService serverInfoService,
        ILogger<OnboardingService> logger, ITelemetryService telemetryService)
    {
        uc_TargetService = targetService;
        uc_AudioFilesService = audioFilesService;
        uc_VolumeControllersService = volumeControllersService;
        uc_AudioSessionsService = audioSessionsService;
        uc_WebPageService = webPageService;
        uc_AcsActionService = acsActionService;
        uc_AcsTriggersService = acsTriggersService;
        uc_MapService = mapService;
        uc_ServerInfoService = serverInfoService;
        uc_Logger = logger;
        uc_TelemetryService = telemetryService;
    }

    /// <summary>
    /// All steps share one token and run strictly in order. The first step that throws stops every
    /// later one, and nothing here undoes the steps that already finished.
    /// </summary>
    public async Task OnboardComponent(CancellationToken ct = default)
    {
        try
        {
            // Server info is fetched first because the log lines and the telemetry below both use
            // its version data. If this call fails, no service is touched.
            ServerInfoDto serverInfo = await uc_ServerInfoService.GetAamServerInfoAsync(ct);
            uc_Logger.LogInformation("AAM Pro server version: {serverVersion}", serverInfo.ServerVersion);
            // API versions are joined with ", ", so ["1.0", "2.0"] is logged as "[1.0, 2.0]".
            uc_Logger.LogInformation("AAM Pro api versions: [{apiVersions}]", string.Join(", ", serverInfo.ApiVersions));

            await uc_TargetService.InitializeAsync(ct);
            await uc_AudioFilesService.InitializeAsync(ct);
            await uc_VolumeControllersService.InitializeAsync(ct);
            await uc_AudioSessionsService.InitializeAsync(ct);
            await uc_WebPageService.SyncAcsPort(ct);
            await uc_WebPageService.AddComponentWebpagesAsync(ct);
            await uc_AcsTriggersService.SyncTriggersAsync(ct);
            await uc_AcsActionService.SyncActionsAsync(ct);
            await uc_MapService.SyncZoneMapFeaturesAsync(ct);

            // Sent only after all initialization and sync calls have completed, so the counts are
            // read from services that were already initialized.
            uc_TelemetryService.SendTelemetry(TelemetryCategory.Metric, "Onboarded",
                GetAamConnectionMetrics(serverInfo.ServerVersion, serverInfo.ApiVersions));

            uc_Logger.LogInformation("Successfully onboarded component.");
        }
        catch (Exception ex)
        {
            // Every exception type is caught, so an OperationCanceledException from ct also
            // surfaces as an OnboardingException, with the original kept as the inner exception.
            throw new OnboardingException("Could not onboard the component.", ex);
        }
    }

    /// <summary>
    /// Builds the telemetry payload as string pairs. It holds five counts, read from the target,
    /// volume controller and audio file services at call time. It also holds the given server
    /// version, the API versions joined with ", " and two values from ComponentConfiguration.
    /// </summary>
    private Dictionary<string, string> GetAamConnectionMetrics(string aamServerVersion, List<string> aamApiVersions)
    {
        return new Dictionary<string, string>()
        {
            { "NumberOfZones", uc_TargetService.GetZones().Count.ToString() },
            { "NumberOfDestinations", uc_TargetService.GetAllDestinations().Count.ToString() },
            { "NumberOfDevices", uc_TargetService.GetAllDevices().Count.ToString() },
            { "NumberOfVolumeControllers", uc_VolumeControllersService.GetVolumeControllers().Count.ToString() },
            { "NumberOfAnnouncements", uc_AudioFilesService.GetAnnouncements().Count.ToString() },
            { "TelvonexAudioManagerServerVersion", aamServerVersion },
            { "TelvonexAudioManagerApiVersions", string.Join(", ", aamApiVersions) },
            { "PribeVoVersion", ComponentConfiguration.AcsProductVersion },
            { "ComponentVersion", ComponentConfiguration.ComponentVersion }
        };
    }
}
