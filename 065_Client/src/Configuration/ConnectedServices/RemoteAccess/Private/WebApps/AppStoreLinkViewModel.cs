/*
 * Gives the base link view model a fixed web address, so its command opens this app store page
 * through the process service.
 */
using CA.Core.Processes;

namespace Client.Configuration.ConnectedServices.RemoteAccess.Private.WebApps
{
    /// <summary>
    /// View model for the application store web link
    /// </summary>
    internal class AppStoreLinkViewModel : AppLinkViewModelBase
    {
        private const string AppStoreLink = "http://www.vendor.example/r/mobileappstore";

        public AppStoreLinkViewModel(IProcessService processService)
            : base(processService)
        {
        }

        /// <summary>
        /// Returns the same constant on every call, so each activation opens the same page.
        /// </summary>
        protected override string GetWebAddress()
        {
            return AppStoreLink;
        }
    }
}
