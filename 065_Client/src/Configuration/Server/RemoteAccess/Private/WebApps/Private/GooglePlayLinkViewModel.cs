using Client.Common.OS;

namespace Client.Configuration.Server.RemoteAccess.Private.WebApps.Private
{
    /// <summary>
    /// A view model for google play link.
    /// </summary>
    internal class GooglePlayLinkViewModel : AppLinkViewModelBase
    {
        /// <summary>A link to Google Play store, which points to the Android application.</summary>
        private const string GooglePlayLink = "http://www.vendor.example/r/mobileappandroid";

        /// <summary>Initializes a new instance of the <see cref="GooglePlayLinkViewModel"/> class.</summary>
        /// <param name="shell">
        /// Instance of <see cref="IShell"/> used for executing a process/application.
        /// </param>
        public GooglePlayLinkViewModel(IShell shell) : base(shell)
        {
        }

        /// <summary>
        /// Gets the google play link to the web page.
        /// </summary>
        /// <returns>The google play link to the web page.</returns>
        protected override string GetWebAddress()
        {
            // Constant address. The shell opens it as a process target, which lets the default
            // browser handle the http link.
            return GooglePlayLink;
        }
    }
}
