/*
 * A dialog view model that exposes the provide wizard state with a getter only.
 */
using Telvonex.UI.Mvvm;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard
{
    internal interface IWizardDialogViewModel : IDialogViewModelBase
    {
        WizardState WizardState { get; }
    }
}
