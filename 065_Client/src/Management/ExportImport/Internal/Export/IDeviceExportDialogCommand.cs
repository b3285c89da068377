namespace Client.Management.ExportImport.Internal.Export
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// What callers use of <see cref="DeviceExportDialogCommand"/>.
    /// </summary>
    internal interface IDeviceExportDialogCommand : System.Windows.Input.ICommand
    {
    }
}
