using CefSharp;
using System.Windows;

namespace Client.Views.Web
{

    /// <summary>
    /// CefSharp request handler that knows the window hosting the web view.
    /// </summary>
    public interface ICustomRequesthandler : IRequestHandler
    {
        /// <summary>
        /// owner dialog for the webpage
        /// </summary>
        Window Owner { get; set; }
    }
}
