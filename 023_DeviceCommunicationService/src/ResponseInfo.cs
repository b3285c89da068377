/*
 * Base for result objects that report an HTTP status, its reason phrase and a separate validity
 * flag decided by the caller.
 */
using System.Net;

namespace DeviceCommunication.Service
{
    public abstract class ResponseInfo
    {
        protected ResponseInfo(HttpStatusCode httpStatusCode, string reasonPhrase, bool isValid)
        {
            IsValid = isValid;
            HttpStatusCode = httpStatusCode;
            ReasonPhrase = reasonPhrase;
        }

        public HttpStatusCode HttpStatusCode { get; }
        public string ReasonPhrase { get; }
        public bool IsValid { get; }
        /// <summary>
        /// True for any 2xx code; e.g. 204 passes and 302 fails, independent of IsValid.
        /// </summary>
        public bool IsSuccessfulHttpCode => 200 <= (int)HttpStatusCode && (int)HttpStatusCode <= 299;
    }
}
