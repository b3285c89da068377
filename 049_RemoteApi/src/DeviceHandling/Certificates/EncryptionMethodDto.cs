namespace WindowsClientApi.DeviceHandling.Certificates
{
    /// <summary>
    /// Key type of a generated certificate authority.
    /// </summary>
    public enum EncryptionMethodDto
    {
        Nist384,
        Nist256,
        Rsa4096,
        Rsa2048,
    }
}
