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
            // return true, so a mouse hotkey always counts as handled. Only the tab start binds
            // them: in the workspace start the joystick's mouse buttons are HotkeyJoystickHandler's
            // (ApplicationHotkeysFunctions' MouseLeftButtonClick and MouseRightButtonClick).
            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();
            if (CA.Core.FeatureToggling.DevelopmentFeatures.NewClientStructure)
            {
                Hotkeys.Add(HotkeyName.RightMouseButtonPressed, RightMousePress);
                Hotkeys.Add(HotkeyName.LeftMouseButtonPressed, LeftMousePress);
            }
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
