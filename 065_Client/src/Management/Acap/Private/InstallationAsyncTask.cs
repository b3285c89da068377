/*
 * Runs an ACAP installation as a client-side asynchronous task. It asks the server's ACAP facade
 * to create an install job for the chosen devices, keeps the root and client-upload job handles,
 * and starts the root job through the long-running facade. It then waits on the client-upload job,
 * uploads the application file and any per-device license key files, and reports the uploaded file
 * IDs as that job's result. StartInstallation must run before UploadApplicationToServer, because
 * the upload step uses the clientJobHandle it sets.
 */
using Telvonex.ClientCommunication;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Client.Application.Tasks;
using Client.Management.Acap.Private.UI;
using WindowsClientApi.Common;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.DeviceHandling.Acap;
using Telvonex.UI.Modules.Progress;
using System;

namespace Client.Management.Acap.Private
{
    internal class InstallationAsyncTask : AsyncClientTask, IInstallationAsyncTask
    {
        private readonly IFileUploader applicationUploader;
        private readonly InstallationParameters installationParameters;
        /// <summary>
        /// Set in StartInstallation from the server's reply and used by UploadApplicationToServer
        /// both to wait and to report.
        /// </summary>
        private Guid clientJobHandle;

        public InstallationAsyncTask(IEventMessenger eventMessenger, IFileUploader applicationUploader, IServerInformationService serverInformationService, InstallationParameters installationParameters)
            : base(installationParameters.RemoteServer, eventMessenger, serverInformationService)
        {
            Parameter.RequiresNotNull(applicationUploader);
            Parameter.RequiresNotNull(installationParameters);

            this.applicationUploader = applicationUploader;
            this.installationParameters = installationParameters;
        }

        #region AsyncClientTask implementation

        /// <summary>
        /// Three exception types are turned into completion arguments that carry the exception
        /// rather than being rethrown: an invalid job handle fault, IOException and
        /// UnauthorizedAccessException. Any other exception is not caught here.
        /// </summary>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            Log.Info("Starting ACAP installation");
            try
            {
                StartInstallation();
                UploadApplicationToServer();
            }
            catch (FaultException<InvalidJobHandleFaultDto> ex)
            {
                Log.Warn(string.Format("Server reported invalid job handle: {0}.", ex.Detail.JobHandle));
                return new AsyncTaskCompletedEventArgs(ex, false, this);
            }
            catch (IOException ex)
            {
                Log.Warn(string.Format("IOException when deleting installation files: {0}.", ex));
                return new AsyncTaskCompletedEventArgs(ex, false, this);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Warn(string.Format("UnauthorizedAccessException when deleting installation files: {0}.", ex));
                return new AsyncTaskCompletedEventArgs(ex, false, this);
            }

            Log.Info("Completed ACAP installation");
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }

        #endregion

        #region Private methods

        private void StartInstallation()
        {
            using (IServiceHelper<IAcapFacade> acapHelper = RemoteServer.GetFacade<IAcapFacade>())
            {
                // ToList builds the device ID list once, before the install job is created.
                IList<IdDto> deviceIds = installationParameters.Devices.Select(device => device.DeviceId).ToList();

                AcapInstallJobHandleDto jobs = acapHelper.Service.CreateInstallJob(deviceIds, installationParameters.ApplicationName);
                RootJobHandle = jobs.RootJobHandle;
                clientJobHandle = jobs.ClientUploadJobHandle;
                // The client upload job is registered before the root job is started below.
                RegisterClientWork(clientJobHandle);

                using (IServiceHelper<ILongRunningFacade> longRunningHelper = RemoteServer.GetFacade<ILongRunningFacade>())
                {
                    longRunningHelper.Service.StartRootJob(RootJobHandle);
                }
            }
        }

        private void UploadApplicationToServer()
        {
            // No file is uploaded until the wait on the client upload job handle returns.
            WaitForStart(clientJobHandle);

            // Upload ACAP file
            Guid applicationFileId = applicationUploader.UploadFileToServer(RemoteServer, installationParameters.ApplicationFilePath);

            // Upload license key files
            IList<LicenseKeyFileListItem> licenseKeyFileIds =
                installationParameters.Devices
                    .Where(device => !string.IsNullOrEmpty(device.LicenseKeyFilePath))
                    .Select(
                        device =>
                        new LicenseKeyFileListItem(applicationUploader.UploadFileToServer(RemoteServer, device.LicenseKeyFilePath), device.DeviceId.Id))
                    .ToList();

            var applicationFileDto = new ApplicationFileDto(applicationFileId, licenseKeyFileIds);

            var jobResultDto = new ClientPlaceholderResultDto();
            jobResultDto.Results.Add(applicationFileDto);
            // The client job's result holds a single ApplicationFileDto with the application file
            // ID and every license key file ID.
            ReportClientFinished(clientJobHandle, jobResultDto);
        }

        #endregion
    }
}
