/*
 * Wraps the status code, reason phrase and validity flag of an upload result, and passes all three
 * unchanged to ResponseInfo.
 */
using System.Net;

namespace DeviceCommunication.Service.Certificate
{
    public class UploadResponseInfo : ResponseInfo
    {
        public UploadResponseInfo(HttpStatusCode httpStatusCode, string reasonPhrase, bool isValid)
            : base(httpStatusCode, reasonPhrase, isValid)
        {
        }
    }
}
