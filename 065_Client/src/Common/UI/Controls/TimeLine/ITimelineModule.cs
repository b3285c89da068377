/*
 * Contract for a timeline plug-in. It is bound to a timeline view model and supplies menu items,
 * icons and string-keyed filter types, with Register and Unregister around its use.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace Client.Common.UI.Controls.TimeLine;

public interface ITimelineModule
{
    ITimelineViewModel TimelineViewModel { get; set; }

    IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }

    IConcurrentObservableCollection<TimelineIcon> Icons { get; }

    IDictionary<string, string> FilterTypes { get; }

    void Register();

    void Unregister();
}
