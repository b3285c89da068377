namespace Client.Views.Tab.Playback.Event
{
    using System.Collections.Generic;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Client.Common.UI;
    using Client.Common.UI.Controls.TimeLine;

    /// <summary>
    /// What callers use of <see cref="EditEventTimelineModule"/>.
    /// </summary>
    public interface IEditEventTimelineModule
    {
        IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }

        IConcurrentObservableCollection<TimelineIcon> Icons { get; }

        IDictionary<string, string> FilterTypes { get; }

        ITimelineViewModel TimelineViewModel { get; set; }

        void Register();

        void Unregister();
    }
}
