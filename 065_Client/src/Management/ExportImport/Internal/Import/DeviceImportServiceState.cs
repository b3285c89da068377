/*
 * Holds what one device import carries between its steps: the chosen file's name, parsed JSON,
 * whether it is encrypted and its passphrase, a cancellation source for server calls, the server
 * list and the wizard view model. The constructor runs Reset, so each instance starts cleared.
 */
using System.Collections.Generic;
using System.Threading;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.UtilityClasses.Json;

namespace Client.Management.ExportImport.Internal.Import
{
    public class DeviceImportServiceState : IDeviceImportServiceState
    {
        public DeviceImportServiceState()
        {
            Reset();
        }

        public string FileName { get; set; }

        public JsonBase FileDataJson { get; set; }

        public bool FileIsEncrypted { get; set; }

        public string PassPhrase { get; set; }

        public CancellationTokenSource CancellationTokenSourceServerCall { get; set; }

        public List<ServerInformation> ServerInformationList { get; set; }

        /// <summary>
        /// Not stored here: it reads and writes the wizard view model's index, reading 0 and
        /// dropping writes while no view model is attached.
        /// </summary>
        public int ServerSelectedIndex
        {
            get => ImportDevicesWizardDialogViewModel?.ServerSelectedIndex ?? 0;
            set
            {
                if (ImportDevicesWizardDialogViewModel != null)
                {
                    ImportDevicesWizardDialogViewModel.ServerSelectedIndex = value;
                }
            }
        }

        public IImportDevicesWizardDialogViewModel ImportDevicesWizardDialogViewModel { get; set; }

        /// <summary>
        /// Clearing the view model also detaches ServerSelectedIndex until a new one is assigned.
        /// </summary>
        public void Reset()
        {
            FileName = null;
            FileDataJson = null;
            FileIsEncrypted = false;
            PassPhrase = null;
            CancellationTokenSourceServerCall = null;
            ServerInformationList = null;
            ImportDevicesWizardDialogViewModel = null;
        }
    }
}
