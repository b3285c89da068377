/*
 * Pairs a layout item with the monitor navigation service, so the single-argument icon factory can
 * build a monitor icon from one object. Both values are fixed at construction.
 */
namespace Client.Application.ViewNavigation.Private
{
    using Client.LiveView.Views.Data;
    using Client.LiveView.WorkspaceLiveView.Monitor;

    public class MonitorParams
    {
        public MonitorParams(LayoutItem layoutItem, IMonitorViewNavigationService monitorViewNavigationService)
        {
            this.LayoutItem = layoutItem;
            this.MonitorViewNavigationService = monitorViewNavigationService;
        }

        public LayoutItem LayoutItem { get; private set; }

        public IMonitorViewNavigationService MonitorViewNavigationService { get; private set; }
    }
}
