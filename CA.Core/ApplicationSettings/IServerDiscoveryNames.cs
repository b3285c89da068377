namespace CA.Core.ApplicationSettings
{
    /// <summary>Service names under which the product's servers are found by mDNS/DNS-SD.</summary>
    public interface IServerDiscoveryNames
    {
        string MdnsServiceNameFull { get; }
    }
}
