using System.Collections.Generic;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Recordings.ExternalData.Private;

/// <summary>
/// What callers use of <see cref="ExternalDataTimelineModule"/>.
/// </summary>
internal interface IExternalDataTimelineModule : ITimelineModule
{
    IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }

    IConcurrentObservableCollection<TimelineIcon> Icons { get; }

    ITimelineViewModel TimelineViewModel { get; set; }

    IDictionary<string, string> FilterTypes { get; }

    void Register();

    void Unregister();
}
