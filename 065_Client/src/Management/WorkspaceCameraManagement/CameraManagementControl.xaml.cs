/*
 * WPF user control for the camera management workspace; its constructor only loads the
 * XAML-defined layout.
 */
using System.Windows.Controls;
using Client.Application.Workspace;

namespace Client.Management.WorkspaceCameraManagement
{
    public partial class CameraManagementControl : UserControl, ICameraManagementControl
    {
        public CameraManagementControl()
        {
            InitializeComponent();
        }
    }
}
