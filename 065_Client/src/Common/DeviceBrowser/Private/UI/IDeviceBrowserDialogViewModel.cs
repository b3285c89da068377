using Telvonex.UI.Mvvm;
using System.Collections.ObjectModel;

namespace Client.Common.DeviceBrowser.Private.UI
{
    /// <summary>
    /// The dialog exposes the list and the selection separately, so SelectedDevice should be one of
    /// Devices or null.
    /// </summary>
    internal interface IDeviceBrowserDialogViewModel : IDialogViewModelBase
    {
        /// <summary>
        /// Gets collection of selectable devices.
        /// </summary>
        ObservableCollection<SelectableDeviceViewModel> Devices { get; }

        /// <summary>
        /// Gets and sets selected device.
        /// </summary>
        SelectableDeviceViewModel SelectedDevice { get; set; }
    }
}
