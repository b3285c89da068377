using Client.Common.RenderWindow;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// Interaction logic for AddDeviceManuallyCredentialsDialog.xaml
    /// </summary>
    public partial class AddDeviceManuallyCredentialsDialog : ChromeWindow
    {
        /// <summary>
        /// Code-behind only initializes the XAML; the dialog gets its view model from the caller,
        /// so user name and password come only from what is bound to DataContext.
        /// </summary>
        public AddDeviceManuallyCredentialsDialog()
        {
            InitializeComponent();
        }
    }
}
