/*
 * Exposes the app link items passed to the constructor as a sequence for binding; it is set once
 * through the private setter, and nothing here enumerates it.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Server.RemoteAccess.Private.WebApps.Private
{
    internal class AvailableAppsControlViewModel : ViewModelBase
    {
        public AvailableAppsControlViewModel(IEnumerable<IAppLinkItemViewModel> appLinkItems)
        {
            AppLinkItems = appLinkItems;
        }

        public IEnumerable<IAppLinkItemViewModel> AppLinkItems
        {
            get { return Get<IEnumerable<IAppLinkItemViewModel>>(); }
            private set { Set(value); }
        }
    }
}
