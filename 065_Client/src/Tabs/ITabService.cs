/*
 * Holds the shared tab collection and the selected tab. It raises events when tabs are added,
 * removed, moved or reset, or when selection of a tab is requested. Tabs belong to groups
 * identified by Guid, and MainTabGroupId names the main group. Start and Stop bracket the
 * service's lifetime.
 */
using System;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace Client.Tabs
{
    public interface ITabService
    {
        event EventHandler<TabChangedEventArgs> TabAdded;

        event EventHandler<TabChangedEventArgs> TabRemoved;

        event EventHandler<TabChangedEventArgs> TabMoved;

        event EventHandler TabsReset; 

        event EventHandler<TabChangedEventArgs> RequestTabSelection;

        Guid MainTabGroupId { get; set; }

        IConcurrentObservableCollection<ITabViewModel> Tabs { get; }

        ITabViewModel SelectedTab { get; set; }

        void Start();
        
        void Stop();

        void AddTab(ITabViewModel tab, Guid groupId, bool autoNavigate = true);

        void RemoveTab(ITabViewModel tab, bool isForced = false);

        Task RemoveTabAsync(ITabViewModel tab, bool isForced = false);

        /// <summary>
        /// before chooses whether source is placed ahead of target or after it.
        /// </summary>
        void MoveTab(ITabViewModel source, ITabViewModel target, bool before);

        void MoveTab(ITabViewModel source, Guid newTabgroupId);

        void RequestSelection(ITabViewModel tab);

        void ClearTabGroup(Guid tabGroupId);
    }
}
