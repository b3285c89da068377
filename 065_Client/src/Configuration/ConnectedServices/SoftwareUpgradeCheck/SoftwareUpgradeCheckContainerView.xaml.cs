/*
 * Code-behind for a WPF user control whose constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.SoftwareUpgradeCheck
{
    /// <summary>
    /// Interaction logic for SoftwareUpgradeCheckContainerView.xaml
    /// </summary>
    public partial class SoftwareUpgradeCheckContainerView : UserControl
    {
        public SoftwareUpgradeCheckContainerView()
        {
            InitializeComponent();
        }
    }
}
