/*
 * Request editor that also holds the proxy endpoint address and authorization key it applies.
 */
namespace Client.Common.Cache.WebPagePlugins.Control
{
    using System;

    using Client.Common.UI.Controls.Web;

    public interface IPluginWebPageRequestEditor : IRequestEditor
    {
        Uri EndpointUri { get; set; }

        Guid AuthorizationKey { get; set; }
    }
}
