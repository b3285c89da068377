/*
 * Exposes WPF key down and key up handler delegates, plus Init and Stop.
 */
using System.Windows.Input;

namespace Client.Application.Hotkeys.Private
{
    public interface IHotkeyKeyboardHandler
    {
        KeyEventHandler KeyDownEventHandler { get; }

        KeyEventHandler KeyUpEventHandler { get; }

        void Init();

        void Stop();
    }
}
