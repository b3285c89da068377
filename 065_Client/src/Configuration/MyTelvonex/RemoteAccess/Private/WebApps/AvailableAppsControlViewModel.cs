/*
 * Holds the app-link items passed at construction and exposes them through AppLinkItems, which is
 * set once in the constructor and has a private setter.
 */
namespace Client.Configuration.MyTelvonex.RemoteAccess.Private.WebApps
{
    using System.Collections.Generic;
    using global::Telvonex.Core.Contracts;
    using global::Telvonex.UI.Mvvm;

    internal class AvailableAppsControlViewModel : ViewModelBase
    {
        public AvailableAppsControlViewModel(
            IEnumerable<IAppLinkItemViewModel> appLinkItems)
        {
            this.AppLinkItems = appLinkItems;
        }

        public IEnumerable<IAppLinkItemViewModel> AppLinkItems
        {
            get => this.Get<IEnumerable<IAppLinkItemViewModel>>();
            private set => this.Set(value);
        }
    }
}
