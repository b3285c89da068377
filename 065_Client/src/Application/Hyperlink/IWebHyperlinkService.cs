/*
 * Opens a web link from an API mode, address, port and scheme flag.
 */
using Telvonex.Net;

namespace Client.Application.Hyperlink
{
    public interface IWebHyperlinkService
    {
        void ClickWebHyperlinkAction(ApiMode apiMode, string address, int port, bool isHttps);
    }
}
