/*
 * Enumerates the four states a server status list image can show.
 */
namespace Client.Application.LogOn.Private.Status.ListPresentation
{
    public enum ServerStatusImage
    {
        Connected,
        Disconnected,
        Working,
        Error
    }
}
