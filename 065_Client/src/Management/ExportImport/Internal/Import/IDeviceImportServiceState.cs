/*
 * Holds settable state for the import flow: the pass phrase, a cancellation source for server
 * calls, the server list and selected index, the parsed file JSON, the encryption flag, the file
 * name and the wizard view model. It also has a Reset method.
 */
using System.Collections.Generic;
using System.Threading;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.UtilityClasses.Json;

namespace Client.Management.ExportImport.Internal.Import
{
    public interface IDeviceImportServiceState
    {
        string PassPhrase { get; set; }

        CancellationTokenSource CancellationTokenSourceServerCall { get; set; }

        List<ServerInformation> ServerInformationList { get; set; }

        int ServerSelectedIndex { get; set; }

        JsonBase FileDataJson { get; set; }

        bool FileIsEncrypted { get; set; }

        string FileName { get; set; }

        IImportDevicesWizardDialogViewModel ImportDevicesWizardDialogViewModel { get; set; }

        void Reset();
    }
}
