/*
 * Contract for holding parsed startup options and for restarting the application with the current
 * window state.
 */
namespace Admin.Process
{
    public interface IStartupService
    {
        StartupConfiguration StartupOptions { get; }
        void AddStartupOptions(StartupConfiguration options);
        bool RestartAsAdministrator(StartupOption startCommand);
    }
}
