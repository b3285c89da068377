namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// How the user signs in to a server: with the given or current Windows credentials, or with Entra ID.
    /// </summary>
    public enum ServerAuthenticationMode
    {
        Default,
        EntraId
    }
}
