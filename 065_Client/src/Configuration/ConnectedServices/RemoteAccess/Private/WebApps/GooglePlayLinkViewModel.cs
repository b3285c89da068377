using CA.Core.Processes;


namespace Client.Configuration.ConnectedServices.RemoteAccess.Private.WebApps
{
    /// <summary>
    /// View model for the Google Play app web link
    /// </summary>
    internal class GooglePlayLinkViewModel : AppLinkViewModelBase
    {
        /// <summary>
        /// Must remain an absolute address; the base class passes it to new Uri.
        /// </summary>
        private const string GooglePlayLink = "http://www.vendor.example/r/mobileappandroid";

        public GooglePlayLinkViewModel(IProcessService processService)
            : base(processService)
        {
        }

        protected override string GetWebAddress()
        {
            return GooglePlayLink;
        }
    }
}
