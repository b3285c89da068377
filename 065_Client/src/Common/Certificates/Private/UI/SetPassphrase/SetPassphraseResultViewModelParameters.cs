using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.Certificates;

namespace Client.Common.Certificates.Private.UI.SetPassphrase;

/// <summary>
/// The parameters of a result dialog for setting the passphrase for servers.
/// </summary>
public class SetPassphraseResultViewModelParameters
{
    /// <summary>
    /// Results may hold fewer entries than ServerIds. Servers without a result still get a row,
    /// with an empty description.
    /// </summary>
    public SetPassphraseResultViewModelParameters(IReadOnlyList<CertificateAuthorityPassphraseSetResultDto> results,
        IReadOnlyCollection<ServerId> serverIds)
    {
        Results = results;
        ServerIds = serverIds;
    }

    public IReadOnlyList<CertificateAuthorityPassphraseSetResultDto> Results { get; }

    public IReadOnlyCollection<ServerId> ServerIds { get; }
}
