namespace Client.Recordings.ExternalEvents.Private
{
    using System.Collections.Generic;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Client.Common.UI;
    using Client.Common.UI.Controls.TimeLine;

    /// <summary>
    /// What callers use of <see cref="ExternalEventsTimelineModule"/>.
    /// </summary>
    internal interface IExternalEventsTimelineModule : Client.Common.UI.Controls.TimeLine.ITimelineModule
    {
        IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }

        IConcurrentObservableCollection<TimelineIcon> Icons { get; }

        ITimelineViewModel TimelineViewModel { get; set; }

        IDictionary<string, string> FilterTypes { get; }

        void Register();

        void Unregister();
    }
}
