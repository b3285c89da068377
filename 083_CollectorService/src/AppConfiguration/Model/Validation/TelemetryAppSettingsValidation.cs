using System.Collections.Immutable;

using Microsoft.Extensions.Options;

namespace CollectorService.AppConfiguration.Model.Validation;

/// <summary>
/// Validation of <see cref="TelemetryAppSettings"/>. Could be validated with Data Annotations, but it would be tied to the model.
/// With this approach logic is in this class and the static class <see cref="ValidationHelpers"/>.
/// </summary>
internal class TelemetryAppSettingsValidation(ILogger<TelemetryAppSettingsValidation> logger) : IValidateOptions<TelemetryAppSettings>
{
    public ValidateOptionsResult Validate(string name, TelemetryAppSettings options)
    {
        logger.LogDebug("Validating telemetry application settings properties.");
        // Each helper returns null when valid, so nulls are filtered out and the rest are cast to
        // non-null strings; all three keys are checked and every failure is reported, not just the
        // first.
        var failures = Enumerable.Empty<string>()
            .Append(ValidationHelpers.ValidateNonEmptyGuid(options.AzureInstrumentationKeyForProduction))
            .Append(ValidationHelpers.ValidateNonEmptyGuid(options.AzureInstrumentationKeyForTest))
            .Append(ValidationHelpers.ValidateNonEmptyGuid(options.AzureInstrumentationKeyForDevelopment))
            .Where(failureMessage => failureMessage is not null)
            .Cast<string>()
            .ToImmutableList();

        // An empty failure list means all three instrumentation keys are non-empty GUIDs.
        if (!failures.Any())
            return ValidateOptionsResult.Success;

        // Fail with the collected messages stops host startup because the options are validated on
        // start.
        return ValidateOptionsResult.Fail(failures);
    }
}
