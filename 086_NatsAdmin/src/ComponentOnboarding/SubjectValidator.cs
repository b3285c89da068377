using System.Text.RegularExpressions;

namespace NatsAdmin.ComponentOnboarding;

/// <summary>
/// Validates subject fragments, in order to know if they are safe to use in NATS subjects.
/// </summary>
public static partial class SubjectValidator
{
    /// <summary>
    /// The set of allowed characters leaves out '.', '*' and '&gt;', so a domain is a single
    /// subject token with no wildcard.
    /// </summary>
    [GeneratedRegex("^[a-z0-9_-]+$")]
    private static partial Regex LegalDomainCharsRegex();

    /// <summary>
    /// A valid VMS Domain contains only lower case letters, digits, underscores and hyphens
    /// </summary>
    /// <param name="domain">A suspected VMS domain</param>
    /// <returns>True if the domain is valid</returns>
    public static bool ValidateDomain(string? domain)
    {
        // The pattern requires at least one character, so an empty domain is not valid.
        return LegalDomainCharsRegex().IsMatch(domain);
    }
}
