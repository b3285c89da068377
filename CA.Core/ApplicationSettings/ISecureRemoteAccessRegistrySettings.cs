namespace CA.Core.ApplicationSettings
{
    /// <summary>The client's secure remote access settings in the registry.</summary>
    public interface ISecureRemoteAccessRegistrySettings
    {
        string GetRmrRoot();
    }
}
