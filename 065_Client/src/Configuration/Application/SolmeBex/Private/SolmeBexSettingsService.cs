/*
 * Reads, writes and clears the SolmeBex account kept in the application's settings. Reading
 * reports null whenever no usable account is stored, so callers check a single null instead of
 * inspecting fields. Setting and clearing both write the same settings property that reading uses.
 */
using Telvonex.Core.DependencyInjection;
using Client.Configuration.Application.Settings;
using Client.Properties;

namespace Client.Configuration.Application.SolmeBex.Private
{
    [SingleInstance]
    public class SolmeBexSettingsService : ISolmeBexSettingsService
    {
        public SolmeBexAccount TryGetSolmeBexAccount()
        {
            return TryGetSolmeBexAccount(Client.Properties.Settings.Default.SolmeBexAccount);
        }

        public void SetSolmeBexAccount(SolmeBexAccount solmeBexAccount)
        {
            // Stored as given; a null argument is later read back as null.
            Client.Properties.Settings.Default.SolmeBexAccount = solmeBexAccount;
        }

        public void RemoveSolmeBexAccount()
        {
            // Removal stores an account with every field null rather than null itself.
            // TryGetSolmeBexAccount treats such an account as absent.
            Client.Properties.Settings.Default.SolmeBexAccount = new SolmeBexAccount
            {
                UserName = null,
                Identifier = null,
                SharedSecret = null,
                Token = null,
                Secret = null
            };
        }

        private static SolmeBexAccount TryGetSolmeBexAccount( SolmeBexAccount solmeBexAccount)
        {
            if (solmeBexAccount == null)
            {
                return null;
            }
            // Absent means all five fields are null or empty. A single non-empty field, e.g. only
            // UserName set, returns the stored account unchanged.
            if (string.IsNullOrEmpty(solmeBexAccount.UserName) && string.IsNullOrEmpty(solmeBexAccount.Identifier) && string.IsNullOrEmpty(solmeBexAccount.SharedSecret) && string.IsNullOrEmpty(solmeBexAccount.Token) && string.IsNullOrEmpty(solmeBexAccount.Secret))
            {
                return null;
            }
            return solmeBexAccount;
        }
    }
}
