/*
 * Code-behind for the camera map item view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Client.Views.Map.Cameras
{
    public partial class CameraMapItemView : UserControl
    {
        public CameraMapItemView()
        {
            InitializeComponent();
        }
    }
}
