namespace Client.Common.Certificates;

/// <summary>
/// The outcome of asking for a certificate authority passphrase.
/// </summary>
public class TryGetPassphraseResult
{
    /// <summary>
    /// The callers shown pass null for canceled and already-existing outcomes and an empty string
    /// for a missing or expired certificate authority.
    /// </summary>
    public TryGetPassphraseResult(TryGetPassphraseResultType resultType, string? passphrase)
    {
        ResultType = resultType;
        Passphrase = passphrase;
    }

    public TryGetPassphraseResultType ResultType { get; }

    public string? Passphrase { get; }
}
