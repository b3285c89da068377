/*
 * Timeline module that adds one bookmark filter entry and nothing else: no icons, no menu items,
 * and empty Register and Unregister.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cache.Bookmark;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;

namespace Client.Views.Tab.Playback.Export
{
    class ExportIconFilterTimelineModule : ViewModelBase, IExportIconFilterTimelineModule
    {
        public ExportIconFilterTimelineModule()
        {
            Icons = new ConcurrentObservableCollection<TimelineIcon>();
            MenuItems = new ConcurrentObservableCollection<MenuItemViewModel>();
            // Maps the bookmark filter key to its localized label for the timeline's filter list.
            FilterTypes = new Dictionary<string, string>
            {
                [BookmarkInfo.FilterKey] = Resources.Filter_Bookmarks
            };
        }

        public ITimelineViewModel TimelineViewModel { get; set; }

        public IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }

        public IConcurrentObservableCollection<TimelineIcon> Icons { get; }

        public IDictionary<string, string> FilterTypes { get; }

        /// <summary>
        /// There are no subscriptions, so Register and Unregister have nothing to attach or detach.
        /// </summary>
        public void Register()
        {
        }

        public void Unregister()
        {
        }
    }
}
