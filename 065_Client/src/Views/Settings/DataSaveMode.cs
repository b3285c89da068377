namespace Client.Views.Settings;

/// <summary>
/// The DataSaveMode controls the usage and cache directive of HTTP streams.
/// </summary>
public enum DataSaveMode
{
    /// <summary>
    /// Streams are initially not subscribed and will subscribe once the remote access session is confirmed (or demanded by the server).
    /// </summary>
    RemoteAccessOnly,

    /// <summary>
    /// DataSaveModeManager will not control any streams and the stream management module will close and subscribe streams dynamically.
    /// </summary>
    AlwaysActive,

    /// <summary>
    /// Initially streams are going to be subscribed, but the cache directive "no-cache" is used to minimize bandwidth in local network access and when the tabs are inactive.
    /// </summary>
    Disabled
}
