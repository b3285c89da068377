using Client.Common.RenderWindow;

namespace Client.Management.RestorePoint.ReplaceWizard
{
    public partial class ReplaceDeviceWizardDialog : ChromeWindow
    {
        /// <summary>
        /// The dialog of the replace wizard; its content is the wizard control view model.
        /// </summary>
        public ReplaceDeviceWizardDialog()
        {
            InitializeComponent();
        }
    }
}
