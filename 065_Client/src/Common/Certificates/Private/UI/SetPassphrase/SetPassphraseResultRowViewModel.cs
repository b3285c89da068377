namespace Client.Common.Certificates.Private.UI.SetPassphrase;

/// <summary>
/// Defines the Server display name and a description of the result of trying to set the passphrase for a server.
/// </summary>
public class SetPassphraseResultRowViewModel
{
    /// <summary>
    /// Both values are final display text. An empty description means no result came back for that
    /// server.
    /// </summary>
    public SetPassphraseResultRowViewModel(string serverName, string description)
    {
        ServerName = serverName;
        Description = description;
    }

    public string ServerName { get; }

    public string Description { get; }
}
