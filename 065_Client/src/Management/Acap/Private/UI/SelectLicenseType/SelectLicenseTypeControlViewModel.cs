using System.Threading.Tasks;
using Client.Common.UI.Wizard;
using Telvonex.Core.Threading;
using Client.Common.Telemetering;
using Client.Properties;
using Telvonex.Core.Contracts;

namespace Client.Management.Acap.Private.UI.SelectLicenseType
{
    /// <summary>
    /// ViewModel for the License Type page.
    /// </summary>
    internal class SelectLicenseTypeControlViewModel : WizardPageViewModelBase<InstallWizardState>, ISelectLicenseTypeControlViewModel
    {
        /// <summary>Gets the wizard page title.</summary>
        public override string Title => Resources.SelectLicenseTypeControlViewModel_Title;

        /// <summary>Gets the name of the viewmodel (for telemetry).</summary>
        public override string TelemetryName => UserInteractionTelemetryResources.SelectLicenseTypeControl;

        /// <summary>Gets or sets the selected license type.</summary>
        public LicenseType LicenseType
        {
            get => this.Property(() => this.LicenseType);

            set
            {
                // Both radio flags are notified only when the value actually changes, so the two
                // buttons always reflect the same LicenseType.
                if (this.Property(() => this.LicenseType, value))
                    this.OnPropertiesChanged(() => this.IsRegisterLicense, () => this.IsNoLicenseOrRegisterLater);
            }
        }

        /// <summary>Gets or sets a value indicating whether register license radio button is selected.</summary>
        public bool IsRegisterLicense
        {
            get => this.LicenseType == LicenseType.Register;
            // Clearing this flag leaves LicenseType unchanged, and only checking a button switches
            // it. This way the other radio unchecking during a switch cannot undo the new choice.
            set => this.LicenseType = value ? LicenseType.Register : this.LicenseType;
        }

        /// <summary>Gets or sets a value indicating whether no license radio button is selected.</summary>
        public bool IsNoLicenseOrRegisterLater
        {
            get => this.LicenseType == LicenseType.NoLicenseOrRegisterLater;
            set => this.LicenseType = value ? LicenseType.NoLicenseOrRegisterLater : this.LicenseType;
        }

        /// <inheritdoc/>
        public override Task ApplyWizardDataToPageAsync(
            InstallWizardState wizardState,
            WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState);

            // The stored choice is loaded before the skip decision, so going back to this page
            // shows the earlier selection.
            this.LicenseType = wizardState.LicenseType;
            this.IsSkipped = ShouldSkipLicensePage(wizardState);

            return TaskBuilder.FromIsCompleted();
        }

        /// <inheritdoc/>
        public override void AppendToWizardData(InstallWizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState);

            wizardState.LicenseType = this.LicenseType;
        }

        private static bool ShouldSkipLicensePage(InstallWizardState wizardState)
        {
            // The page is never skipped while no license type has been chosen yet.
            if (wizardState.LicenseType == LicenseType.None)
            {
                return false;
            }

            // Once a type is set, the page is skipped only for these three application types.
            return wizardState.AcapType == CA.Core.Acap.AcapType.ExampleApplicationOne
                   || wizardState.AcapType == CA.Core.Acap.AcapType.WebToolkit
                   || wizardState.AcapType == CA.Core.Acap.AcapType.CodeExecutorOne;
        }
    }
}
