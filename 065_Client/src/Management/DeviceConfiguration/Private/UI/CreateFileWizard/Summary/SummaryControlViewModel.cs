/*
 * Final wizard page that shows a summary of what the user picked. On entry it copies the selected
 * parameters, action rule names, stream profile names and VMD window names from WizardState into a
 * summary table view model. It writes nothing back when left, and its Next button is set to the
 * finish text.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Summary
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Telvonex.Core.Threading;
    using Client.Common.UI.Wizard;
    using Management.DeviceConfiguration.Private.UI.SummaryTable;
    using Properties;
    using Client.Common.Telemetering;

    internal class SummaryControlViewModel : WizardPageViewModelBase<WizardState>, ISummaryControlViewModel
    {
        private readonly ISummaryTableControlViewModel summaryTableControlViewModel;

        public SummaryControlViewModel(
            Func<bool, ISummaryTableControlViewModel> summaryTableControlViewModelProvider)
        {
            // The table view model is created once here, with true passed to the provider, and is
            // reused every time the page is entered.
            summaryTableControlViewModel = summaryTableControlViewModelProvider(true);

            NextButtonText = WizardNextButtonText.Finish;
        }

        public ISummaryTableControlViewModel SummaryTableControlViewModel => summaryTableControlViewModel;

        public override string Title => Resources.CreateConfigurationWizard_Summary_Title;

        public override string TelemetryName => UserInteractionTelemetryResources.SummaryControl;

        /// <inheritdoc />
        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // This runs in both directions, so the table is rebuilt from the current state each
            // time the page is shown; the state is passed to RequiresNotNull before any of its
            // members are read.
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(wizardState);

            // Each selected name-to-value pair becomes one ParameterViewModel row, in the
            // dictionary's enumeration order.
            summaryTableControlViewModel
                .Parameters = wizardState
                    .Parameters
                    .SelectedParameters
                    .Select(parameter => new ParameterViewModel(parameter.Key, parameter.Value))
                    .ToList();

            summaryTableControlViewModel
                .ActionRuleNames = wizardState.ActionRules.Selected.Select(actionRule => actionRule.Name).ToList();

            summaryTableControlViewModel.IsStreamProfilesChecked = wizardState.StreamProfiles.IsChecked;
            summaryTableControlViewModel
                .StreamProfileNames = wizardState.StreamProfiles.Selected.Select(streamProfile => streamProfile.Name);

            summaryTableControlViewModel.IsVmdWindowsChecked = wizardState.VmdWindows.IsChecked;
            IReadOnlyList<string> windowNamesVmd1 = Vmd1WindowConverter.GetWindowNames(wizardState.VmdWindows.SelectedVmd1);
            IReadOnlyList<string> windowNamesAcapVmd = AcapVmdConfigConverter.GetAcapVmdNames(wizardState.VmdWindows.SelectedAcapVmd);
            // VMD1 window names come first, followed by the ACAP VMD names, in one combined list.
            summaryTableControlViewModel.VmdWindowNames = windowNamesVmd1.Concat(windowNamesAcapVmd).ToList();

            return TaskBuilder.FromIsCompleted();
        }

        /// <inheritdoc />
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // nothing to do here
        }
    }
}
