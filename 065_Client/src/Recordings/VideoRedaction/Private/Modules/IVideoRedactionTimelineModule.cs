namespace Client.Recordings.VideoRedaction.Private.Modules
{
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Client.Common.UI;
    using Client.Common.UI.Controls.TimeLine;
    using System.Collections.Generic;

    /// <summary>
    /// What callers use of <see cref="VideoRedactionTimelineModule"/>.
    /// </summary>
    internal interface IVideoRedactionTimelineModule : Client.Common.UI.Controls.TimeLine.ITimelineModule
    {
        IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }

        IConcurrentObservableCollection<TimelineIcon> Icons { get; }

        ITimelineViewModel TimelineViewModel { get; set; }

        IDictionary<string, string> FilterTypes { get; }

        void Register();

        void Unregister();
    }
}
