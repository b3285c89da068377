/*
 * Code-behind for a WPF user control whose constructor only calls InitializeComponent to load the
 * matching XAML markup.
 */
using System.Windows.Controls;

namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.Parameters
{
    /// <summary>
    /// Interaction logic for ParametersControl.xaml
    /// </summary>
    internal partial class ParametersControl : UserControl
    {
        public ParametersControl()
        {
            InitializeComponent();
        }
    }
}
