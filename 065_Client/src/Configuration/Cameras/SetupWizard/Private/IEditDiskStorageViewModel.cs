/*
 * Internal dialog for picking a disk and a retention period. It holds the keep days as editable
 * text next to an int KeepDays, minimum and maximum day bounds, and an unlimited flag.
 */
using Client.Discovery;
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System.Collections.Generic;
    using Telvonex.UI.Mvvm;

    internal interface IEditDiskStorageViewModel : IDialogViewModelBase
    {
        IList<DriveInfoData> Disks { get; set; }

        DriveInfoData SelectedDisk { get; set; }

        string KeepDaysString { get; set; }

        int KeepDays { get; }

        int MinDays { get; set; }

        int MaxDays { get; set; }

        bool IsKeepTimeUnlimited { get; set; }
    }
}
