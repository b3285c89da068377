/*
 * Code-behind for a ChromeWindow dialog whose constructor only builds its XAML-defined layout
 * through InitializeComponent and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

using Telvonex.UI.Telemetry;
using Client.Common.RenderWindow;
using Client.Properties;

namespace Client.Configuration.Cameras.ViewSettings
{
    /// <summary>
    /// Interaction logic for AddCameraViewFrameDialog.xaml
    /// </summary>
    public partial class AddCameraViewFrameDialog : ChromeWindow
    {
        public AddCameraViewFrameDialog()
        {
            InitializeComponent();
        }
    }
}
