namespace Client.Common.Settings
{
    /// <summary>
    /// Settings kept in the client's settings file.
    /// </summary>
    public abstract class ClientSettingsBase : SettingsBase, IClientSettingsBase
    {
        public override SettingsKey Key => SettingsKey.Client;
    }
}
