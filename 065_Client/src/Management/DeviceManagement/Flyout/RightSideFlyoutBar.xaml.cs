/*
 * Code-behind for a ContentControl-derived bar; the constructor only loads its XAML content, and
 * there is no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.DeviceManagement.Flyout
{
    /// <summary>
    /// Interaction logic for RightSideFlyoutBar
    /// </summary>
    public partial class RightSideFlyoutBar : ContentControl
    {
        public RightSideFlyoutBar()
        {
            InitializeComponent();
        }
    }
}
