namespace Telvonex.Vapix
{
    /// <summary>
    /// The device refused the credentials (HTTP 401).
    /// </summary>
    public class InvalidCredentialsException : VapixException
    {
        public InvalidCredentialsException(string message, string serialNumber)
            : base(message)
        {
            SerialNumber = serialNumber;
        }

        public string SerialNumber { get; }
    }
}
