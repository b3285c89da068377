namespace Telvonex.ClientCommunication.Connection.EntraId
{
    /// <summary>
    /// What a server tells the client for a Microsoft Entra ID sign-in (handed on to the authentication service).
    /// </summary>
    public class EntraIdServerConfiguration
    {
    }
}
