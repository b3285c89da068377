/*
 * App-link item whose GetWebAddress returns one constant store address, so the inherited command
 * opens that page through the shell.
 */
namespace Client.Configuration.MyTelvonex.RemoteAccess.Private.WebApps
{
    using Client.Common.OS;

    internal class AppStoreLinkViewModel : AppLinkViewModelBase
    {
        private const string AppStoreLink = "http://www.vendor.example/r/camerastationappstore";

        public AppStoreLinkViewModel(IShell shell)
            : base(shell)
        {
        }

        protected override string GetWebAddress()
        {
            return AppStoreLink;
        }
    }
}
