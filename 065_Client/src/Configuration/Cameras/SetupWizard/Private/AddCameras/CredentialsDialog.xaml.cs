using System.Windows;

namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    /// <summary>
    /// Interaction logic for CredentialsDialog.xaml
    /// </summary>
    public partial class CredentialsDialog
    {
        /// <summary>
        /// Builds the credentials window declared in the matching XAML.
        /// </summary>
        public CredentialsDialog()
        {
            InitializeComponent();
        }
    }
}
