namespace NatsAdmin.ComponentOnboarding;

internal static class NatsSubjectPermission
{
    // Pattern:
    // - Any char including '>' wildcard (useful if channel consists of more than one word)
    // e.g. "example.>"
    
    public const string BaseForAllComponents = "internal.>";
    
    /// <summary>
    /// This also matches the admin subjects, which is why those appear on the default deny list.
    /// </summary>
    public const string LegacyBaseForAllComponents = "components.>";
    
    public const string BaseForInbox = "_INBOX.>";

    public const string BaseForNatsAdmin = "components.nats.administration.>";
    
    public const string BaseForSystem = "$SYS.>";
    
    public const string ExternalPublishChannel = "external.>";

    public static string GetExternalSubscribeChannel(string domain)
    {
        // The domain should have passed SubjectValidator.ValidateDomain, so it cannot add dots or
        // wildcards to the subject. For example, "abc" becomes "external.abc.>".
        return $"external.{domain}.>";
    }
}
