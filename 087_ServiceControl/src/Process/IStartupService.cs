namespace ServiceControl.Process
{
    /// <summary>
    /// The window position, tab and start command a copy restarted as administrator continues with (StartupService).
    /// </summary>
    public interface IStartupService
    {
        StartupConfiguration StartupOptions { get; }
        void AddStartupOptions(string[] args);
        bool RestartAsAdministrator(StartupOption startCommand);
    }
}
