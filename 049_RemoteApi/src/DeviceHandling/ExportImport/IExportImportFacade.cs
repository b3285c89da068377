using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.ExportImport.FacadeData.CheckImportedFileAndGetDataForUi;
using WindowsClientApi.DeviceHandling.ExportImport.FacadeData.Export;
using WindowsClientApi.DeviceHandling.ExportImport.FacadeData.Import;

namespace WindowsClientApi.DeviceHandling.ExportImport
{
    /// <summary>
    /// Exports a server's devices to a JSON file's content and imports them from one.
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IExportImportFacade
    {
        /// <summary>
        /// The server's devices as JSON, encrypted with the pass phrase when one is given.
        /// </summary>
        [OperationContract]
        Task<ExportFeedback> ExportAsync(ExportDto dto, CancellationToken ct);

        /// <summary>
        /// Checks an export file's content against the server: format, pass phrase, and for each device in it
        /// whether its address or MAC address is already there.
        /// </summary>
        [OperationContract]
        Task<CheckResultAndDataForUiFeedback> CheckImportedFileAndGetDataForUiAsync(CheckResultAndDataForUiDto dto, CancellationToken ct);

        /// <summary>
        /// Adds the selected devices of an export file's content to the server.
        /// </summary>
        [OperationContract]
        Task<ImportFeedback> ImportAsync(ImportDto dto, CancellationToken ct);
    }
}
