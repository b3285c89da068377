namespace AcsCore.Export.Asf
{
    /// <summary>
    /// Holds the password used to sign the exported file (the Export generation's copy of
    /// AcsCore.AsfExport.AsfDigitalSignatureAttributes, which its callers name in this namespace).
    /// </summary>
    public class AsfDigitalSignatureAttributes
    {
        public AsfDigitalSignatureAttributes(string password)
        {
            Password = password;
        }

        public string Password { get; }
    }
}
