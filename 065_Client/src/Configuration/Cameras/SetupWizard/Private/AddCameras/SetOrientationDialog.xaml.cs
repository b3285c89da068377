/*
 * Code-behind for the orientation dialog window; the constructor loads its XAML layout.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    using System.Windows;

    public partial class SetOrientationDialog : Window
    {
        public SetOrientationDialog()
        {
            this.InitializeComponent();
        }
    }
}
