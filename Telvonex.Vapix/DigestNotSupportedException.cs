namespace Telvonex.Vapix
{
    /// <summary>
    /// Digest was asked for, but the device offers no Digest authentication.
    /// </summary>
    public class DigestNotSupportedException : VapixException
    {
        public DigestNotSupportedException(string message, string serialNumber)
            : base(message)
        {
            SerialNumber = serialNumber;
        }

        public string SerialNumber { get; }
    }
}
