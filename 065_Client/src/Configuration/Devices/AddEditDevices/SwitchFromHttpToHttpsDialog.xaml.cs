/*
 * Code-behind for the dialog window, which only initializes its XAML.
 */
using Client.Common.RenderWindow;

namespace Client.Configuration.Devices.AddEditDevices
{
    public partial class SwitchFromHttpToHttpsDialog : ChromeWindow
    {
        public SwitchFromHttpToHttpsDialog()
        {
            InitializeComponent();
        }
    }
}
