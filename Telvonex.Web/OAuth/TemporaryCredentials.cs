namespace Telvonex.Web.OAuth
{
    /// <summary>
    /// The OAuth 1.0 temporary credentials (request token) the user authorizes on the sign-in page.
    /// </summary>
    public class TemporaryCredentials
    {
        public TemporaryCredentials(string token, string secret)
        {
            Token = token;
            Secret = secret;
        }

        public string Token { get; }

        public string Secret { get; }
    }
}
