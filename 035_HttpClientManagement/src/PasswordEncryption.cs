/*
 * Selects the scheme AddCredentials registers: Basic gives basic, anything else digest.
 */
namespace HttpClientManagement
{
    public enum PasswordEncryption
    {
        Basic,
        Digest,
    }
}
