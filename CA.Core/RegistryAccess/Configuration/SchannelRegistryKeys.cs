namespace CA.Core.RegistryAccess.Configuration
{
    /// <summary>Where Windows keeps the TLS protocol switches of the Schannel provider.</summary>
    public static class SchannelRegistryKeys
    {
        public static readonly string SchannelRegistryRootPath = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols";
        public static readonly string IsTls11DisabledByDefault = @"TLS 1.1\Server\DisabledByDefault";
        public static readonly string IsTls11Enabled = @"TLS 1.1\Server\Enabled";
    }
}
