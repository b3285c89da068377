/*
 * Immutable row that pairs a server display name with the outcome text for that server in the
 * passphrase result list.
 */
namespace Client.Common.Certificates.Private.UI
{
    public class SetPassphraseResultRowViewModel
    {
        public SetPassphraseResultRowViewModel(string serverName, string description)
        {
            ServerName = serverName;
            Description = description;
        }

        public string ServerName { get; }

        public string Description { get; }
    }
}
