/*
 * Code-behind for the firmware upgrade container view; its constructor only builds the
 * XAML-defined content by calling InitializeComponent.
 */
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.UpgradeFirmware
{
    /// <summary>
    /// Interaction logic for UpgradeFirmwareContainerView.xaml
    /// </summary>
    public partial class UpgradeFirmwareContainerView : UserControl
    {
        public UpgradeFirmwareContainerView()
        {
            InitializeComponent();                  
        }
    }
}
