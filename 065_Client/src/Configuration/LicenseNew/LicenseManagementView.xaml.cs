/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Configuration.LicenseNew
{
    /// <summary>
    /// Interaction logic for LicenseManagementView.xaml
    /// </summary>
    public partial class LicenseManagementView : UserControl
    {
        public LicenseManagementView()
        {
            InitializeComponent();
        }
    }
}
