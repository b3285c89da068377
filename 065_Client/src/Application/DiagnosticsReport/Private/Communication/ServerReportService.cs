using System;

using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Web;
using Telvonex.Core;
using Telvonex.UI.Modules.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.WPF;

using Client.Common.FileTransferring;
using Client.Properties;

using WindowsClientApi.FileTransfer;
using WindowsClientApi.Services.ServerReport;

namespace Client.Application.DiagnosticsReport.Private.Communication
{
    /// <summary>
    /// Asks the server to generate a configuration sheet, then downloads the resulting file to the
    /// given path.
    /// </summary>
    public class GetConfigurationSheetTask : AsyncTask
    {
        private readonly string outputFilePath;
        private Guid fileId;

        internal GetConfigurationSheetTask(IRemoteServer remoteServer, string outputFilePath) 
            : base(remoteServer)
        {
            this.outputFilePath = outputFilePath;
        }

        /// <summary>
        /// Generation has to finish before the download starts, because the download needs the file
        /// id the server returns.
        /// </summary>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            PostProgress(0);

            fileId = GenerateConfigurationSheet();
            Common.FileTransferring.FileTransfer.DownloadFile(RemoteServer, fileId, outputFilePath);

            // The task reports cancelled whenever a cancel was requested, even after both steps
            // have run; the error argument is always null here.
            return IsCancelPending
                ? new AsyncTaskCompletedEventArgs(null, true, this)
                : new AsyncTaskCompletedEventArgs(null, false, this);
        }

        private Guid GenerateConfigurationSheet()
        {
            using (IServiceHelper<IServerReportFacade> serviceHelper = RemoteServer.GetFacade<IServerReportFacade>())
            {
                // Generating the sheet can take a long time on the server, so the call gets a
                // ten-minute timeout before it fails.
                serviceHelper.OperationTimeout = TimeSpan.FromMinutes(10);

                return serviceHelper.Service.GenerateConfigurationSheet();
            }
        }
    }

    /// <summary>
    /// Creates report tasks bound to this service's remote server; the caller runs them.
    /// </summary>
    public class ServerReportService : ServiceBase
    {
        private readonly IServerInformationService serverInformationService;

        public ServerReportService(IRemoteServer remoteServer, IServerInformationService serverInformationService) 
            : base(remoteServer)
        {
            this.serverInformationService = serverInformationService;
        }

        public GetServerReportTask CreateGetServerReportTask(
            IViewModelBase owner,
            string filePath, 
            bool openFolder,
            bool includeDB,
            string clientConfigurationSheetXml,
            string clientConfigurationSheetHtml,
            string deviceReport)
        {
            return new GetServerReportTask(
                owner,
                RemoteServer,
                serverInformationService,
                filePath, 
                openFolder,
                includeDB, 
                clientConfigurationSheetXml,
                clientConfigurationSheetHtml,
                deviceReport);
        }

        public GetConfigurationSheetTask CreateGetConfigurationSheetTask(string filePath)
        {
            return new GetConfigurationSheetTask(RemoteServer, filePath);
        }
    }
}
