namespace CA.Core.ServiceControlCommunication.Messages
{
    /// <summary>
    /// Validity of the server certificate.
    /// </summary>
    public enum ServerCertificateValidityState
    {
        Valid,
        ExpiringSoon,
        Expired,
        NotValidYetError
    }
}
