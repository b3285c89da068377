/*
 * An export dialog view model with settable data, a callback that decides whether the target file
 * conditions allow proceeding, and an OK callback.
 */
using Telvonex.UI.Mvvm;
using System;

namespace Client.Management.ExportImport.Internal.Export
{
    internal interface IDeviceExportDialogViewModel : IDialogViewModelBase
    {
        DeviceExportDialogData DialogData { get; set; }

        Func<bool> TargetFileConditionsToProceedFulfilled { get; set; }
        Action OnOkCallbackFunction { get; set; }
    }
}
