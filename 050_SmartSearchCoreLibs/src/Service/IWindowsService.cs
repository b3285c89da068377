/*
 * Controls the component's Windows service: querying, starting, stopping, registering and removal.
 */
namespace SmartSearchCore.Libs.Service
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
