/*
 * Presents the recordings view model as a workspace. The constructor creates a RecordingsControl
 * whose DataContext is the view model, and it forwards the control's visibility changes to the
 * view model. The menu stays null, the toolbar list is empty, and the status bar is never assigned
 * here.
 */
#region Using Directives

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Client.Application.Workspace;
using Client.Recording.WorkspaceRecordings.Private;
using Client.Properties;

#endregion

namespace Client.Recording.WorkspaceRecordings
{
    public class RecordingsWorkspace : IRecordingsWorkspace
    {
        public RecordingsWorkspace(IRecordingsControlViewModel viewModel)
        {
            Content = new RecordingsControl { DataContext = viewModel };
            ToolBars = new List<ToolBar>();
            // This subscription is how the view model learns that the workspace has been shown or
            // hidden.
            Content.IsVisibleChanged += viewModel.WorkspaceVisibilityChanged;
            Menu = null;
        }

        public static string Name => Resources.Workspace_Recordings;

        public string ToolTip => Resources.Workspace_NavigateToRecordings;

        public string Header => Resources.WorkspaceHeader_Recordings;

        public FrameworkElement Content { get; protected set; }

        public bool IsContentMaximized => false;

        public System.Windows.Controls.Menu Menu { get; protected set; }

        public IList<ToolBar> ToolBars { get; protected set; }

        public StatusBar StatusBar { get; protected set; }

        public RecordingsControl GetRecordingControl()
        {
            // The as cast returns null if a subclass has used the protected setter to replace
            // Content with something other than a RecordingsControl.
            return Content as RecordingsControl;
        }
    }
}
