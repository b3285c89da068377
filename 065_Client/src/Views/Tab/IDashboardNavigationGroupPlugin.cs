namespace Client.Views.Tab
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Client.Common.Cache.ComponentWebPages;
    using Client.Common.Cache.ComponentWebPages.Data;
    using Client.Views.Data;
    using Client.Views.Tab.Navigation;
    using IWebPageCacheService = Client.Common.Cache.ComponentWebPages.IWebPageCacheService;

    /// <summary>
    /// What callers use of <see cref="DashboardNavigationGroupPlugin"/>.
    /// </summary>
    public interface IDashboardNavigationGroupPlugin
    {
        string SortProperty { get; }

        Action<Action<NavigationTreeChanger>> ChangeTree { get; set; }

        string GroupName { get; }

        string TelemetryName { get; }

        bool ForceServerRoot { get; set; }

        void Start();

        void Stop();

        bool CanAdd<T>(NavigationItem parent) where T : ViewFrame;

        void Add<T>(IViewModelBase owner, NavigationItem parent) where T : ViewFrame;

        bool CanRemove(IEnumerable<NavigationItem> items);

        Task RemoveAsync(IViewModelBase owner, IEnumerable<NavigationItem> items);

        bool CanEdit(NavigationItem item);

        Task EditAsync(IViewModelBase owner, NavigationItem item);

        bool CanDrop(NavigationItem parent, int index, IReadOnlyList<NavigationItem> items);

        void Drop(IViewModelBase owner, NavigationItem parent, int index, IReadOnlyList<NavigationItem> items);
    }
}
