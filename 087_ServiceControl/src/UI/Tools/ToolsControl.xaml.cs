/*
 * Code-behind for a tools user control: it loads its XAML and sets the run button's caption from
 * the resource strings.
 */
namespace ServiceControl.UI.Tools
{
    using System.Windows.Controls;
    using ServiceControl.Properties;

    public partial class ToolsControl : UserControl
    {
        public ToolsControl()
        {
            InitializeComponent();
            RunButton.Content = ServiceControl.Properties.Resources.Database_Run;
        }
    }
}
