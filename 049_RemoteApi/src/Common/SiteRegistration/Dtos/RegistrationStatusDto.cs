namespace WindowsClientApi.Common.SiteRegistration.Dtos
{
    /// <summary>
    /// Registration status of a site. The client's screens of several generations read it: the older ones
    /// (None/Partial/Full, Success, Registered) and the newer ones (Unregistered/Temporary/Permanent, FullyRegistered).
    /// </summary>
    public enum RegistrationStatusDto
    {
        None,
        Unregistered = None,
        Partial,
        Temporary = Partial,
        Full,
        Permanent = Full,
        Registered = Full,
        FullyRegistered = Full,
        Success = Full,
    }
}
