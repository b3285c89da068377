/*
 * Validates bound AcsRegistry options: a record equal to a default-constructed one counts as
 * missing settings, otherwise the API key and certificate path are checked and every collected
 * failure message is reported in one result.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CollectorService.AppConfiguration.Model.Validation;

internal class AcsRegistryValidation : IValidateOptions<AcsRegistry>
{
    private readonly Microsoft.Extensions.Logging.ILogger<AcsRegistryValidation> logger;

    /// <summary>
    /// Value equality means this matches an empty Guid key together with an empty certificate path;
    /// either one set alone falls through to the per-field checks.
    /// </summary>
    private readonly AcsRegistry notLoadedRegistrySettings = new AcsRegistry(); // Initialized to empty record indicating invalid settings, since we're not using a Required attribute and can't determine if unset

    public AcsRegistryValidation(Microsoft.Extensions.Logging.ILogger<AcsRegistryValidation> logger)
    {
        this.logger = logger;
    }

    public ValidateOptionsResult Validate(string? name, AcsRegistry options)
    {
        logger.LogDebug("Validating ACS registry properties.");

        if (options == notLoadedRegistrySettings)
        {
            return ValidateOptionsResult.Fail("Missing ACS registry settings.");
        }

        // Null helper results are removed, leaving only failure messages, so an empty list means
        // success.
        var failures = Enumerable.Empty<string>()
            .Append(ValidationHelpers.ValidateNonEmptyGuid(options.ExternalApiKey, "options.ExternalApiKey"))
            .Append(ValidationHelpers.ValidateNonEmptyString(options.ExternalApiPublicCertificatePath, "options.ExternalApiPublicCertificatePath"))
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
