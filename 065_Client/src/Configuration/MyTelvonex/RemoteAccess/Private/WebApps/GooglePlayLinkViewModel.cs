/*
 * App-link item whose GetWebAddress returns one constant store address, so the inherited command
 * opens that page through the shell.
 */
namespace Client.Configuration.MyTelvonex.RemoteAccess.Private.WebApps
{
    using Client.Common.OS;

    internal class GooglePlayLinkViewModel : AppLinkViewModelBase
    {
        private const string GooglePlayLink = "http://www.vendor.example/r/camerastationandroid";

        public GooglePlayLinkViewModel(IShell shell)
            : base(shell)
        {
        }

        protected override string GetWebAddress()
        {
            return GooglePlayLink;
        }
    }
}
