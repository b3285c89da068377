namespace Telvonex.Web.OAuth
{
    /// <summary>
    /// The OAuth 1.0 token credentials (access token) of an account, with the client they were issued to.
    /// </summary>
    public class TokenCredentials
    {
        public TokenCredentials(string token, string secret, ClientCredentials clientCredentials)
        {
            Token = token;
            Secret = secret;
            ClientCredentials = clientCredentials;
        }

        public string Token { get; }

        public string Secret { get; }

        public ClientCredentials ClientCredentials { get; }
    }
}
