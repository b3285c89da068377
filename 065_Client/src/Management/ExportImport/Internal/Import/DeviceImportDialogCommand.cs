/*
 * Command that is always executable and starts the import service's import on Execute, ignoring
 * its parameter; CanExecuteChanged is never raised here.
 */
namespace Client.Management.ExportImport.Internal.Import
{
    internal class DeviceImportDialogCommand : IDeviceImportDialogCommand
    {
        private readonly IDeviceImportService deviceImportService;

        public DeviceImportDialogCommand(IDeviceImportService deviceImportService)
        {
            this.deviceImportService = deviceImportService;
        }

        public event System.EventHandler CanExecuteChanged;

        /// <summary>
        /// A fixed true keeps any bound control enabled.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            deviceImportService.Import();
        }
    }
}
