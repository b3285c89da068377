namespace Client.Management.Common;
/// <summary>
/// Status of a server.
/// </summary>
public enum CompositeStatus
{
   /// <summary>
    /// Ok status.
    /// </summary>
    Ok = 0,

    /// <summary>
    /// The client is disconnected.
    /// </summary>
    Disconnected = 1,

    /// <summary>
    /// The client is in maintenance mode.
    /// </summary>
    Maintenance = 2,

    /// <summary>
    /// The client is connencted to an external server and that server is unavailable.
    /// </summary>
    UnavailableServer = 3,

    /// <summary>
    /// The server is syncing with an external server.
    /// </summary>
    Syncing = 4,

    /// <summary>
    /// Internal failure status.
    /// </summary>
    Failure = 5,
}
