using System.Windows;
using System.Windows.Controls;

namespace Client.Application.Workspace
{
    /// <summary>
    /// A control for the workspace panel, with an expander.
    /// </summary>
    public class WorkspacePanelControl : Expander
    {
        static WorkspacePanelControl()
        {
            // Makes the control look up a default style keyed by its own type instead of the
            // Expander style. Without a matching style in the theme resources, it renders without
            // a template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WorkspacePanelControl), new FrameworkPropertyMetadata(typeof(WorkspacePanelControl)));
        }
    }
}
