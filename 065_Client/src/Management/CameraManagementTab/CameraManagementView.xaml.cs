/*
 * Code-behind for the camera management control; its constructor only builds the XAML-defined
 * content by calling InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.CameraManagementTab
{
    /// <summary>
    /// Interaction logic for CameraManagementView.xaml
    /// </summary>
    public partial class CameraManagementView : UserControl
    {
        public CameraManagementView()
        {
            InitializeComponent();
        }
    }
}
