/*
 * Exposes the replace-device dialog's wizard controller, typed on WizardState, as the only member
 * the dialog view model adds.
 */
using Telvonex.UI.Mvvm;

using Client.Common.UI.Wizard;
using JetBrains.Annotations;



namespace Client.Management.RestorePoint.ReplaceWizard
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public interface IReplaceDeviceWizardDialogViewModel : IDialogViewModelBase
    {
        IWizardControlViewModel<WizardState> WizardControlViewModel { get; }
    }
}
