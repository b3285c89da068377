/*
 * WPF-facing workspace: tooltip and header text, a content element with a maximized flag, and its
 * own menu, toolbars and status bar.
 */
namespace Client.Application.Workspace
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public interface IWorkspace
    {
        string ToolTip { get; }

        string Header { get; }

        FrameworkElement Content { get; }

        bool IsContentMaximized { get; }

        Menu Menu { get; }

        IList<ToolBar> ToolBars { get; }

        StatusBar StatusBar { get; }
    }
}
