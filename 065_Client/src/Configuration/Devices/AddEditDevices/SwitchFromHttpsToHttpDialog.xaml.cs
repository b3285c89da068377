/*
 * Code-behind for a window with no logic beyond loading its XAML-defined content.
 */
using Client.Common.RenderWindow;

namespace Client.Configuration.Devices.AddEditDevices
{
    /// <summary>
    /// Interaction logic for SwitchFromHttpsToHttpDialog.xaml
    /// </summary>
    public partial class SwitchFromHttpsToHttpDialog : ChromeWindow
    {
        public SwitchFromHttpsToHttpDialog()
        {
            InitializeComponent();
        }
    }
}
