namespace Client.Tabs.FullScreen
{
    /// <summary>
    /// Important: This service is singleton and manages the main window full screen mode and full screen mode for module windows.
    /// Do not try to instantiate IFullScreenService from Di container but use IMainWindowFullScreenService instead. 
    /// </summary>
    public interface IFullScreenService
    {
        void OpenFullScreen();

        void CloseFullScreen();
    }
}
