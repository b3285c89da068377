namespace Client.Views.Tab
{
    using Client.Views.Tab.Navigation;

    /// <summary>
    /// What callers use of <see cref="DashboardNavigationGroupPlugin"/>: a navigation group plugin (the navigation view
    /// model finds it among its INavigationGroupPlugins) with a group name.
    /// </summary>
    public interface IDashboardNavigationGroupPlugin : INavigationGroupPlugin
    {
        string GroupName { get; }
    }
}
