/*
 * Builds the view model behind the device configuration wizard dialog. The constructor places the
 * configuration page and then the summary page in an array, and passes that array to a wizard
 * provider with the initial state and two callbacks. The completion callback reports a true dialog
 * result and the cancel callback reports false.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Summary;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard
{
   internal class DeviceConfigurationWizardDialogViewModel : DialogViewModelBase, IDeviceConfigurationWizardDialogViewModel
   {
      private readonly IWizardControlViewModel<WizardState> wizardControlViewModel;

      public DeviceConfigurationWizardDialogViewModel(
        IWizardControlViewModelProvider<WizardState> wizardProvider,
        IConfigurationControlViewModel configurationControlViewModel,
        ISummaryControlViewModel summaryControlViewModel,
        WizardState wizardState)
      {
         var pages = new IWizardPage<WizardState>[]
         {
            configurationControlViewModel,
            summaryControlViewModel
         };

         this.wizardControlViewModel = wizardProvider.Provide(wizardState, pages, this.CompleteWizard, this.CancelWizard);
      }

      public IWizardControlViewModel<WizardState> WizardControlViewModel => this.wizardControlViewModel;

      /// <summary>
      /// Reads from the provided wizard control, not from the constructor argument.
      /// </summary>
      public WizardState WizardState => this.wizardControlViewModel.WizardState;

      private void CancelWizard()
      {
         this.DialogResultCommand.Execute(false);
      }

      private void CompleteWizard()
      {
         this.DialogResultCommand.Execute(true);
      }
   }
}
