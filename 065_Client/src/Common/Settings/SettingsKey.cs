namespace Client.Common.Settings
{
    /// <summary>
    /// Which settings file a setting is kept in: the client's (machine-wide) or the user's.
    /// </summary>
    public enum SettingsKey
    {
        Client,
        User,
    }
}
