/*
 * Validates bound AcsEnvironment options before use: a record equal to a default-constructed one
 * is rejected outright, otherwise the data path and port base are checked and their failure
 * messages are returned together.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CollectorService.AppConfiguration.Model.Validation;

internal class AcsEnvironmentValidation : IValidateOptions<AcsEnvironment>
{
    private readonly Microsoft.Extensions.Logging.ILogger<AcsEnvironmentValidation> logger;

    /// <summary>
    /// Record equality compares all property values, so this matches options whose path is empty,
    /// port is zero and deployment environment is the enum default, as when no value was bound.
    /// </summary>
    private readonly AcsEnvironment notLoadedAcsEnvironment = new AcsEnvironment(); // Initialized to empty record indicating invalid settings, since we're not using a Required attribute and can't determine if unset

    public AcsEnvironmentValidation(Microsoft.Extensions.Logging.ILogger<AcsEnvironmentValidation> logger)
    {
        this.logger = logger;
    }

    public ValidateOptionsResult Validate(string? name, AcsEnvironment options)
    {
        logger.LogDebug("Validating ACS environment properties.");

        if (options == notLoadedAcsEnvironment)
        {
            return ValidateOptionsResult.Fail("Missing ACS environment.");
        }

        // Helper results that are null are dropped, so only failure messages remain; an empty list
        // yields success.
        var failures = Enumerable.Empty<string>()
            .Append(ValidationHelpers.ValidateNonEmptyString(options.AcsComponentDataPath, "options.AcsComponentDataPath"))
            .Append(ValidationHelpers.ValidatePortNumber(options.AcsPortNumberBase, "options.AcsPortNumberBase"))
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
