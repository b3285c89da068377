/*
 * Validates the NATS timing settings. All four time spans must be strictly positive, and the
 * minimum throughput window must be shorter than the maximum. Every failure is collected into one
 * result.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;

namespace NatsAdmin.AppConfiguration.Validation;

internal class NatsAppSettingsValidation : IValidateOptions<NatsAppSettings>
{
	private ILogger<NatsAppSettingsValidation> logger;

	public NatsAppSettingsValidation(ILogger<NatsAppSettingsValidation> logger)
	{
		this.logger = logger;
	}

	public ValidateOptionsResult Validate(string? name, NatsAppSettings options)
    {
        logger.LogDebug("Validating NATS application settings.");

        // Positivity and ordering are checked separately. A minimum of 10s and a maximum of 5s
        // gives one failure. A minimum and maximum of 0 give three: two non-positive values, plus
        // the ordering check, since CompareTo of equal values is 0.
        var failureMessages = new[]
        {
	        ValidationHelpers.ValidatePositiveTimeSpan(options.ShutdownDrainTimeout),
	        ValidationHelpers.ValidatePositiveTimeSpan(options.IntervalBetweenNatsBrokerPings),
	        ValidationHelpers.ValidatePositiveTimeSpan(options.MinimumTimeSpanForNatsBrokerThroughputCalculation),
	        ValidationHelpers.ValidatePositiveTimeSpan(options.MaximumTimeSpanForNatsBrokerThroughputCalculation),
	        ValidationHelpers.ValidateLeftIsLessThanRight(options.MinimumTimeSpanForNatsBrokerThroughputCalculation, options.MaximumTimeSpanForNatsBrokerThroughputCalculation)
		}
	        .Where(failureMessage => failureMessage is not null)
	        .ToImmutableList();
        return failureMessages.Any()
	        ? ValidateOptionsResult.Fail(failureMessages)
	        : ValidateOptionsResult.Success;
	}
}
