/*
 * Exposes one parameterless Start call for monitor startup.
 */
namespace Client.LiveView.WorkspaceLiveView.Monitor
{
    public interface IMonitorStartupService
    {
        void Start();
    }
}
