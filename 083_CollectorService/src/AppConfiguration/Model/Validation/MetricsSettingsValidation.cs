using System.Collections.Immutable;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CollectorService.AppConfiguration.Model.Validation;

/// <summary>
/// Rejects metrics settings with no categories or with badly formed category names.
/// </summary>
internal class MetricsSettingsValidation : IValidateOptions<MetricsSettings>
{
    private readonly Microsoft.Extensions.Logging.ILogger<AcsRegistryValidation> logger;

    /// <summary>
    /// The list property stays null in this instance, so equality matches options where the section
    /// bound nothing.
    /// </summary>
    private readonly MetricsSettings metricsSettings = new MetricsSettings(); // Initialized to empty record indicating invalid settings, since we're not using a Required attribute and can't determine if unset

    public MetricsSettingsValidation(Microsoft.Extensions.Logging.ILogger<AcsRegistryValidation> logger)
    {
        this.logger = logger;
    }

    public ValidateOptionsResult Validate(string? name, MetricsSettings options)
    {
        logger.LogDebug("Validating metrics settings properties.");

        // Records compare List properties by reference, so a bound list never equals this one's
        // null list.
        if (options == metricsSettings)
        {
            return ValidateOptionsResult.Fail("Missing metrics settings.");
        }
        // Both list checks receive the same list, so each helper is called even when the list is
        // null or empty.
        var failures = Enumerable.Empty<string>() // In the original .NET Framework code, an empty list produced an endpoint that caused every attempt to connect to fail, so we need to check this specific case
            .Append(ValidationHelpers.ValidateNonEmptyList(options.AllowedMetricCategories))
            .Append(ValidationHelpers.ValidateCorrectCategoryFormat(options.AllowedMetricCategories))
            .Cast<string>() // Resolving nullable reference warnings
            .Where(failureMessage => failureMessage != null)
            .ToImmutableList();

        if (failures.Any() == false)
        {
            return ValidateOptionsResult.Success;
        }

        return ValidateOptionsResult.Fail(failures);
    }

}
