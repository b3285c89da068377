using System.Net;
using System.Text;

namespace CA.Core.WebProxy
{
    /// <summary>
    /// A "502 Bad Gateway" answer whose small HTML page shows the header, the message and the details.
    /// </summary>
    public class WebErrorPageService : IWebErrorPageService
    {
        public byte[] GenerateErrorResponse(string header, string message, string details)
        {
            var page = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(header) + "</title></head><body>"
                       + "<h1>" + WebUtility.HtmlEncode(header) + "</h1>"
                       + "<p>" + WebUtility.HtmlEncode(message) + "</p>"
                       + "<p><small>" + WebUtility.HtmlEncode(details) + "</small></p>"
                       + "</body></html>";
            var body = Encoding.UTF8.GetBytes(page);
            var head = Encoding.ASCII.GetBytes(
                "HTTP/1.1 502 Bad Gateway\r\n" +
                "Content-Type: text/html; charset=utf-8\r\n" +
                "Content-Length: " + body.Length + "\r\n" +
                "Connection: close\r\n\r\n");
            var response = new byte[head.Length + body.Length];
            head.CopyTo(response, 0);
            body.CopyTo(response, head.Length);
            return response;
        }
    }
}
