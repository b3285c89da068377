using Client.Common.RenderWindow;

namespace Client.Management.RestorePoint.RestoreWizard
{
    public partial class RestoreDeviceWizardDialog : ChromeWindow
    {
        /// <summary>
        /// The dialog of the restore wizard; its content is the wizard control view model.
        /// </summary>
        public RestoreDeviceWizardDialog()
        {
            InitializeComponent();
        }
    }
}
