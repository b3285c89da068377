/*
 * Code-behind for the result view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Client.Management.DeviceManagement.Replace
{
    /// <summary>
    /// Interaction logic for ReplacedDeviceResultView.xaml
    /// </summary>
    public partial class ReplacedDeviceResultView : UserControl
    {
        public ReplacedDeviceResultView()
        {
            this.InitializeComponent();
        }
    }
}
