/*
 * Describes the camera management workspace to the application shell. It holds its name, tooltip
 * and header from resources, and its content is never maximized. Icon, content, menu, toolbars,
 * status bar and the hotkey lists have protected setters and are not assigned here, so they stay
 * null unless a subclass sets them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Client.Application.Hotkeys;
using Client.Application.Workspace;
using Client.Properties;

namespace Client.Management.WorkspaceCameraManagement
{
    public class CameraManagementWorkspace : IWorkspace
    {
        public static string Name => Resources.Workspace_CameraManagement;

        public string ToolTip => Resources.Workspace_NavigateToCameraManagement;

        public Uri Icon { get; protected set; }

        public string Header => Resources.WorkspaceHeader_CameraManagement;

        public FrameworkElement Content { get; protected set; }

        public bool IsContentMaximized => false;

        public Menu Menu { get; protected set; }

        public IList<ToolBar> ToolBars { get; protected set; }

        public StatusBar StatusBar { get; protected set; }

        public IList<HotkeyFunctionDO> HotkeyFunctions { get; protected set; }

        public IList<HotkeyDO> DefaultHotkeys { get; protected set; }
    }
}
