/*
 * Pairs a plain user control with a web view model whose browser view model comes from a regular
 * request editor and whose navigation points the browser at the current frame's URI.
 */
using System;
using System.Windows.Controls;
using Telvonex.Core.Logging;

namespace Client.Views.Web
{
    /// <summary>
    /// Interaction logic for RegularWebView.xaml
    /// </summary>
    public partial class RegularWebView : UserControl
    {
        public RegularWebView()
        {
            InitializeComponent();
        }
    }

    public class RegularWebViewModel : WebViewModelBase
    {
        public RegularWebViewModel(Data.LayoutItem layoutItem, ViewBase parent, Guid tabId, RegularWebRequestEditor regularWebRequestEditor, Func<Common.UI.Controls.Web.IRequestEditor, Common.UI.Controls.Web.IWebBrowserViewModel> webBrowserViewModelProvider)
            : base(layoutItem, parent, tabId, webBrowserViewModelProvider(regularWebRequestEditor))
        {
        }

        protected override void Navigate()
        {
            try
            {
                // With no webpage frame, the address is set to null.
                WebBrowserViewModel.Address = ViewFrame?.Uri;

                // this will cause the navigate home command to re-evaluate whether it can be executed
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
            catch (Exception exception)
            {
                // Any failure while setting the address is logged and swallowed, never rethrown.
                Log.Error("Could not navigate to the URI. {0}", exception);
            }
        }
    }
}
