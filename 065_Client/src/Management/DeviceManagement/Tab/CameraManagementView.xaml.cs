/*
 * Code-behind for the camera management view; the constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.DeviceManagement.Tab {
    /// <summary>
    /// Interaction logic for CameraManagementView.xaml
    /// </summary>
    public partial class CameraManagementView : UserControl {
        public CameraManagementView() {
            InitializeComponent();
        }
    }
}
