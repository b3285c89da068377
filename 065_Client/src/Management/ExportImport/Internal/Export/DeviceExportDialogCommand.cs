/*
 * Wraps an IDeviceExportService as a WPF ICommand, so a bound button or menu item can start a
 * device export. Execute ignores its parameter and calls Export on the service passed to the
 * constructor.
 */
namespace Client.Management.ExportImport.Internal.Export
{
    using System;
    using System.Windows.Input;

    /// <inheritdoc cref="IDeviceExportDialogCommand"/>
    internal class DeviceExportDialogCommand : IDeviceExportDialogCommand
    {
        private readonly IDeviceExportService deviceExportService;

        public DeviceExportDialogCommand(IDeviceExportService deviceExportDialog3Service)
        {
            this.deviceExportService = deviceExportDialog3Service;
        }

        #region ICommand implementations 
        /// <inheritdoc cref="ICommand.CanExecuteChanged"/>
        public event EventHandler CanExecuteChanged;

        /// <inheritdoc cref="ICommand.CanExecute"/>
        public bool CanExecute(object parameter)
        {
            // Always true, so the bound control is never disabled by this command.
            return true;
        }

        /// <inheritdoc cref="ICommand.Execute"/>
        public void Execute(object parameter)
        {
            this.deviceExportService.Export();
        }
        #endregion
    }
}
