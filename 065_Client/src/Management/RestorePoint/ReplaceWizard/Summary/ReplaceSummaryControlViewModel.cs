using System;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Client.Common.UI.Wizard;
using Client.Management.RestorePoint.SummaryTable;

namespace Client.Management.RestorePoint.ReplaceWizard.Summary
{
    /// <summary>
    /// Final page of the replace wizard: the replacement device and, in the summary table, the items chosen to copy
    /// onto it. Its next button finishes the wizard.
    /// </summary>
    internal class ReplaceSummaryControlViewModel : WizardPageViewModelBase<WizardState>, IReplaceSummaryControlViewModel
    {
        public ReplaceSummaryControlViewModel(ISummaryTableControlViewModel summaryTableControlViewModel)
        {
            SummaryTableControlViewModel = summaryTableControlViewModel;
            NextButtonText = WizardNextButtonText.Finish;
        }

        public ISummaryTableControlViewModel SummaryTableControlViewModel { get; }

        /// <summary>
        /// The replacement device as the device page shows it: its address and MAC address.
        /// </summary>
        public string SubTitle
        {
            get { return Get<string>(nameof(SubTitle)); }
            private set { Set(value, nameof(SubTitle)); }
        }

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState);
            if (direction == WizardDirection.Forward)
            {
                SubTitle = wizardState.TargetDevice.Address + Environment.NewLine + wizardState.TargetDevice.MacAddress;
                SummaryTableControlViewModel.Update(wizardState.SelectedRestorePointItems, wizardState.SupportedTypes);
            }

            return Task.CompletedTask;
        }
    }
}
