using System;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.Processes;


namespace Client.Configuration.ConnectedServices.RemoteAccess.Private.WebApps
{
    /// <summary>
    /// Base class for web links in ConnectOnMobile view,
    /// Holds the IProcessService to open web pages in the web browser.
    /// </summary>
    internal abstract class AppLinkViewModelBase : ViewModelBase, IAppLinkItemViewModel
    {
        private readonly IProcessService processService;


        protected AppLinkViewModelBase(IProcessService processService)
        {
            this.processService = processService;
            // Created once here; the setter is private, so bound views keep this same command for
            // the view model's lifetime.
            this.ShowAppWebPageCommand = new RelayCommand(this.ShowAppWebPage);
        }

        /// <summary>
        /// Command to show the web page corresponding to a certain application.
        /// </summary>
        public ICommand ShowAppWebPageCommand
        {
            get => this.Get<ICommand>();
            private set => this.Set(value);
        }

        /// <summary>
        /// Returns the web address for an app.
        /// </summary>
        protected abstract string GetWebAddress();

        private void ShowAppWebPage()
        {
            string url = GetWebAddress();
            // Logged before the Uri is built, so a malformed address is still recorded when new
            // Uri throws.
            Log.Info((FormattableString)$"ControlEvent - Showing app webpage: {url}");
            this.processService.TryOpen(new Uri(url));
        }
    }
}
