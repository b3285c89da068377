/*
 * Reacts to cache state change messages. Once every cache reports initialized and the AAM server
 * info can be fetched, it logs the server and API versions and sends a "Connected" telemetry
 * event. The event's properties are item counts read from the target, volume controller and audio
 * file services, plus version strings. Nothing is sent while any cache is uninitialized or while
 * server info comes back null.
 */
using System.Linq;
using Lannetor.Component.Core.AudioFiles.Services;
using Lannetor.Component.Core.Cache.Messages;
using Lannetor.Component.Core.ServerInfo.Services;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Core.VolumeControllers.Services;
using Lannetor.Component.Shared;
using Lannetor.Component.Telemetry;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Metrics.Consumers;

public class ConnectionMetricsConsumer : IConsumer<CacheStateChangedMessage>
{
	private readonly ITargetService targetService;

	private readonly IVolumeControllersService volumeControllersService;

	private readonly IAudioFilesService audioFilesService;

	private readonly IServerInfoService serverInfoService;

	private readonly ITelemetryService telemetryService;

	private readonly ILogger<ConnectionMetricsConsumer> Logger;

	public ConnectionMetricsConsumer(ITargetService targetService, IVolumeControllersService volumeControllersService, IAudioFilesService audioFilesService, IServerInfoService serverInfoService, ITelemetryService telemetryService, ILogger<ConnectionMetricsConsumer> logger)
	{
		this.targetService = targetService;
		this.volumeControllersService = volumeControllersService;
		this.audioFilesService = audioFilesService;
		this.serverInfoService = serverInfoService;
		this.telemetryService = telemetryService;
		Logger = logger;
	}

	public async Task Consume(ConsumeContext<CacheStateChangedMessage> context)
	{
		// All() is true for an empty dictionary, so a message listing no caches still goes on to
		// fetch server info. Because && short-circuits, the server-info call runs only after the
		// cache check passes.
		if (context.Message.CachesInitialized.All((KeyValuePair<Lannetor.Component.Core.Cache.Enums.CacheType, bool> cache) => cache.Value) && await serverInfoService.TryGetAamServerInfoAsync(context.CancellationToken) is var serverInfo && serverInfo != null)
		{
			Logger.LogInformation("AAM Pro server version: {serverVersion}", serverInfo.ServerVersion);
			// Lists API versions comma-separated; for example, ["1.0", "2.0"] logs as "1.0, 2.0".
			Logger.LogInformation("AAM Pro api versions: [{apiVersions}]", string.Join(", ", serverInfo.ApiVersions));
			telemetryService.SendTelemetry(TelemetryCategory.TelvonexAudioManagerProServer, "Connected", GetAamConnectionMetrics(serverInfo.ServerVersion, serverInfo.ApiVersions));
		}
	}

	/// <summary>
	/// Builds string-valued telemetry properties. The counts are read from the services at call
	/// time, so they reflect the state when the triggering message was handled.
	/// </summary>
	private Dictionary<string, string> GetAamConnectionMetrics(string aamServerVersion, List<string> aamApiVersions)
	{
		return new Dictionary<string, string>
		{
			{
				"NumberOfZones",
				targetService.GetZones().Count.ToString()
			},
			{
				"NumberOfDestinations",
				targetService.GetAllDestinations().Count.ToString()
			},
			{
				"NumberOfDevices",
				targetService.GetAllDevices().Count.ToString()
			},
			{
				"NumberOfVolumeControllers",
				volumeControllersService.GetVolumeControllers().Count.ToString()
			},
			{
				"NumberOfAnnouncements",
				audioFilesService.GetAnnouncements().Count.ToString()
			},
			{
				"TelvonexAudioManagerServerVersion",
				aamServerVersion
			},
			{
				"TelvonexAudioManagerApiVersions",
				string.Join(", ", aamApiVersions)
			},
			{
				"PribeVoVersion",
				ComponentConfiguration.AcsProductVersion
			},
			{
				"ComponentVersion",
				ComponentConfiguration.ComponentVersion
			}
		};
	}
}
