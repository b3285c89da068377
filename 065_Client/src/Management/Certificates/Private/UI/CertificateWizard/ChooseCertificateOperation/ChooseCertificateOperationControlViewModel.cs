/*
 * Runs the wizard page where the user picks a certificate operation. On every entry it checks
 * whether any Dot1X setting in the wizard state carries a CA certificate, and from that sets the
 * Dot1X enable flag, the warning visibility and the warning text. On leaving, the chosen operation
 * is written back into the wizard state, where later pages read it to decide skipping and texts.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Client.Common.UI.Wizard;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Private.UI.CertificateWizard.ChooseCertificateOperation
{
    internal class ChooseCertificateOperationControlViewModel : WizardPageViewModelBase<WizardState>, IChooseCertificateOperationControlViewModel
    {
        public override string Title => Resources.CertificateWizard_ChooseCertificateOperation_Title;
        /// <summary>
        /// As the first page of the wizard, it never allows going back.
        /// </summary>
        public override bool CanNavigateToPrevious => false;
        public override bool CanNavigateToNext => true;

        public Visibility NoDot1XCaWarningVisibility
        {
            get;
            set; 
        }

        public string NoDot1XCaInAdmText
        {
            get;
            set; 
        }
        
        public bool Dot1XCaInAdmEnabled
        {
            get;
            set;
        }

        public CertificateOperationType CertificateOperationType
        {
            get => Get<CertificateOperationType>();
            set
            {
                Set(value);
                // Notifying every property also publishes the plain auto-properties above, which
                // cannot raise change notifications themselves.
                NotifyAllPropertiesChanged();
            }
        }

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState, nameof(wizardState));

            // Runs in both navigation directions, so the Dot1X warning state is rebuilt from the
            // wizard state on each visit.
            SetInitialUIState(wizardState);
            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            wizardState.CertificateOperationType = CertificateOperationType;
        }

        public override Task<bool> OnNavigatingToNextAsync(WizardState wizardState)
        {
            return TaskEx.FromResult(true);
        }

        private void SetInitialUIState(WizardState wizardState)
        {
            bool caIsSetOnServer = CheckDot1XAuthenticationCAOnServers(wizardState);            

            if (caIsSetOnServer)
            {
                Dot1XCaInAdmEnabled = true;
                NoDot1XCaWarningVisibility = Visibility.Hidden;
            }
            else
            {
                Dot1XCaInAdmEnabled = false;
                NoDot1XCaWarningVisibility = Visibility.Visible;

                // The text is only assigned in this branch. A later visit that finds a CA leaves
                // the old text in place but hides the warning.
                NoDot1XCaInAdmText = Resources.CertificateWizard_ChooseCertificateOperation_NoDot1XCaInAdmText;
            }
        }

        private static bool CheckDot1XAuthenticationCAOnServers(WizardState wizardState)
        {
            // Returns true when at least one Dot1X setting has a non-null CACertificate, and false
            // for an empty list.
            var caSettingsList = wizardState.Dot1XSettings.Where(wizardStateDot1XSetting => wizardStateDot1XSetting.CACertificate != null).Select(wizardStateDot1XSetting => wizardStateDot1XSetting.ServerId).ToList();
            return caSettingsList.Any();
        }
    } 
}
