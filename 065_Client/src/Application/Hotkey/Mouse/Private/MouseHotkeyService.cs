using Client.Application.Hotkey.Settings;
using System;
using System.Collections.Generic;

namespace Client.Application.Hotkey.Mouse.Private
{
    internal class MouseHotkeyService : IMouseHotkeyService, IHotkeyPlugin
    {
        public MouseHotkeyService()
        {
            // Maps each mouse hotkey to its click. Both handlers ignore their argument and always
            // return true, so a mouse hotkey always counts as handled.
            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>
            {
                { HotkeyName.RightMouseButtonPressed, RightMousePress },
                { HotkeyName.LeftMouseButtonPressed, LeftMousePress }
            };
        }
        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

        private static bool LeftMousePress(object o)
        {
            NativeMethods.ClickLeftMouseButton();
            return true;
        }

        private static bool RightMousePress(object o)
        {
            NativeMethods.ClickRightMouseButton();
            return true;
        }
    }
}
