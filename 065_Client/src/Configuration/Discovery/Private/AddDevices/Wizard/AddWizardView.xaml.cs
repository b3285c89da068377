/*
 * Code-behind for the add-device wizard window; it only loads its XAML layout.
 */
using Client.Common.RenderWindow;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard
{
    public partial class AddWizardView : ChromeWindow
    {
        public AddWizardView()
        {
            InitializeComponent();
        }
    }
}
