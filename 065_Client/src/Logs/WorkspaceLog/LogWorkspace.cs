/*
 * Describes the log workspace to the application shell. Its name, tooltip and header come from
 * localized resources, and its content is always shown maximized. The other members have protected
 * setters and are not assigned here, so they stay null unless a derived class sets them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Client.Application.Hotkeys;
using Client.Application.Workspace;
using Client.Properties;

namespace Client.Logs.WorkspaceLog
{
    public class LogWorkspace : IWorkspace
    {
        public static string Name => Resources.Workspace_Logs;

        public string ToolTip => Resources.Workspace_NavigateToLogs;
        public Uri Icon { get; protected set; }
        public string Header => Resources.WorkspaceHeader_Logs;
        public FrameworkElement Content { get; protected set; }
        public bool IsContentMaximized => true;
        public Menu Menu { get; protected set; }
        public IList<ToolBar> ToolBars { get; protected set; }
        public StatusBar StatusBar { get; protected set; }
        public IList<HotkeyFunctionDO> HotkeyFunctions { get; protected set; }
        public IList<HotkeyDO> DefaultHotkeys { get; protected set; }
    }
}
