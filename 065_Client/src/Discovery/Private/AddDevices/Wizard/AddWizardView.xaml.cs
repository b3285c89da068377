using Client.Common.RenderWindow;

namespace Client.Discovery.Private.AddDevices.Wizard
{
    /// <summary>
    /// Interaction logic for AddWizardView.xaml
    /// </summary>
    public partial class AddWizardView : ChromeWindow
    {
        #region Constructors

        /// <summary>
        /// Window for the device-adding wizard; its behaviour is in the view model.
        /// </summary>
        public AddWizardView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
