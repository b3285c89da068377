/*
 * Custom WPF ItemsControl for the workspace navigation area. It takes its look from a default
 * style keyed on its own type and carries a fixed UI automation id. Its one dependency property
 * holds a server selection view model as a plain object for the template to bind to.
 */
namespace Client.Application.Workspace.Private
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;

    public class WorkspaceNavigationControl : ItemsControl
    {
        /// <summary>
        /// Registered with no metadata, so there is no change callback and the default value is
        /// null.
        /// </summary>
        public static readonly DependencyProperty MainServerSelectionControlViewModelProperty =
            DependencyProperty.Register(
                "MainServerSelectionControlViewModel",
                typeof(object),
                typeof(WorkspaceNavigationControl));

        private const string AutomationId = "workspace_navigation_control";

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static WorkspaceNavigationControl()
        {
            // Makes WPF look up the default style keyed on this type instead of the ItemsControl
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WorkspaceNavigationControl), new FrameworkPropertyMetadata(typeof(WorkspaceNavigationControl)));
        }

        public WorkspaceNavigationControl()
        {
            // Every instance gets the same automation id, so UI automation locates the control by
            // this constant.
            AutomationProperties.SetAutomationId(this, AutomationId);
        }

        public object MainServerSelectionControlViewModel
        {
            get
            {
                return this.GetValue(MainServerSelectionControlViewModelProperty);
            }

            set
            {
                this.SetValue(MainServerSelectionControlViewModelProperty, value);
            }
        }
    }
}
