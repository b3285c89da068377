using System.Windows.Controls;

namespace Client.Views.Map.AuxDevices
{
    /// <summary>
    /// Interaction logic for AuxDeviceMapItemView.xaml
    /// </summary>
    public partial class AuxDeviceMapItemView : UserControl
    {
        /// <summary>
        /// The layout is declared in XAML; the constructor only loads it.
        /// </summary>
        public AuxDeviceMapItemView()
        {
            InitializeComponent();
        }
    }
}
