/*
 * Holds the app link items given at construction so the view can list them.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.ConnectedServices.RemoteAccess.Private.WebApps
{
    /// <summary>
    /// A List of available apps.
    /// </summary>
    internal class AvailableAppsControlViewModel : ViewModelBase
    {
        public AvailableAppsControlViewModel(IEnumerable<IAppLinkItemViewModel> appLinkItems)
        {
            this.AppLinkItems = appLinkItems;
        }

        public IEnumerable<IAppLinkItemViewModel> AppLinkItems
        {
            get => this.Get<IEnumerable<IAppLinkItemViewModel>>();
            // The setter is private, so only the constructor assigns the sequence, and it is kept
            // as passed in.
            private set => this.Set(value);
        }
    }
}
