/*
 * Base for device commands that are enabled as soon as the selection contains at least one device
 * without an error; subclasses must still filter out devices that have errors themselves.
 */
using System.Linq;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    /// <inheritdoc />
    internal abstract class DeviceSelectionWithoutErrorsCommandBase : DeviceSelectionCommandBase
    {
        protected DeviceSelectionWithoutErrorsCommandBase(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
        }

        /// <inheritdoc />
        public override bool CanExecute(object parameter)
        {
            // An empty selection, or one where every device has an error, disables the command.
            return SelectedDevices.Any(device => !device.HasError);
        }
    }
}
