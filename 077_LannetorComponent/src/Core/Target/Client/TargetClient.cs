/*
 * Reads and updates targets over the AAM v1.1 targets endpoint through IAamClient: it can fetch
 * one target, fetch all targets, or patch a target's enabled flag. Each call logs, sends the
 * request, and then either reports the status or deserializes the body into target DTOs. Failures
 * that IsNotFatal accepts go to telemetry under Configuration, are logged, and are rethrown as
 * InvalidOperationException wrapping the cause. The list call first routes
 * InvalidOperationException and ClientException to their own wrappers.
 */
using Lannetor.Component.Clients.Aam;
using Lannetor.Component.Clients.Exceptions;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Lannetor.Component.Core.Target.Client
{
	public class TargetClient : ITargetClient
	{
		private readonly ILogger<TargetClient> _logger;
		private readonly IAamClient _client;
		private readonly ITelemetryService _telemetryService;

		public TargetClient(IAamClient client, ILogger<TargetClient> logger, ITelemetryService telemetryService)
		{
			_client = client;
			_logger = logger;
			_telemetryService = telemetryService;
		}

		public async Task<bool> UpdateTargetAsync(string targetId, bool enabled, CancellationToken ct)
		{
			_logger.LogInformation(
				$"Modifying {targetId} to {enabled} state in TELVONEX Audio Manager Pro"
			);

			try
			{
				var stateChange = new TargetStateChangeRequestDto { Enabled = enabled };
				// Sends a PATCH with a body holding only Enabled; for example, id zon_3 with
				// enabled false patches v1.1/targets/zon_3 with Enabled false.
				var response = await _client.SendRequestAsync(
					HttpMethod.Patch,
					"v1.1/targets/" + targetId,
					ct,
					stateChange
				);

				// A non-success status returns false rather than throwing, so only exceptions from
				// sending reach the catch.
				return response.IsSuccessStatusCode;
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				_telemetryService.SendException(TelemetryCategory.Configuration, e);
				_logger.LogError(e, "Could not update targets.");
				// The message spells out the flag, so a failed disable reads "to state disabled".
				throw new InvalidOperationException(
					$"Failed to set target with id {targetId} to state {(enabled ? "enabled" : "disabled")}.", e
				);
			}
		}

		public async Task<TargetDto> GetTargetAsync(string targetId, CancellationToken ct)
		{
			_logger.LogInformation("Getting all targets from TELVONEX Audio Manager Pro");

			try
			{
				var httpResponseMessage =
					await _client.SendRequestAsync(HttpMethod.Get, "v1.1/targets/" + targetId, ct);
				// Any non-success status, a missing id included, yields null instead of an
				// exception, so callers must check for null.
				if (!httpResponseMessage.IsSuccessStatusCode)
				{
					return null!;
				}

				httpResponseMessage.EnsureSuccessStatusCode();
				return await _client.DeserializeResponseAsync<TargetDto>(httpResponseMessage, ct);
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				_telemetryService.SendException(TelemetryCategory.Configuration, e);
				_logger.LogError(e, "Could not get target with id " + targetId + ". Reason: " + e.Message);
				throw new InvalidOperationException(
					"Failed to get target with id " + targetId + ".", e
				);
			}
		}


		public async Task<List<TargetDto>> GetAllTargetsAsync(CancellationToken ct)
		{
			_logger.LogInformation("Getting all targets from TELVONEX Audio Manager Pro");

			try
			{
				var httpResponseMessage = await _client.SendRequestAsync(HttpMethod.Get, "v1.1/targets", ct);
				// A non-success status throws HttpRequestException here, which is handled by the
				// last catch.
				httpResponseMessage.EnsureSuccessStatusCode();

				return await _client.DeserializeResponseAsync<List<TargetDto>>(httpResponseMessage, ct);
			}
			catch (InvalidOperationException e)
			{
				// Catches are tried in order, so an InvalidOperationException is wrapped here and
				// skips the telemetry and logging of the last catch.
				throw new InvalidOperationException("Could not get targets from TELVONEX Audio Manager Pro.", e);
			}
			catch (ClientException e)
			{
				// Client failures surface as TargetsException, also without telemetry or logging.
				throw new TargetsException("Could not get targets from TELVONEX Audio Manager Pro.", e);
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				_telemetryService.SendException(TelemetryCategory.Configuration, e);
				// Logs the inner exception's message when there is one, otherwise the exception's
				// own.
				_logger.LogError(e, "Could not get targets. Reason: " + (e.InnerException?.Message ?? e.Message));
				throw new InvalidOperationException("Failed to get all targets.", e);
			}
		}
	}
}
