/*
 * Wizard page for choosing a recording method (motion, continuous or none), the days to keep
 * recordings or an unlimited option, and the recording drives. It also has a command to add a
 * network share and a flag for drive loading.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System.ComponentModel;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;

    public interface IConfigureRecordingViewModel :
        IWizardPage<SetupWizardState>,
        IViewModelBase,
        INotifyPropertyChanged
    {
        bool IsMotionRecordingSelected { get; set; }

        bool IsContinuousRecordingSelected { get; set; }

        bool IsNoRecordingMethodSelected { get; set; }

        /// <summary>
        /// The day count is held as a string, so any parsing belongs to the implementation.
        /// </summary>
        string NbrOfDaysToKeepRecordings { get; set; }

        bool IsUnlimitedDaysChecked { get; set; }

        SelectableCollection<IDriveViewModel> RecordingDrives { get; }

        ICommand AddNetworkShareCommand { get; }

        bool IsLoadingDrives { get; }
    }
}
