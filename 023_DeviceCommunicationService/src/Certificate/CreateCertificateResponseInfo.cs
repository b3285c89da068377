/*
 * Carries the HTTP status, reason phrase and validity flag of a certificate creation result, and
 * adds nothing to ResponseInfo.
 */
using System.Net;

namespace DeviceCommunication.Service.Certificate
{
    public class CreateCertificateResponseInfo : ResponseInfo
    {
        public CreateCertificateResponseInfo(HttpStatusCode httpStatusCode, string reasonPhrase, bool isValid)
            : base(httpStatusCode, reasonPhrase, isValid)
        {
        }
    }
}
