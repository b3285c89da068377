/*
 * Exposes the restore-device dialog's wizard controller, typed on WizardState, together with a
 * read-only title for the dialog.
 */
using Telvonex.UI.Mvvm;

using Client.Common.UI.Wizard;
using JetBrains.Annotations;



namespace Client.Management.RestorePoint.RestoreWizard
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public interface IRestoreDeviceWizardDialogViewModel : IDialogViewModelBase
    {
        IWizardControlViewModel<WizardState> WizardControlViewModel { get; }
        string Title { get; }
    }
}
