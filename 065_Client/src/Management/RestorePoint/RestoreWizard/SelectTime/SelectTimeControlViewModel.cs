using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Client.Common.UI.Wizard;

namespace Client.Management.RestorePoint.RestoreWizard.SelectTime
{
    /// <summary>
    /// First page of the restore wizard: lists the restore point groups of the wizard state and hands the one the user
    /// picks on as the state's selected group (the time warning page reads it). Next is enabled once a group is picked.
    /// </summary>
    internal class SelectTimeControlViewModel : WizardPageViewModelBase<WizardState>, ISelectTimeControlViewModel
    {
        public ObservableCollection<RestorePointGroupViewModel> RestorePointGroups { get; } = new ObservableCollection<RestorePointGroupViewModel>();

        public RestorePointGroupViewModel SelectedRestorePointGroup
        {
            get { return Get<RestorePointGroupViewModel>(nameof(SelectedRestorePointGroup)); }
            set
            {
                Set(value, nameof(SelectedRestorePointGroup));
                NotifyAllPropertiesChanged();
            }
        }

        public override bool CanNavigateToNext => SelectedRestorePointGroup != null;

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState);
            if (direction == WizardDirection.Forward)
            {
                RestorePointGroups.Clear();
                foreach (var restorePointGroup in wizardState.RestorePointGroups)
                    RestorePointGroups.Add(restorePointGroup);
            }

            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            wizardState.SelectedRestorePointGroup = SelectedRestorePointGroup;
        }
    }
}
