namespace Client.Configuration.Application.MyTelvonex.Private
{
    using Client.Configuration.Application.Settings;
    using Client.Properties;

    /// <summary>
    /// The MyTelvonex account kept in the user settings (Settings.MyTelvonexAccount); null when none
    /// is stored. It is written to disk with the application settings.
    /// </summary>
    internal class MyTelvonexSettingsService : IMyTelvonexSettingsService
    {
        public MyTelvonexAccount TryGetMyTelvonexAccount()
        {
            return Settings.Default.MyTelvonexAccount;
        }

        public void SetMyTelvonexAccount(MyTelvonexAccount myTelvonexAccount)
        {
            Settings.Default.MyTelvonexAccount = myTelvonexAccount;
        }

        public void RemoveMyTelvonexAccount()
        {
            Settings.Default.MyTelvonexAccount = null;
        }
    }
}
