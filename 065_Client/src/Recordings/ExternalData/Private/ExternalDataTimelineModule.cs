/*
 * Supplies a timeline module for external data. It maps the external data filter key to its
 * localized label. Its menu item and icon collections start empty and nothing here adds to them.
 * Registering and unregistering do nothing, and TimelineViewModel is only stored for callers.
 */
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;

namespace Client.Recordings.ExternalData.Private;

internal class ExternalDataTimelineModule : IExternalDataTimelineModule
{
	public IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; } = new ConcurrentObservableCollection<MenuItemViewModel>();
	public IConcurrentObservableCollection<TimelineIcon> Icons { get; } = new ConcurrentObservableCollection<TimelineIcon>();

	public ExternalDataTimelineModule()
	{
		FilterTypes = new Dictionary<string, string> { { ExternalDataResultModel.FilterKey, Resources.ExternalDataTimelineModule_ExternalData } };
	}

	public ITimelineViewModel TimelineViewModel { get; set; }
	public IDictionary<string, string> FilterTypes { get; }

	public void Register()
	{}

	public void Unregister()
	{}
}
