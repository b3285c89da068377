using System.Windows.Controls;
using Client.Application.Workspace;

namespace Client.Configuration.Workspace.Private
{
    internal partial class ConfigurationControl : UserControl, IConfigurationControl
    {
        public ConfigurationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the WPF DataContext, so assigning through the interface drives the bindings.
        /// </summary>
        object IWorkspaceControl.DataContext { get => DataContext; set => DataContext = value; }
    }
}
