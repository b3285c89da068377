/*
 * Code-behind for the wizard dialog window, a ChromeWindow subclass whose constructor only loads
 * the XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard
{
    /// <summary>
    /// Interaction logic for CreateConfigurationWizardDialog.xaml
    /// </summary>
    internal partial class CreateConfigurationWizardDialog : Client.Common.RenderWindow.ChromeWindow
    {
        public CreateConfigurationWizardDialog()
        {
            InitializeComponent();
        }
    }
}
