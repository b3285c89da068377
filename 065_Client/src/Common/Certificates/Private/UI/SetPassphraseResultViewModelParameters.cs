/*
 * Carries the inputs of the passphrase result dialog: the per-server outcomes that were reported,
 * and the server IDs that each get a row whether or not an outcome exists for them.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.Certificates;

namespace Client.Common.Certificates.Private.UI
{
    public class SetPassphraseResultViewModelParameters
    {
        public SetPassphraseResultViewModelParameters(
            IReadOnlyList<CertificateAuthorityPassphraseSetResultDto> results,
            IReadOnlyCollection<ServerId> serverIds)
        {
            Results = results;
            ServerIds = serverIds;
        }

        public IReadOnlyList<CertificateAuthorityPassphraseSetResultDto> Results { get; }

        public IReadOnlyCollection<ServerId> ServerIds { get; }
    }
}
