/*
 * Code-behind for the online license control; it only loads the XAML-defined component.
 */
namespace Client.Configuration.License.Status
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for OnlineLicenseControl.xaml
    /// </summary>
    public partial class OnlineLicenseControl : UserControl
    {
        public OnlineLicenseControl()
        {
            this.InitializeComponent();
        }
    }
}
