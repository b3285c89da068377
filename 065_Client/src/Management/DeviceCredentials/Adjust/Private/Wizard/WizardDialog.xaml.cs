/*
 * Code-behind for the wizard window. It loads the layout and forwards size changes to the view
 * model when that implements IWizardOnChangeFunctions, and otherwise ignores them.
 */
using System.Windows;
using Client.Common.RenderWindow;
using Client.Management.DeviceCredentials.Shared.Wizard;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard
{
    internal partial class WizardDialog : ChromeWindow
    {
        public WizardDialog()
        {
            InitializeComponent();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            (DataContext as IWizardOnChangeFunctions)?.OnSizeChanged(e);
        }
    }
}
