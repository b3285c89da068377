/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.DeviceWarranty
{
    public partial class DeviceWarrantyContainerView : UserControl
    {
        public DeviceWarrantyContainerView()
        {
            InitializeComponent();
        }
    }
}
