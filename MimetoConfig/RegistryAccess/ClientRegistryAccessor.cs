namespace MimetoConfig.RegistryAccess
{
    /// <summary>
    /// Proxy settings of the client, kept where the ACM client keeps them.
    /// </summary>
    public class ClientRegistryAccessor : AcmConfig.RegistryAccess.ClientRegistryAccessor
    {
    }
}
