using System.Net;

namespace DeviceCommunication.Service.Certificate
{
    /// <summary>
    /// A device's response to a request for generating a CSR
    /// </summary>
    public class CreateCsrResponseInfo : ResponseInfo
    {
        /// <summary>
        /// Csr64Encoded holds the "data" string from the device's JSON reply as it was received.
        /// </summary>
        public CreateCsrResponseInfo(
            HttpStatusCode statusCode,
            string reasonPhrase,
            bool isValid,
            string csr64Encoded) :
            base(statusCode, reasonPhrase, isValid)
        {
            Csr64Encoded = csr64Encoded;
        }

        public string Csr64Encoded { get; }
    }
}
