using Client.Common.OS;

namespace Client.Configuration.Server.RemoteAccess.Private.WebApps.Private
{
    /// <summary>
    /// A view model for app store link.
    /// </summary>
    internal class AppStoreLinkViewModel : AppLinkViewModelBase
    {
        /// <summary>A link to App Store, which points to the iOS application.</summary>
        private const string AppStoreLink = "http://www.vendor.example/r/mobileappstore";

        /// <summary>Initializes a new instance of the <see cref="AppStoreLinkViewModel"/> class.</summary>
        /// <param name="shell">
        /// Instance of <see cref="IShell"/> used for executing a process/application.
        /// </param>
        public AppStoreLinkViewModel(IShell shell) : base(shell)
        {
        }

        /// <summary>
        /// Gets the app store link to the web page.
        /// </summary>
        /// <returns>The app store link to the web page.</returns>
        protected override string GetWebAddress()
        {
            // Constant address. The base class passes it to the shell, which opens it in the
            // default browser, and logs it before that.
            return AppStoreLink;
        }
    }
}
