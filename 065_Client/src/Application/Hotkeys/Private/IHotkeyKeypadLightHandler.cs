/*
 * Keypad light contract: Init, Stop and a live view selection changed event.
 */
using System;
namespace Client.Application.Hotkeys.Private
{
    public interface IHotkeyKeypadLightHandler
    {
        event EventHandler LiveViewSelectionChanged;

        void Init();

        void Stop();
    }
}
