/*
 * Shows the restore point's device-configuration items as a checkable list on this wizard page and
 * returns the checked ones to the wizard state. On forward entry, ApplyWizardDataToPageAsync
 * filters WizardState.AvailableRestorePointItems down to DeviceConfiguration items, lets the list
 * view model preselect its recommended entries, and records whether any items exist. The two
 * visibility properties switch between the list and a no-parameters message on that flag.
 * AppendToWizardData adds the checked items to SelectedRestorePointItems and marks the
 * DeviceConfiguration plugin as activated.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Client.Common.UI.Wizard;
using Client.Management.RestorePoint.ParameterControl;
using Client.Properties;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.ReplaceWizard.SelectConfiguration.Parameters
{
    internal class ParametersControlViewModel : WizardPageViewModelBase<WizardState>, IParametersControlViewModel
    {
        private readonly ISelectParameterListDiffControlViewModel parameterListControlViewModel;
        /// <summary>
        /// Stays false until a forward entry finds at least one device-configuration item, so the
        /// no-parameters message shows by default.
        /// </summary>
        private bool hasChanges;

        public ParametersControlViewModel(
            ISelectParameterListDiffControlViewModel parameterListControlViewModel)
        {
            this.parameterListControlViewModel = parameterListControlViewModel;
            // Labels this page's next button as Finish.
            NextButtonText = WizardNextButtonText.Finish;
        }

        #region IParametersControlViewModel

        public Visibility ParameterListDiffVisibility
        {
            get
            {
                if (!hasChanges)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public Visibility NoParametersMessageVisibility
        {
            get
            {
                if (!hasChanges)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }
        #endregion //IParametersControlViewModel

        #region IWizardPage

        public override string Title
        {
            get { return Resources.SelectConfiguration_SelectParameters_Title; }
        }

        public ISelectParameterListDiffControlViewModel ParameterListControlViewModel => parameterListControlViewModel;

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            IsSkipped = false;
            // Only forward entry reloads the list, so coming back keeps the user's earlier check
            // marks. Example: if three items are available and one is a DeviceConfiguration item,
            // Parameters holds that one item and hasChanges becomes true.
            if (direction == WizardDirection.Forward)
            {
                parameterListControlViewModel.Parameters = wizardState.AvailableRestorePointItems
                    .Where(item => item.ItemType == RestorePointItemTypeDto.DeviceConfiguration).ToList();
                parameterListControlViewModel.SelectRecommended();
                hasChanges = parameterListControlViewModel.Parameters.Any();
            }
            return Task.CompletedTask;
        }
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // Builds a new list from the existing selection plus the checked items, adding to
            // earlier entries rather than replacing them.
            wizardState.SelectedRestorePointItems = wizardState.SelectedRestorePointItems.Concat(
                parameterListControlViewModel.Parameters.Where(item => item.IsChecked)
                ).ToList();
            wizardState.ActivatedPlugins.Add(RestorePointItemTypeDto.DeviceConfiguration);
        }
        #endregion //IWizardPage
    }
}
