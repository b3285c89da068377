/*
 * Declares the restore-wizard page over WizardState that lists restore point groups in an
 * observable collection and holds the settable selected group.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

using Telvonex.UI.Mvvm;

using Client.Common.UI.Wizard;



namespace Client.Management.RestorePoint.RestoreWizard.SelectTime
{
    public interface ISelectTimeControlViewModel : IWizardPage<WizardState>, IViewModelBase, INotifyPropertyChanged
    {
        ObservableCollection<RestorePointGroupViewModel> RestorePointGroups { get; }

        RestorePointGroupViewModel SelectedRestorePointGroup { get; set; }
    }
}
