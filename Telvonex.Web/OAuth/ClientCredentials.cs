namespace Telvonex.Web.OAuth
{
    /// <summary>
    /// The OAuth 1.0 client (consumer) identifier and its shared secret.
    /// </summary>
    public class ClientCredentials
    {
        public ClientCredentials(string identifier, string sharedSecret)
        {
            Identifier = identifier;
            SharedSecret = sharedSecret;
        }

        public string Identifier { get; }

        public string SharedSecret { get; }
    }
}
