/*
 * Immutable pair of a certificate validation status and its details. The pinning service produces
 * it, or PinnedCertificateValidator builds it directly, and ValidationSummary turns it into the
 * text used for logs and exception messages.
 */
using System.Net;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;

namespace Telvonex.ClientCommunication.Connection.Private.CertificateValidation
{
    /// <summary>
    /// Contains information about result and details of a Certificate Validation
    /// </summary>
    public class CertificateValidationResult
    {
        public CertificateValidationResult(CertificateValidationStatus status, CertificateValidationDetails details)
        {
            Status = status;
            Details = details;
        }

        /// <summary>
        /// Get status of <see cref="CertificateValidationResult"/>
        /// </summary>
        public CertificateValidationStatus Status { get; }

        /// <summary>
        /// Get details <see cref="CertificateValidationResult"/>
        /// </summary>
        public CertificateValidationDetails Details { get; }

        /// <summary>
        /// Returns summary of the validation
        /// </summary>
        /// <returns>
        /// The validation summary. For example:
        /// Validation check failed. [Localhost:44333] SHA256: 9F:8D:D8:71:1B:7E:12:25:EC:9D:8B:63:0C:D9:24:18:F8:F1:4D:1F:FC:9F:49:CA:3C:17:A7:8D:B2:FB:04:DD
        /// </returns>
        public string ValidationSummary()
        {
            // The endpoint and hash come from Details, so Details must be non-null here or this
            // line throws.
            var details = $"[{Details.DnsEndPoint}] SHA256: {Details.Sha256Hash}";

            // Each status gets its own sentence prefix ahead of the same endpoint and hash text.
            switch (Status)
            {
                case CertificateValidationStatus.Invalid:
                    return Txt.I($"Validation check failed. {details}");
                case CertificateValidationStatus.Valid:
                    return Txt.I($"Validation check succeeded. {details}");
                case CertificateValidationStatus.Untrusted:
                    return Txt.I($"Validation failed because the server certificate has not been pinned before. {details}");
                // Reached only for a value outside the three declared statuses, such as a cast
                // integer.
                default:
                    throw Asserter.FailException($"Not supported status {Status}");
            }
        }
    }
}
