/*
 * Size-change hooks: the wizard receives the event, and each page is also told whether it is the
 * current page.
 */
using System.Windows;

namespace Client.Configuration.Devices.AddEditDevices.Wizard
{
    public interface IWizardOnChangeFunctions
    {
        void OnSizeChanged(SizeChangedEventArgs e);
    }

    public interface IWizardPageOnChangeFunctions
    {
        void OnSizeChanged(SizeChangedEventArgs e, bool isCurrentWizardPage);
    }
}
