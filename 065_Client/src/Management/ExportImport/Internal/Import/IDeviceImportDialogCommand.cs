namespace Client.Management.ExportImport.Internal.Import
{

    /// <summary>
    /// What callers use of <see cref="DeviceImportDialogCommand"/>.
    /// </summary>
    internal interface IDeviceImportDialogCommand : System.Windows.Input.ICommand
    {
    }
}
