using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Client.Common.UI.Wizard;
using Client.Management.RestorePoint.Private;

namespace Client.Management.RestorePoint.RestoreWizard.RetrieveDiff
{
    /// <summary>
    /// Restore wizard page that asks the server, in one call, how each selected restore point differs from its device,
    /// and gives each restore point of the wizard state its result, items and supported types (the summary shows them,
    /// the restore sends them). Next is enabled once the differences are retrieved; a failure shows the error message.
    /// </summary>
    internal class RetrieveRestoreDiffControlViewModel : WizardPageViewModelBase<WizardState>, IRetrieveRestoreDiffControlViewModel
    {
        private readonly IRestorePointService restorePointService;
        private bool hasError;

        public RetrieveRestoreDiffControlViewModel(IRestorePointService restorePointService)
        {
            this.restorePointService = restorePointService;
        }

        public Visibility ProgressBarVisibility => IsRetrievingDiff ? Visibility.Visible : Visibility.Collapsed;

        public Visibility ErrorMessageVisibility => hasError ? Visibility.Visible : Visibility.Collapsed;

        public bool IsRetrievingDiff
        {
            get { return Get<bool>(nameof(IsRetrievingDiff)); }
            private set { Set(value, nameof(IsRetrievingDiff)); }
        }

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
                var restorePoints = wizardState.SelectedRestorePoints;
                var diffs = await restorePointService.GetRestorePointDiffAsync(restorePoints.Select(restorePoint => restorePoint.RestorePointId).ToList(), CancellationToken.None);
                foreach (var restorePoint in restorePoints)
                {
                    var diff = diffs.First(d => d.Id == restorePoint.RestorePointId);
                    restorePoint.StatusCodeDto = diff.ResultCodeDto;
                    restorePoint.SupportedTypes = diff.SupportedTypes;
                    restorePoint.RestorePointItems = diff.RestorePointItems == null ? null : Converter.ToItemViewModels(diff.RestorePointItems);
                }
            }
            catch (RestorePointException e)
            {
                Log.Warn("Restore wizard: differences to the devices not retrieved: {0}", e.Message);
                hasError = true;
            }
            finally
            {
                IsRetrievingDiff = false;
                NotifyAllPropertiesChanged();
            }
        }
    }
}
