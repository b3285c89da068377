namespace Client.Configuration.Devices.Certificate
{
    public enum UpdateCertificateResultStatus
    {
        Ok,
        Failed,
        Canceled,
    }
}
