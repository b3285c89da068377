/*
 * Three outcomes of account validation: success, a credentials error, or no contact.
 */
namespace Client.Configuration.SystemTab
{
    public enum MyTelvonexAccountValidationResult
    {
        Ok,
        CredentialsError,
        NoContact
    }
}
