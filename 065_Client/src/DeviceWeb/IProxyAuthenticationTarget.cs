namespace Client.DeviceWeb;

using System.Threading.Tasks;

/// <summary>
/// Target of proxy credential authentication: reports the need, stores credentials, receives start
/// and failure notices, and reloads.
/// </summary>
public interface IProxyAuthenticationTarget
{
    bool RequiresProxyCredentialAuthentication { get; }
    Task<bool> StoreProxyCredentialsAsync(string userName, string password);
    void NotifyAuthenticationStarted();
    void NotifyAuthenticationFailed();
    void ReloadWebPage();
}
