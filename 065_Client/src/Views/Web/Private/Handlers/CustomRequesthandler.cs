namespace Client.Views.Web.Private.Handlers
{
    using System.Windows;

    /// <summary>
    /// The request handler the CefSharp browsers of the web sign-in and the web page views are given; it keeps the
    /// window that hosts the browser (set when the browser is made), the owner of the dialogs a page asks for.
    /// </summary>
    public class CustomRequesthandler : ICustomRequesthandler
    {
        public Window Owner { get; set; }
    }
}
