/*
 * Code-behind for a chrome-styled window whose content InitializeComponent sets up.
 */
using Client.Common.RenderWindow;
using System.Windows;

namespace Client.Configuration.Devices.AddEditDevices
{
    public partial class HttpsRepairDialog : ChromeWindow
    {
        public HttpsRepairDialog()
        {
            InitializeComponent();
        }
    }
}
