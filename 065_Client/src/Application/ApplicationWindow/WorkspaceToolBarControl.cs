/*
 * ItemsControl that looks up its default style by its own type and tags each instance with a fixed
 * UI automation id.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Client.Application.ApplicationWindow
{
    public class WorkspaceToolBarControl : ItemsControl
    {
        private const string AutomationId = "workspace_toolbar_control";

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is the recommended way to define custom controls.")]
        static WorkspaceToolBarControl()
        {
            // Without this override the control would fall back to the ItemsControl default style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WorkspaceToolBarControl), new FrameworkPropertyMetadata(typeof(WorkspaceToolBarControl)));
        }

        public WorkspaceToolBarControl()
        {
            // Every instance gets the same automation id.
            AutomationProperties.SetAutomationId(this, AutomationId);
        }
    }
}
