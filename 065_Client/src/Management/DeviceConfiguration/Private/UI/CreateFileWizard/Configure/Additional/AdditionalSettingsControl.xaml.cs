/*
 * Code-behind for a WPF user control; its constructor only loads the matching XAML markup through
 * InitializeComponent, with no other logic.
 */
using System.Windows.Controls;

namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.Additional
{
    /// <summary>
    /// Interaction logic for AdditionalSettingsControl.xaml
    /// </summary>
    internal partial class AdditionalSettingsControl : UserControl
    {
        public AdditionalSettingsControl()
        {
            InitializeComponent();
        }
    }
}
