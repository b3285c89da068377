using System.Windows;
using System.Windows.Controls;

namespace Client.Management.DeviceManagement.Flyout
{
    /// <summary>
    /// Interaction logic for FlyoutBar
    /// </summary>
    public partial class FlyoutBar : ContentControl
    {
        /// <summary>
        /// Code-behind only; itemsBar and flyoutPopup are declared in XAML.
        /// </summary>
        public FlyoutBar()
        {
            InitializeComponent();
        }
    }
}
