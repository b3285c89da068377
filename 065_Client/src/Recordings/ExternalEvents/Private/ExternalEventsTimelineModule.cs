/*
 * Timeline module for external events that exposes menu items, icons and one filter type. It maps
 * the filter key used by ExternalEventResultModel to a localized label. Register and Unregister
 * perform no work.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;
using Client.Themes;
using WindowsClientApi.Video;

namespace Client.Recordings.ExternalEvents.Private
{

  /// <summary>
  /// Implements what the timeline needs to show External Events in the timeline, 
  /// delegating execution to various services.
  /// </summary>
  internal class ExternalEventsTimelineModule : IExternalEventsTimelineModule
  {
    public IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; } = new ConcurrentObservableCollection<MenuItemViewModel>();

    public IConcurrentObservableCollection<TimelineIcon> Icons { get; } = new ConcurrentObservableCollection<TimelineIcon>();

    public ExternalEventsTimelineModule()
    {
      // The key must match the one each result icon passes to its base class, so the timeline can
      // filter those icons under this label.
      FilterTypes = new Dictionary<string, string>
      {
        {ExternalEventResultModel.FilterKey, Resources.ExternalEventsTimelineModule_ExternalEvent},
      };
    }

    public ITimelineViewModel TimelineViewModel { get; set; }

    public IDictionary<string, string> FilterTypes { get; }

    public void Register()
    {
    }

    public void Unregister()
    {
    }
  }
}
