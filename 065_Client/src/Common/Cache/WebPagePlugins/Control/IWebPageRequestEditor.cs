/*
 * Extends a request editor with a settable browser endpoint address and a Guid authorization key.
 */
using System;
using Client.Common.UI.Controls.Web;

namespace Client.Common.Cache.WebPagePlugins.Control
{
    public interface IWebPageRequestEditor : IRequestEditor
    {
        Uri BrowserEndpointUri { get; set; }
        Guid AuthorizationKey { get; set; }
    }
}
