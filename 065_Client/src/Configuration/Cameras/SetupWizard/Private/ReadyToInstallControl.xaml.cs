/*
 * Code-behind for the ready-to-install wizard page; the constructor loads its XAML layout.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System.Windows.Controls;

    public partial class ReadyToInstallControl : UserControl
    {
        public ReadyToInstallControl()
        {
            this.InitializeComponent();
        }
    }
}
