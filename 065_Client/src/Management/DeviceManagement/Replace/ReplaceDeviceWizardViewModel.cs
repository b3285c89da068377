/*
 * Sets up the replace-device dialog as a wizard over one shared ReplaceWizardState. The pages are
 * passed as device selection, camera view selection, execution and result. The wizard provider
 * gets the state, the pages and two callbacks: completing closes the dialog with true and
 * cancelling closes it with false. The back button is shown and help is hidden.
 */
using Client.Common.UI.Wizard;
using Telvonex.UI.Mvvm;
using Client.Management.DeviceManagement.List.DeviceList;

namespace Client.Management.DeviceManagement.Replace;

internal class ReplaceDeviceWizardViewModel : DialogViewModelBase, IReplaceDeviceWizardViewModel
{
    public ReplaceDeviceWizardViewModel(
        IDeviceSelectionViewModel deviceSelectionViewModel,
        IWizardControlViewModelProvider<ReplaceWizardState> wizardProvider, 
        ReplaceWizardState replaceWizardState, 
        IReplaceCameraViewSelectionViewModel replaceCameraViewSelectionViewModel, 
        IReplaceDeviceExecuteViewModel replaceDeviceExecuteViewModel, 
        IReplacedDeviceResultViewModel replacedDeviceResultViewModel)
    {
        IWizardPage<ReplaceWizardState>[] wizardPages =
        {
            deviceSelectionViewModel,
            replaceCameraViewSelectionViewModel,
            replaceDeviceExecuteViewModel,
            replacedDeviceResultViewModel
        };

        WizardControlViewModel = wizardProvider.Provide(
            replaceWizardState,
            wizardPages,
            CompleteWizard,
            CancelWizard);

        WizardControlViewModel.ShowBackButton = true;
        WizardControlViewModel.ShowHelpButton = false;
    }

    public IWizardControlViewModel<ReplaceWizardState> WizardControlViewModel { get; set; }

    private void CancelWizard()
    {
        DialogResultCommand.Execute(false);
    }

    private void CompleteWizard()
    {
        DialogResultCommand.Execute(true);
    }
}
