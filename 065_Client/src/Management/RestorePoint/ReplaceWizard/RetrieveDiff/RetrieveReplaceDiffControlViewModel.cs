using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Client.Common.UI.Wizard;
using Client.Management.RestorePoint.Private;
using WindowsClientApi.Common;

namespace Client.Management.RestorePoint.ReplaceWizard.RetrieveDiff
{
    /// <summary>
    /// Wizard page that asks the server how the source's restore point differs from the replacement device, and
    /// puts the differing items and the replacement's supported types into the wizard state for the configuration
    /// page. Next is enabled once the difference is retrieved; a failure shows the error message.
    /// </summary>
    internal class RetrieveReplaceDiffControlViewModel : WizardPageViewModelBase<WizardState>, IRetrieveReplaceDiffControlViewModel
    {
        private readonly IRestorePointService restorePointService;
        private bool hasError;

        public RetrieveReplaceDiffControlViewModel(IRestorePointService restorePointService)
        {
            this.restorePointService = restorePointService;
        }

        #region IRetrieveReplaceDiffControlViewModel

        public Visibility ProgressBarVisibility => IsRetrievingDiff ? Visibility.Visible : Visibility.Collapsed;

        public Visibility ErrorMessageVisibility => hasError ? Visibility.Visible : Visibility.Collapsed;

        public bool IsRetrievingDiff
        {
            get { return Get<bool>(nameof(IsRetrievingDiff)); }
            private set { Set(value, nameof(IsRetrievingDiff)); }
        }

        #endregion //IRetrieveReplaceDiffControlViewModel

        #region IWizardPage

        public override bool CanNavigateToNext => !IsRetrievingDiff && !hasError;

        public override async Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState);
            if (direction != WizardDirection.Forward)
            {
                return;
            }

            hasError = false;
            IsRetrievingDiff = true;
            NotifyAllPropertiesChanged();
            try
            {
                var deviceToCompare = new IdDto(wizardState.TargetDevice.ServerId, wizardState.TargetDevice.Id.Value);
                var diff = await restorePointService.GetRestorePointDiffAsync(wizardState.SelectedRestorePointId, deviceToCompare, CancellationToken.None);
                wizardState.AvailableRestorePointItems = Converter.ToItemViewModels(diff.RestorePointItems);
                wizardState.SupportedTypes = diff.SupportedTypes;
            }
            catch (RestorePointException e)
            {
                Log.Warn("Replace wizard: difference to the replacement device not retrieved: {0}", e.Message);
                hasError = true;
            }
            finally
            {
                IsRetrievingDiff = false;
                NotifyAllPropertiesChanged();
            }
        }

        #endregion //IWizardPage
    }
}
