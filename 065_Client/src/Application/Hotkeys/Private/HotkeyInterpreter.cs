/*
 * Resolves a key pattern to the hotkey stored for it in client settings and decides whether that
 * hotkey may run now. A lookup tries the selected workspace first and then the all-workspaces
 * entry. GetExecutionHotkey adds a gate on window focus and IsInExecutionMode, except for the
 * mouse-button and joystick-PTZ functions.
 */
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkeys.Settings;
using Client.Application.Workspace;
using Client.Properties;

namespace Client.Application.Hotkeys.Private
{
    /// <summary>
    /// Resolves key patterns to the hotkeys assigned in the client settings
    /// </summary>
    [SingleInstance]
    public class HotkeyInterpreter : IHotkeyInterpreter
    {
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IHotkeyClientSettings hotkeyClientSettings;

        /// <summary>Constructor</summary>
        public HotkeyInterpreter(ISelectedWorkspaceService selectedWorkspaceService, IHotkeyClientSettings hotkeyClientSettings)
        {
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.hotkeyClientSettings = hotkeyClientSettings;
            // Execution starts enabled; while it is false, only the functions listed in
            // ShouldAlwaysExecute resolve.
            IsInExecutionMode = true;
        }

        public bool IsInExecutionMode { get; set; }

        /// <summary>Gets the hotkey to execute for a keypattern</summary>
        /// <param name="keyPattern">All keys in the keyPattern</param>
        public HotkeyDO GetExecutionHotkey(string keyPattern)
        {
            string functionName = GetFunctionName(keyPattern);

            // The name is the stored hotkey's DisplayName. An unassigned pattern therefore gives
            // an empty name, goes through the focus gate, and ends as null from the lookup.
            if (!ShouldAlwaysExecute(functionName))
            {
                if (!IsAcsFocused() || !IsInExecutionMode)
                {
                    return null;
                }
            }

            HotkeyDO hotkey = GetHotkey(keyPattern);

            if (hotkey == null)
            {
                return null;
            }

            return hotkey;
        }

        public string GetFunctionName(string keyPattern)
        {
            HotkeyDO hotkeyDO = GetHotkey(keyPattern);
            if (hotkeyDO == null)
            {
                return string.Empty;
            }

            return hotkeyDO.DisplayName;
        }

        private static bool ShouldAlwaysExecute(string functionName)
        {
            // DisplayName is compared with resource strings, so these functions bypass the gate
            // only when their display name equals the resource text.
            return functionName == Resources.Function_LeftMouseButton || functionName == Resources.Function_RightMouseButton ||
                   functionName == Resources.Function_JoystickPtzOnOff;
        }

        private HotkeyDO GetHotkey(string keyPattern)
        {
            // PatternId is derived from Pattern and WorkspaceId, so changing WorkspaceId below
            // yields a second id for the same keys.
            var keyPatternDO = new KeyPatternDO { Pattern = keyPattern, WorkspaceId = selectedWorkspaceService.SelectedWorkspace.Name };
            HotkeyDO hotkeyDO;
            if (!hotkeyClientSettings.Hotkeys.TryGetValue(keyPatternDO.PatternId, out hotkeyDO))
            {
                // A workspace-specific assignment takes precedence over one made for all
                // workspaces.
                keyPatternDO.WorkspaceId = Resources.Hotkeys_AllWorkspaces;
                hotkeyClientSettings.Hotkeys.TryGetValue(keyPatternDO.PatternId, out hotkeyDO);
            }

            return hotkeyDO;
        }

        private static bool IsAcsFocused()
        {
            // Focus counts when either the main window or any monitor window is active.
            return System.Windows.Application.Current.MainWindow.IsActive || LiveView.WorkspaceLiveView.Monitor.MonitorService.Instance.IsAnyMonitorWindowActive;
        }
    }
}
