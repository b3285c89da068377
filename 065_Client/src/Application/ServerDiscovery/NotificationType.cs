namespace Client.Application.ServerDiscovery
{
    /// <summary>
    /// None is the default value.
    /// </summary>
    public enum NotificationType
    {
        None,
        Announce,
        Leave
    }

    /// <summary>
    /// Ok is the default value.
    /// </summary>
    public enum RemoteAccessResult
    {
        Ok,
        InvalidCredentials,
        NoContact,
        NoDataLeft,
        NoServersFound
    }
}
