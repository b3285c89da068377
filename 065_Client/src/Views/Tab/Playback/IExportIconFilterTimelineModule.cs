namespace Client.Views.Tab.Playback
{
    using System.Collections.Generic;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Client.Common.Cache.Bookmark;
    using Client.Common.UI;
    using Client.Common.UI.Controls.TimeLine;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="ExportIconFilterTimelineModule"/>.
    /// </summary>
    public interface IExportIconFilterTimelineModule : IViewModelBase, ITimelineModule
    {
        ITimelineViewModel TimelineViewModel { get; set; }

        IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }

        IConcurrentObservableCollection<TimelineIcon> Icons { get; }

        IDictionary<string, string> FilterTypes { get; }

        void Register();

        void Unregister();
    }
}
