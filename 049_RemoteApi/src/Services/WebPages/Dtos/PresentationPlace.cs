namespace WindowsClientApi.Services.WebPages.Dtos
{
    /// <summary>
    /// Where the client shows a web page.
    /// </summary>
    public enum PresentationPlace
    {
        Main,
        ClientNavigationTree,
        ConfigurationPage,
        ConfigurationList,
        ConfigurationTab,
        PermissionConfiguration,
        Dashboard,
        Component,
        DocumentWindow,
    }
}
