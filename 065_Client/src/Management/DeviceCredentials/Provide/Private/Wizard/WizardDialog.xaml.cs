/*
 * Window code-behind for the provide-credentials wizard. Size changes go to the view model when it
 * implements IWizardOnChangeFunctions and are ignored otherwise.
 */
using Client.Common.RenderWindow;
using Client.Management.DeviceCredentials.Shared.Wizard;
using System.Windows;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard
{
    internal partial class WizardDialog : ChromeWindow
    {
        public WizardDialog()
        {
            InitializeComponent();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
            => (DataContext as IWizardOnChangeFunctions)?.OnSizeChanged(e);
    }
}
