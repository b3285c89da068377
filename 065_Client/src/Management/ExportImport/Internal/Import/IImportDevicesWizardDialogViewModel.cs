/*
 * An import wizard dialog view model that raises browse and pass phrase events. It has a settable
 * import delegate, file read status, selected server index and auto-select flag, and exposes the
 * sorted MAC addresses of the selected devices. Methods update the file name and assign device and
 * server data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace Client.Management.ExportImport.Internal.Import
{
    public interface IImportDevicesWizardDialogViewModel : IDialogViewModelBase
    {
        event EventHandler<BrowseFileEventArgs> OnBrowseFile;
        event EventHandler<PassPhraseEventArgs> OnPassPhraseEntered;

        Func<Task> RequestPerformImportAsync { get; set; }

        FileReadStatus FileReadStatus { get; set; }

        int ServerSelectedIndex { get; set; }

        List<string> MacAddressesOfSelectedDevicesSorted { get; }

        bool AutoSelectDeviceWhenFinished { get; set; }

        void UpdateFileNameText(string fileName);

        void AssignDeviceAndServerData(List<WizardDataDevice> dataDevices, List<WizardDataServer> dataServers);
    }
}
