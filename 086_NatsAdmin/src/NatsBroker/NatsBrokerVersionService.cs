/*
 * Reads the NATS broker's version from the first line of a version.txt in the broker's folder
 * beside the component data folder, returning null instead of throwing on any failure.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.Common;
using NatsAdmin.Telemetry;
using NatsAdmin.Telemetry.Model;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace NatsAdmin.NatsBroker
{
	public class NatsBrokerVersionService : INatsBrokerVersionService
	{
		private readonly IOptions<AcsEnvironment> acsEnvironment;
		private readonly ILogger<NatsBrokerVersionService> logger;
		private readonly ITelemetryService telemetryService;
		private readonly IFileReader fileReader;

		public NatsBrokerVersionService(
			IOptions<AcsEnvironment> acsEnvironment,
			ILogger<NatsBrokerVersionService> logger,
			ITelemetryService telemetryService,
			IFileReader fileReader)
		{
			this.acsEnvironment = acsEnvironment;
			this.logger = logger;
			this.telemetryService = telemetryService;
			this.fileReader = fileReader;
		}

		public async Task<string> TryGetVersionAsync(CancellationToken ct)
		{
			// The ".." steps up from the component data path into the broker's sibling folder.
			string natsBrokerVersionFilePath = Path.Combine(acsEnvironment.Value.AcsComponentDataPath, @"..\TELVONEX NATS Broker\version.txt");

			try
			{
				var lines = await fileReader.ReadAllLinesAsync(natsBrokerVersionFilePath, ct);
				// An empty file gives null from FirstOrDefault; otherwise the first line is
				// returned without surrounding whitespace.
				return lines.FirstOrDefault()?.Trim();
			}
			catch (OperationCanceledException)
			{
				logger.LogDebug("Getting NATS Broker's version was cancelled.");
				return null;
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "Failed reading the content of the NATS Broker's version file at '{FilePath}'.", natsBrokerVersionFilePath);
				// Failures other than cancellation are also reported as non-fatal telemetry;
				// cancellation is only logged at debug level.
				telemetryService.AddNonFatalErrorToTelemetry(TelemetryCategory.NatsBrokerVersion, ex);

				return null;
			}
		}
	}
}
