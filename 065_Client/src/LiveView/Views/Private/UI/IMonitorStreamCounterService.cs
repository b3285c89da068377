namespace Client.LiveView.Views.Private.UI
{
    using Client.LiveView.Views.UI;

    /// <summary>
    /// What callers use of <see cref="MonitorStreamCounterService"/>.
    /// </summary>
    public interface IMonitorStreamCounterService
    {
        void Unregister(IViewPageViewModel viewPageViewModel);

        void UpdateStreamCount(IViewPageViewModel viewPageViewModel, int streamCount);
    }
}
