/*
 * Validates bound AcsRegistry settings. Options that compare equal to a new AcsRegistry fail as
 * missing. Otherwise the external API key must be a non-empty GUID and the certificate path a
 * non-empty string.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;

namespace NatsAdmin.AppConfiguration.Validation;

internal class AcsRegistryValidation(ILogger<AcsRegistryValidation> logger) : IValidateOptions<AcsRegistry>
{
	private readonly AcsRegistry notLoadedRegistrySettings = new AcsRegistry();
	
	public ValidateOptionsResult Validate(string? name, AcsRegistry options)
    {
        logger.LogDebug("Validating ACS registry properties.");

        if (options == notLoadedRegistrySettings)
        {
			return ValidateOptionsResult.Fail("Missing ACS registry settings.");
		}
		
		var validationFailureMessages = new[]
		{
			ValidationHelpers.ValidateNonEmptyGuid(options.ExternalApiKey),			
			ValidationHelpers.ValidateNonEmptyString(options.ExternalApiPublicCertificatePath),
		}
			.Where(failureMessage => failureMessage is not null)
			.ToImmutableList();
		// Failures are returned together and are not logged here.
		return validationFailureMessages.Any()
			? ValidateOptionsResult.Fail(validationFailureMessages)
			: ValidateOptionsResult.Success;
	}
}
