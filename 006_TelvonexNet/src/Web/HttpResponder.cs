/*
 * Answers one HttpListener request with a small in-memory response. ProcessRequest sends 403 with
 * an HTML message for any method other than GET, 404 with an HTML message when the page text is
 * null or empty, and otherwise 200 with the page text as a UTF-8 body. I/O and listener errors
 * while responding are logged as warnings and not rethrown.
 */
using System.IO;
using System.Net;
using System.Text;
using Telvonex.Core.Logging;

namespace Telvonex.Net.Web
{
    internal class HttpResponder
    {
        private readonly HttpListenerContext context;

        private const string HtmlStartTags = "<html><body><h1>";
        private const string HtmlEndTags = "</h1></body></html>";

        public HttpResponder(HttpListenerContext context)
        {
            this.context = context;
        }

        public HttpListenerRequest Request
        {
            get { return context.Request; }
        }

        public string RequestedFile
        {
            get { return context.Request.Url.AbsolutePath; }
        }

        public void ProcessRequest(string page)
        {
            // The method name is compared ordinally and case-sensitively, so "get" is refused.
            if (context.Request.HttpMethod != "GET")
            {
                try
                {
                    // The status code is set before any body is written, because writing the body
                    // sends the headers.
                    context.Response.StatusCode = 403;

                    SendErrorResponse("This web server only implements GET.");
                }
                catch (IOException e)
                {
                    Log.Warn("Problem processing non-GET request {0}", e);
                }
                catch (HttpListenerException e)
                {
                    Log.Warn("Problem processing non-GET request {0}", e);
                }

                Log.Info("Sending 403 - server only implements GET.");
                return;
            }

            // An empty page counts as missing, so a page stored with empty text is answered with
            // 404.
            if (string.IsNullOrEmpty(page))
            {
                ProcessPageNotFoundRequest();
            }
            else
            {
                ProcessPageFoundRequest(page);
            }
        }

        private void ProcessPageNotFoundRequest()
        {
            try
            {
                context.Response.StatusCode = 404;
                SendErrorResponse("Not found.");
            }
            catch (IOException e)
            {
                Log.Warn("Problem processing page not found request {0}", e);
            }
            catch (HttpListenerException e)
            {
                Log.Warn("Problem processing page not found request {0}", e);
            }
        }

        private void ProcessPageFoundRequest(string page)
        {
            try
            {
                context.Response.StatusCode = 200;
                SendStaticResponse(page);
            }
            catch (IOException e)
            {
                Log.Warn("Problem processing page found request {0}", e);
            }
            catch (HttpListenerException e)
            {
                Log.Warn("Problem processing page found request {0}", e);
            }
        }

        private void SendErrorResponse(string message)
        {
            var output = new StringBuilder();
            output.Append(HtmlStartTags);
            output.Append(message);
            output.Append(HtmlEndTags);

            SendStaticResponse(output.ToString());
        }

        private void SendStaticResponse(string message)
        {
            var messageBytes = Encoding.UTF8.GetBytes(message);
            // The length is a byte count, not a character count; e.g. "é" is one char but two
            // bytes. Closing the output stream completes the response.
            context.Response.ContentLength64 = messageBytes.Length;
            context.Response.OutputStream.Write(messageBytes, 0, messageBytes.Length);
            context.Response.OutputStream.Close();
        }
    }
}
