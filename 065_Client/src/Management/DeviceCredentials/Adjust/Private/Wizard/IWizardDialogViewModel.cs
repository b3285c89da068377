/*
 * A dialog view model that exposes the adjust wizard state with a getter only.
 */
using Telvonex.UI.Mvvm;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard
{
    internal interface IWizardDialogViewModel : IDialogViewModelBase
    {
        WizardState WizardState { get; }
    }
}
