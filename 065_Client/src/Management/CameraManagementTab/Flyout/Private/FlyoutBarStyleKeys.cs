/*
 * Returns fixed key strings for the flyout bar's background and border brushes.
 */
namespace Client.Management.CameraManagementTab.Flyout.Private
{
    public static class FlyoutBarStyleKeys
    {
        public static string BackgroundBrush
        {
           get { return "FlyoutBarBackgroundBrush"; }
        }

        public static string BorderBrush
        {
            get { return "FlyoutBarBorderBrush"; }
        }
    }
}
