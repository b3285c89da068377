namespace CA.Core.RegistryAccess
{
    /// <summary>Registry key paths of the product's server and client settings.</summary>
    public interface IKnownRegistryPaths
    {
        string ServerBasePath { get; }

        string ClientBasePath { get; }
    }
}
