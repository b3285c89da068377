namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// The state of a component (plug-in service) on the server.
    /// </summary>
    public enum ComponentStatusDto
    {
        Unknown,
        NotInstalled,
        Adding,
        Installing,
        Updating,
        Upgrading,
        Starting,
        Started,
        Running,
        Stopping,
        Stopped,
        Uninstalling,
        Removing,
        Removed,
        Corrupt,
        Corrupted,
        UnknownTransition,
    }
}
