using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Client.Common.Certificates
{
    /// <summary>
    /// Sets a missing passphrase on several servers.
    /// </summary>
    public interface IMissingPassphraseService
    {
        /// <summary>
        /// Returns false when the passphrase could not be set on the servers.
        /// </summary>
        Task<bool> HandleMissingPassphraseAsync(IViewModelBase owner, IReadOnlyCollection<ServerId> serverIds, string passphrase);
    }
}
