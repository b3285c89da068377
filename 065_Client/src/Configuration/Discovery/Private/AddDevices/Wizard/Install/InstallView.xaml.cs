/*
 * Code-behind for a WPF user control that only loads its XAML content when constructed.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Install
{
    using System.Windows.Controls;

    public partial class InstallView : UserControl
    {
        public InstallView()
        {
            InitializeComponent();
        }
    }
}
