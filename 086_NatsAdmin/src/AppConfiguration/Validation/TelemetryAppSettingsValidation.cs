/*
 * Validates telemetry settings: the send interval must be positive, the log tail line count zero
 * or more, and each of the three instrumentation keys a non-empty GUID.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;

namespace NatsAdmin.AppConfiguration.Validation;

internal class TelemetryAppSettingsValidation(ILogger<TelemetryAppSettingsValidation> logger) : IValidateOptions<TelemetryAppSettings>
{
	public ValidateOptionsResult Validate(string? name, TelemetryAppSettings options)
    {
        logger.LogDebug("Validating telemetry application settings properties.");

		// Zero passes for the line count but fails for the interval, because one helper tests < 0
		// and the other tests <= TimeSpan.Zero.
		var failureMessages = new[]
        {
	        ValidationHelpers.ValidatePositiveTimeSpan(options.IntervalBetweenSendingTelemetry),
	        ValidationHelpers.ValidateNonNegativeNumber(options.NatsServerLogTailLineCount),
	        ValidationHelpers.ValidateNonEmptyGuid(options.AzureInstrumentationKeyForProduction),
	        ValidationHelpers.ValidateNonEmptyGuid(options.AzureInstrumentationKeyForTest),
	        ValidationHelpers.ValidateNonEmptyGuid(options.AzureInstrumentationKeyForDevelopment),
        }
	        .Where(failureMessage => failureMessage is not null)
	        .ToImmutableList();
		return failureMessages.Any()
			? ValidateOptionsResult.Fail(failureMessages)
			: ValidateOptionsResult.Success;
    }
}
