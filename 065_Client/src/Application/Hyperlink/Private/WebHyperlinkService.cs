/*
 * Opens web links through one command created in the constructor, checking whether it can run
 * against the bare address before running it.
 */
using System.Windows.Input;
using Telvonex.Net;
using Client.Application.Hyperlink.Commands;

namespace Client.Application.Hyperlink.Private
{
    public class WebHyperlinkService : IWebHyperlinkService
    {
        private readonly ICommand webHyperLinkCommand;

        public WebHyperlinkService()
        {
            webHyperLinkCommand = new WebHyperlinkCommand();
        }

        public void ClickWebHyperlinkAction(ApiMode apiMode, string address, int port, bool isHttps)
        {
            // The check gets the raw address, while Execute gets the full link built by
            // HyperlinkHelper; if the address fails the check, the method returns without doing
            // anything.
            if (!webHyperLinkCommand.CanExecute(address))
            {
                return;
            }

            webHyperLinkCommand.Execute(HyperlinkHelper.ToHyperlink(apiMode, address, port, isHttps));
        }
    }
}
