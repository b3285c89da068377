/*
 * Wraps an inner HTTP handler so that each request carries the configured Expect: 100-continue
 * setting and keeps its connection open. It also stores the reply in Response, where a caller can
 * read it after the send.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Onvif.Common.ServiceCommunication.Private
{
    internal class InterceptingHttpMessageHandler : DelegatingHandler
    {
        private readonly bool expect100Continue;

        public InterceptingHttpMessageHandler(HttpMessageHandler innerHandler, bool expect100Continue)
        {
            this.expect100Continue = expect100Continue;
            InnerHandler = innerHandler;
        }

        public HttpResponseMessage Response { get; set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.ExpectContinue = expect100Continue;
            request.Headers.ConnectionClose = false;

            // Each send overwrites Response, so it holds only the latest reply.
            Response = await base.SendAsync(request, cancellationToken);

            return Response;
        }
    }
}
