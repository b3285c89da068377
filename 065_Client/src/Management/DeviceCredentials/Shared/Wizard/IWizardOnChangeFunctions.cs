/*
 * Receives the wizard's size change event arguments.
 */
using System.Windows;

namespace Client.Management.DeviceCredentials.Shared.Wizard
{
    internal interface IWizardOnChangeFunctions
    {
        void OnSizeChanged(SizeChangedEventArgs e);
    }
}
