namespace Client.Common.Settings
{
    /// <summary>
    /// Settings kept in the user's settings file.
    /// </summary>
    public abstract class UserSettingsBase : SettingsBase, IUserSettings
    {
        public override SettingsKey Key => SettingsKey.User;
    }
}
