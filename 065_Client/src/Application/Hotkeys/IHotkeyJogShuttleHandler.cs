/*
 * Jog shuttle input source with Init, Stop and a KeyUp event carrying JogShuttleEventArgs.
 */
using System;
using DirectInput = SharpDX.DirectInput;

namespace Client.Application.Hotkeys
{
    public interface IHotkeyJogShuttleHandler
    {
        event EventHandler<JogShuttleEventArgs> KeyUp;

        void Init();

        void Stop();
    }
}
