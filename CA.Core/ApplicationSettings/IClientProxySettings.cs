namespace CA.Core.ApplicationSettings
{
    /// <summary>Proxy settings of the client; registered as settings, no member is read through it.</summary>
    public interface IClientProxySettings
    {
    }
}
