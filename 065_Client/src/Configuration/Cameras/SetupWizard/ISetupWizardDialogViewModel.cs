/*
 * Setup wizard dialog that exposes a wizard control typed by SetupWizardState.
 */
namespace Client.Configuration.Cameras.SetupWizard
{
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;

    public interface ISetupWizardDialogViewModel : IDialogViewModelBase
    {
        IWizardControlViewModel<SetupWizardState> WizardControlViewModel { get; }
    }
}
