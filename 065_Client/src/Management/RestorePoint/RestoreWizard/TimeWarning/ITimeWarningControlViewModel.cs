/*
 * Declares the restore-wizard warning page over WizardState, with a subtitle for the selected
 * timestamp. It carries two settable lists, restore point diffs with a different group and devices
 * without restore points, and each list has its own visibility.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

using Telvonex.UI.Mvvm;

using Client.Common.UI.Wizard;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;



namespace Client.Management.RestorePoint.RestoreWizard.TimeWarning
{
    public interface ITimeWarningControlViewModel : IWizardPage<WizardState>, IViewModelBase, INotifyPropertyChanged
    {
        string SelectedTimestampSubTitle { get; }

        IList<RestorePointDiffViewModel> RestorePointsWithDifferentGroup { get; set; }

        IList<DeviceViewModel> DevicesWithoutRestorePoints { get; set; }

        Visibility RestorePointsWithDifferentGroupVisibility { get; }
        Visibility NoRestorePointVisibility { get; }
    }
}
