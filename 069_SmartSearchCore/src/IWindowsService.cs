/*
 * Controls the plugin's Windows service: query, start, stop, install and remove.
 */
namespace SmartSearchCore
{
    public interface IWindowsService
    {
        bool IsRunning();
        void Start();
        void Stop();
        void Install();
        void Uninstall();
    }
}
