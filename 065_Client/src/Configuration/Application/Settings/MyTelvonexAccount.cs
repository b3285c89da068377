namespace Client.Configuration.Application.Settings
{
    /// <summary>
    /// The MyTelvonex account the client signed in with, kept in the user settings (Settings.MyTelvonexAccount): the
    /// user name, the OAuth token and secret, and the client's consumer identifier and shared secret.
    /// </summary>
    public class MyTelvonexAccount
    {
        public string UserName { get; set; }

        public string Token { get; set; }

        public string Secret { get; set; }

        public string SharedSecret { get; set; }

        public string Identifier { get; set; }
    }
}
