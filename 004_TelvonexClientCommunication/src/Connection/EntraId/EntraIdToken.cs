namespace Telvonex.ClientCommunication.Connection.EntraId
{
    /// <summary>
    /// The result of a Microsoft Entra ID sign-in, handed to the server on log-on.
    /// </summary>
    public class EntraIdToken
    {
    }
}
