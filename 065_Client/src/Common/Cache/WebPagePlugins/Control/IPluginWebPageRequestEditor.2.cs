/*
 * A request editor that also carries a plugin web page's endpoint URI and authorization key.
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
