/*
 * Carries one password string, fixed at construction and read-only afterwards.
 */
namespace AcsCore.AsfExport
{
    public class AsfDigitalSignatureAttributes
    {
        public AsfDigitalSignatureAttributes(string password)
        {
            Password = password;
        }

        public string Password { get; }
    }
}
