/*
 * Describes the configuration workspace to the shell: title, tooltip and header come from
 * localized resources, and content is always shown maximized. Icon, Content, Menu, ToolBars and
 * StatusBar have only protected setters that nothing here calls, so they stay null unless a
 * derived class assigns them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Client.Application.Workspace;

namespace Client.Configuration.Workspace
{
    public class ConfigurationWorkspace : IWorkspace
    {
        public static string Name => Properties.Resources.Workspace_Configuration;
        public string ToolTip => Properties.Resources.Workspace_NavigateToConfiguration;
        public Uri Icon { get; protected set; }
        public string Header => Properties.Resources.WorkspaceHeader_Configuration;
        public FrameworkElement Content { get; protected set; }
        public bool IsContentMaximized => true;
        public Menu Menu { get; protected set; }
        public IList<ToolBar> ToolBars { get; protected set; }
        public StatusBar StatusBar { get; protected set; }
    }
}
