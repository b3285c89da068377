namespace CA.Core.Certificates
{
    /// <summary>
    /// A certificate file picked for installing: its path, its bytes, the kind expected and the file's password.
    /// </summary>
    public class CertificateToBeInstalled
    {
        public CertificateToBeInstalled(string filePath, byte[] rawData, CertificateType certificateType, string password)
        {
            FilePath = filePath;
            RawData = rawData;
            CertificateType = certificateType;
            Password = password;
        }

        public string FilePath { get; }

        public byte[] RawData { get; }

        public CertificateType CertificateType { get; }

        public string Password { get; }
    }
}
