/*
 * Wizard page view model where the user picks device parameters. When the wizard moves forward
 * onto this page, it loads the parameter tree from the shared WizardState into the list view
 * model. When the page is left, it writes the checked parameters back to the state as a
 * name-to-value dictionary. Next is enabled only while at least one parameter is checked, and
 * validation checks every checked entry.
 */
using Client.Common.UI.Wizard;
using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
using Client.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Client.Common.Telemetering;

namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.Parameters
{
    internal class ParametersControlViewModel : WizardPageViewModelBase<WizardState>, IParametersControlViewModel
    {
        private readonly IParameterListControlViewModel parameterListControlViewModel;

        public ParametersControlViewModel(
            IParameterListControlViewModel parameterListControlViewModel)
        {
            this.parameterListControlViewModel = parameterListControlViewModel;
        }

        public override string Title => Resources.SelectConfiguration_SelectParameters_Title;

        public override string TelemetryName => UserInteractionTelemetryResources.ParametersControl;

        public IParameterListControlViewModel ParameterListControlViewModel => parameterListControlViewModel;

        /// <summary>
        /// Evaluated on each read, so an empty list or one with nothing checked disables Next.
        /// </summary>
        public override bool CanNavigateToNext => parameterListControlViewModel.Parameters.Any(element => element.IsChecked);

        /// <inheritdoc />
        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            if (direction == WizardDirection.Forward)
            {
                // The list is replaced only on forward entry, so coming back from a later page
                // keeps the user's edits and check marks.
                parameterListControlViewModel.Parameters = wizardState.Parameters.ViewModelTree;
            }

            return TaskBuilder.FromIsCompleted();
        }

        /// <inheritdoc />
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // Keyed by FullName, so two checked parameters with the same FullName would make
            // ToDictionary throw.
            IDictionary<string, string> checkedParameters = parameterListControlViewModel
                .Parameters
                .Where(item => item.IsChecked)
                .ToDictionary(parameter => parameter.FullName, parameter => parameter.StringValue);

            wizardState.Parameters.SelectedParameters = checkedParameters;
        }

        /// <inheritdoc />
        protected override bool OnValidate()
        {
            bool valid = true;
            var selectedParameters = parameterListControlViewModel.Parameters.Where(element => element.IsChecked);

            foreach (ParameterViewModelBase vm in selectedParameters)
            {
                if (!vm.Validate())
                {
                    // Every checked parameter is validated so that all errors show, but the view
                    // scrolls only to the first failure; if the second and fourth fail, it scrolls
                    // to the second.
                    if (valid)
                    {
                        parameterListControlViewModel.ScrollIntoView = vm;
                    }

                    valid = false;
                }
            }

            return valid;
        }
    }
}
