/*
 * Receives size changes for a wizard page, with a flag for whether it is the current page.
 */
using System.Windows;

namespace Client.Management.DeviceCredentials.Shared.Wizard
{
    internal interface IWizardPageOnChangeFunctions
    {
        void OnSizeChanged(SizeChangedEventArgs e, bool isCurrentWizardPage);
    }
}
