namespace Client.Views.Web.Private.Handlers
{
    using CefSharp;

    /// <summary>
    /// The web view's context-menu handler, <see cref="CustomMenuhandler"/>.
    /// </summary>
    public interface ICustomMenuhandler : IContextMenuHandler
    {
    }
}
