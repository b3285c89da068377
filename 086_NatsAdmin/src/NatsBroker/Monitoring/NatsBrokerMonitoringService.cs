/*
 * Periodically pings the NATS broker's system ping endpoint in a background loop, turns each reply
 * plus the oldest aggregated reply into per-day throughput averages, and serves those averages and
 * a broker heartbeat as telemetry events. StartAsync launches the loop once, and StopAsync cancels
 * it, awaits it and disposes the lazily created user client. The loop and GetEventsAsync share
 * telemetryFromPing under telemetryFromPingLock: the loop writes fresh averages, and
 * GetEventsAsync reads them and resets them to NaN, so each computed value is reported at most
 * once. A failed ping clears the averages and asks the crash detection service to scan.
 */
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Acs.ServiceApi.AsyncApi.PublisherAndRequester;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.Common;
using NatsAdmin.NatsBroker.CrashDetection;
using NatsAdmin.NatsBroker.Monitoring.NatsSystem.Models;
using NatsAdmin.NatsBroker.Monitoring.NatsSystem.User;
using NatsAdmin.OS;
using NatsAdmin.Telemetry;
using NatsAdmin.Telemetry.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using axc = Telvonex.Acs.ServiceApi.AsyncApi.Client;

namespace NatsAdmin.NatsBroker.Monitoring
{
	internal class NatsBrokerMonitoringService : INatsBrokerMonitoringService
	{
		/// <summary>
		/// Created once and never replaced, so after StopAsync cancels it the service cannot be
		/// started again.
		/// </summary>
		private readonly CancellationTokenSource ctsForNatsBrokerPingTask = new();
		/// <summary>
		/// Guards isStarted and isStopped so concurrent StartAsync and StopAsync calls see a
		/// consistent state.
		/// </summary>
		private readonly object startStopLock = new();
		/// <summary>
		/// Async lock guarding telemetryFromPing, which the ping loop writes and GetEventsAsync
		/// reads and resets; every access to that field after construction happens under it.
		/// </summary>
		private readonly AsyncLock telemetryFromPingLock = new();
		private readonly IOptions<NatsAppSettings> natsAppSettings;
		private readonly ILogger<NatsBrokerMonitoringService> logger;
		private readonly INatsBrokerTelemetryDataAggregationService natsBrokerTelemetryDataAggregationService;
		private readonly INatsBrokerVersionService natsBrokerVersionService;
		private readonly IServiceControllerService serviceControllerService;
		private readonly INatsBrokerCrashDetectionService brokerCrashDetectionService;
		/// <summary>
		/// Created on first Value access; the ping requester is built from it, and StopAsync
		/// disposes it.
		/// </summary>
		private readonly Lazy<IUserClient> lazyUserClient;
		private readonly Lazy<IRequester<ISystemPingChannel, SystemPingRequest, SystemPingReply>> lazySystemPingRequester;
		private Task natsBrokerPingTask;
		private bool isStarted;
		private bool isStopped;
		private NatsBrokerPingTelemetry telemetryFromPing;

		public NatsBrokerMonitoringService(
			IOptions<NatsAppSettings> natsAppSettings,
			ILogger<NatsBrokerMonitoringService> logger,
			axc.IClientFactory clientFactory,
			INatsBrokerTelemetryDataAggregationService natsBrokerTelemetryDataAggregationService,
			INatsBrokerVersionService natsBrokerVersionService,
			IServiceControllerService serviceControllerService,
			INatsBrokerCrashDetectionService brokerCrashDetectionService)
		{
			this.natsAppSettings = natsAppSettings;
			this.logger = logger;
			this.natsBrokerTelemetryDataAggregationService = natsBrokerTelemetryDataAggregationService;
			this.natsBrokerVersionService = natsBrokerVersionService;
			this.serviceControllerService = serviceControllerService;
			// Starts with NaN averages and a zero span, so GetEventsAsync sends no throughput
			// event until the loop has computed one.
			telemetryFromPing = new NatsBrokerPingTelemetry(TimeSpan.Zero, double.NaN, double.NaN, double.NaN, double.NaN);
			this.brokerCrashDetectionService = brokerCrashDetectionService;

			lazyUserClient = new Lazy<IUserClient>(
				() => clientFactory.CreateUserClient(ComponentId.NatsAdmin.Id, nameof(NatsBrokerMonitoringService)));

			lazySystemPingRequester = new Lazy<IRequester<ISystemPingChannel, SystemPingRequest, SystemPingReply>>(
				() => lazyUserClient.Value.GetRequester<ISystemPingChannel, SystemPingRequest, SystemPingReply>());
		}

		public Task StartAsync(CancellationToken _)
		{
			logger.LogDebug("Starting NATS monitoring service.");

			// Check-and-set under the lock lets only one caller through; isStarted stays true even
			// if starting fails below, so a retry throws.
			lock (startStopLock)
			{
				if (isStarted)
				{
					logger.LogError($"Can only start {nameof(NatsBrokerMonitoringService)} once.");
					throw new InvalidOperationException($"Can only start {nameof(NatsBrokerMonitoringService)} once.");
				}

				isStarted = true;
			}

			try
			{
				// Evaluating lazySystemPingRequester here creates the user client and requester,
				// and failures from that are wrapped below. Exceptions inside the loop are
				// captured in the returned task rather than thrown here, and the task is not
				// awaited, so StartAsync returns at once.
				natsBrokerPingTask = PingNatsBrokerAtIntervals(
					lazySystemPingRequester.Value,
					natsAppSettings.Value.MinimumTimeSpanForNatsBrokerThroughputCalculation,
					natsAppSettings.Value.IntervalBetweenNatsBrokerPings,
					ctsForNatsBrokerPingTask.Token);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "Failed to start NATS monitoring service.");
				throw new InvalidOperationException("Failed to start NATS monitoring service.", ex);
			}

			return Task.CompletedTask;
		}

		#region StopAsync()

		public async Task StopAsync()
		{
			logger.LogDebug("Stopping service...");

			// Stop before start only warns, and a second stop returns early, so the teardown below
			// runs at most once.
			lock(startStopLock)
			{
				if (!isStarted)
				{
					logger.LogWarning("Cannot stop the service before it is started.");
					return;
				}

				if (isStopped)
				{
					logger.LogDebug("The service is already stopped.");
					return;
				}

				isStopped = true;
			}
			
			try
			{
				// Cancels and awaits the loop before disposing the client its requester comes
				// from; if the loop ended with a non-cancellation exception, it surfaces here and
				// is only logged.
				await StopNatsBrokerPingTaskAsync();
				await lazyUserClient.Value.DisposeAsync();

				logger.LogInformation("Service was stopped.");
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "Failed stopping the NATS broker monitoring service.");
			}
		}

		#endregion StopAsync()

		public async Task<IEnumerable<TelemetryEvent>> GetEventsAsync(CancellationToken ct)
		{
			var averageSendAndReceiveMessagesAndBytesProperties = new Dictionary<TelemetryProperty, string>();

			using (await telemetryFromPingLock.LockAsync(ct))
			{
				// Only non-NaN averages become properties, e.g. 1234.5 becomes "1234.5" in
				// invariant culture; if all four are NaN the dictionary stays empty and no
				// throughput event is sent.
				AddIfNotNan(TelemetryProperty.AverageSentMessagesPerDay, telemetryFromPing.AverageSentMessagesPerDay);
				AddIfNotNan(TelemetryProperty.AverageSentBytesPerDay, telemetryFromPing.AverageSentBytesPerDay);
				AddIfNotNan(TelemetryProperty.AverageReceivedMessagesPerDay, telemetryFromPing.AverageReceivedMessagesPerDay);
				AddIfNotNan(TelemetryProperty.AverageReceivedBytesPerDay, telemetryFromPing.AverageReceivedBytesPerDay);

				// Clearing after reading means the next call reports nothing unless the loop has
				// produced a new value in between.
				ResetThroughputTelemetry(ref this.telemetryFromPing);
			}
			// To "evaluate" (execute) the Lazy, we can call the Value property.
			// The result of this method is cached, and future evaluations will return the cached result, i.e. Lazy ensures that it is executed only once
			// even when there are multiple TelemetryEvents with an NATS Broker Version.
			var lazyNatsBrokerVersionTask = new Lazy<Task<string>>(() => natsBrokerVersionService.TryGetVersionAsync(ct));
			var events = new List<TelemetryEvent>();

			if (averageSendAndReceiveMessagesAndBytesProperties.Count == 0)
			{
				logger.LogInformation("There are no average send and receive messages and bytes properties to send.");
			}
			else
			{
				// The version is read only when at least one event is built; a null version leaves
				// the property out.
				var natsBrokerVersion = await lazyNatsBrokerVersionTask.Value;
				if (natsBrokerVersion != null)
				{
					averageSendAndReceiveMessagesAndBytesProperties[TelemetryProperty.NatsBrokerVersion] = natsBrokerVersion;
				}

				events.Add(
					new TelemetryEvent(
						nameof(TelemetryCategory.NatsBrokerThroughput),
						nameof(TelemetryEventLabel.AverageSentAndReceivedMessagesAndBytes),
						averageSendAndReceiveMessagesAndBytesProperties.ToRawTelemetryProperties(),
						limitBypass: false,
						feedbackBypass: false));
			}

			// The heartbeat is added only when the broker service is starting or running; a failed
			// status check counts as not running.
			if (BrokerIsRunning())
			{
				var heartbeatProperties = new Dictionary<TelemetryProperty, string>();
				
				var natsBrokerVersion = await lazyNatsBrokerVersionTask.Value;
				if (natsBrokerVersion != null)
				{
					heartbeatProperties[TelemetryProperty.NatsBrokerVersion] = natsBrokerVersion;
				}

				events.Add(
					new TelemetryEvent(
						nameof(TelemetryCategory.ComponentHeartbeat),
						nameof(TelemetryEventLabel.NatsBrokerHeartbeat),
						heartbeatProperties.ToRawTelemetryProperties(),
						limitBypass: false,
						feedbackBypass: false));
			}

			return events;

			bool BrokerIsRunning()
			{
				try
				{
					return serviceControllerService.ServiceIsStartingOrRunning("TELVONEX NATS Broker");
				}
				catch (InvalidOperationException)
				{
					logger.LogInformation("Unable to fetch Nats Broker service status. It is likely not installed.");
					return false;
				}
				catch (Win32Exception e)
				{
					logger.LogInformation(e, "An error occurred when accessing a system API when trying to check status of Nats Broker.");
					return false;
				}
			}

			void AddIfNotNan(TelemetryProperty key, double value)
			{
				if (!double.IsNaN(value))
				{
					averageSendAndReceiveMessagesAndBytesProperties[key] = value.ToString(
						System.Globalization.CultureInfo.InvariantCulture);
				}
			}
		}

		private async Task StopNatsBrokerPingTaskAsync()
		{
			// Even if the task has been stopped, no exception is thrown by the CT source.
			await ctsForNatsBrokerPingTask.CancelAsync();
			// Null when StartAsync failed before the loop was created; awaiting a completed task
			// then does nothing.
			await (natsBrokerPingTask ?? Task.CompletedTask);
		}

		private async Task PingNatsBrokerAtIntervals(
			IRequester<ISystemPingChannel, SystemPingRequest, SystemPingReply> systemPingRequester,
			TimeSpan minimumPingMeasurementSpan,
			TimeSpan pingInterval,
			CancellationToken ct)
		{
			try
			{
				// Each pass pings, updates or clears the shared telemetry, then waits
				// pingInterval. Cancellation during the lock wait or the delay throws
				// OperationCanceledException, which ends the loop quietly.
				while (!ct.IsCancellationRequested)
				{
					SystemPingReply currentPingResponse = await TryPingAsync(logger, systemPingRequester, ct);

					if (currentPingResponse is null)
					{
						logger.LogInformation(
							"Failed to receive a ping response from the NATS broker. Setting throughput to NaN.");

						using (await telemetryFromPingLock.LockAsync(ct))
						{
							// A failed ping clears the averages but keeps the previous
							// MeasurementTimeSpan, since the reset replaces only the four
							// averages.
							ResetThroughputTelemetry(ref telemetryFromPing);
						}

						brokerCrashDetectionService.TriggerCrashScan();
					}
					else
					{
						// Aggregation happens outside the lock; only the write of
						// telemetryFromPing is guarded.
						SystemPingReply oldestAggregatedPingResponse = natsBrokerTelemetryDataAggregationService
							.AddPingToAggregation(currentPingResponse);

						using (await telemetryFromPingLock.LockAsync(ct))
						{
							logger.LogDebug("Updating telemetry based on received ping response.");
							telemetryFromPing = natsBrokerTelemetryDataAggregationService.CalculateTelemetryFromPing(
								currentPingResponse,
								oldestAggregatedPingResponse);

							// E.g. with a 1-hour minimum and a 10-minute measured span, the
							// computed averages are discarded and stay NaN until the span reaches
							// the minimum.
							if (telemetryFromPing.MeasurementTimeSpan < minimumPingMeasurementSpan)
							{
								logger.LogInformation(
									"NATS broker throughput measurement time is too short ({MeasurementTime} < {MinimumPingMeasurementSpan}). Setting throughput to NaN.",
									telemetryFromPing.MeasurementTimeSpan,
									minimumPingMeasurementSpan);
								ResetThroughputTelemetry(ref telemetryFromPing);
							}
						}
					}

					await Task.Delay(pingInterval, ct);
				}
			}
			catch (OperationCanceledException)
			{ }
			catch (Exception ex)
			{
				// Rethrown so the loop task faults; StopAsync then observes the exception when
				// awaiting the loop.
				logger.LogError(ex, "Failure while pinging NATS broker. Pinging is stopped.");
				throw;
			}
		}

		/// <summary>
		/// Only AsyncApiException is turned into a null reply; any other exception, cancellation
		/// included, propagates to the loop.
		/// </summary>
		private static async Task<SystemPingReply> TryPingAsync(
			ILogger<NatsBrokerMonitoringService> logger,
			IRequester<ISystemPingChannel, SystemPingRequest, SystemPingReply> systemPingRequester,
			CancellationToken ct)
		{
			try
			{
				logger.LogDebug("Sending ping");
				SystemPingReply currentPingResponse = await systemPingRequester.RequestAsync(new SystemPingRequest(), ct);
				logger.LogDebug("Received ping response. ({PingResponse})", currentPingResponse);

				return currentPingResponse;
			}
			catch (AsyncApiException ex)
			{
				logger.LogError(ex, "Failure while pinging NATS broker.");

				return null;
			}
		}

		/// <summary>
		/// Builds a copy with a with-expression that changes only the four averages and stores it
		/// through the ref; every caller holds telemetryFromPingLock.
		/// </summary>
		private static void ResetThroughputTelemetry(ref NatsBrokerPingTelemetry telemetryFromPing)
		{
			telemetryFromPing = telemetryFromPing with
			{
				AverageSentMessagesPerDay = double.NaN,
				AverageSentBytesPerDay = double.NaN,
				AverageReceivedMessagesPerDay = double.NaN,
				AverageReceivedBytesPerDay = double.NaN
			};
		}
	}
}
