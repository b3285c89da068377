namespace WindowsClientApi.Services.PluginActions.Dtos
{
    /// <summary>
    /// How far the plug-in's group of actions is in its release.
    /// </summary>
    public enum PluginActionGroupStatus
    {
        Stable,
        Beta,
        Preview,
        Experimental,
        Retired,
    }
}
