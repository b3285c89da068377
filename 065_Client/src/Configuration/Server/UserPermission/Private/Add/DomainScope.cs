namespace Client.Configuration.Server.UserPermission.Private.Add
{
    /// <summary>
    /// Mapped to ADSI's ADSystemInfo's enumerated type ActiveDs.ADS_DOMAIN_CONTROLLER_INFO,
    /// which is in turn mapped to DomainController.Site. Taken from a .NET MSDN post
    /// using the DllImports in question:
    /// <a href="https://social.msdn.microsoft.com/Forums/en-US/ebd27266-669f-4d97-9c34-ac1b2916d68b/ads-domaincontrollerinfo?forum=csharpgeneral">Original source</a>
    /// </summary>
    public enum DomainScope
    {
        /// <summary>
        /// Values are fixed numbers matching the mapped enumeration; do not renumber.
        /// </summary>
        Unknown = 0,
        LocalServer = 1,
        Domain = 2
    }
}
