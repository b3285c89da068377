/*
 * Declares the two ways to open a component dialog: from a web page model that is already loaded,
 * or from a web page key together with the server that holds it.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.ComponentWebPages.Control;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.UI.Controls.Web;

namespace Client.ComponentDialog
{
    public interface IComponentDialogService
    {
        void OpenComponentDialog(
            ComponentWebPageModel componentWebPageModel,
            bool setFocus = false,
            BrowserSession? session = null,
            string? queryString = null);
        void OpenComponentDialog(Guid webPageKey, ServerId serverId, bool setFocus = false);
    }
}
