/*
 * Hotkey service contract with only a parameterless Start and Stop.
 */
namespace Client.Application.Hotkeys
{
    public interface IHotkeyService
    {
        void Start();

        void Stop();
    }
}
