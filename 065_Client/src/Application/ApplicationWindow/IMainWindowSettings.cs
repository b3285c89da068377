/*
 * Exposes the main window's stored configuration as a property that can be read and written.
 */
namespace Client.Application.ApplicationWindow
{
    using Configuration.Application.Settings;

    public interface IMainWindowSettings
    {
        WindowConfiguration MainWindowConfiguration { get; set; }
    }
}
