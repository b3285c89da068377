/*
 * Builds a diagnostics archive by having the server generate a report, downloading it to the
 * output path, then appending client diagnostics before saving it in place. AsyncTaskWorker drives
 * a fixed sequence: start and register the server job, download the file named by the handle
 * received in InitializeClientWork, open the zip for update, add client entries, commit and close,
 * then optionally open the destination folder. Most steps check IsAborted first, so an abort makes
 * the later steps do nothing. The job handles, file handle and temporary event log directory are
 * fields shared across these steps. If the run does not reach a successful end, the partial
 * archive at the output path is aborted and deleted.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.ServiceModel;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Contracts.Private;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.UI.Modules.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Tasks;
using Client.Common.FileTransferring;
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;
using CA.Core.Environments;
using CA.Core.IO;
using CA.Core.IO.Packaging;
using ICSharpCode.SharpZipLib.Zip;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.Services.ServerReport;
using Client.Management.CollectData.Private.Zip;
using ZipFile = ICSharpCode.SharpZipLib.Zip.ZipFile;
using IRemoteServer = Telvonex.ClientCommunication.Connection.IRemoteServer;
using IServerInformationService = Telvonex.ClientCommunication.Servers.IServerInformationService;
using IRemoteService = Telvonex.ClientCommunication.RemoteCalling.IRemoteService;
using CallOptions = Telvonex.ClientCommunication.RemoteCalling.CallOptions;
using IEventMessenger = Telvonex.ClientCommunication.Prism.IEventMessenger;
using ServiceLocator = Telvonex.ClientCommunication.Prism.ServiceLocator;

namespace Client.Application.DiagnosticsReport.Private.Communication
{
    /// <summary> Task that has the server generate a report and adds the client's diagnostics to it. </summary> 
    public class GetServerReportTask : AsyncClientTask
    {
        /// <summary>
        /// The log root directory which is added to the zip file.
        /// </summary>
        private static readonly string ClientDirectory = "Client" + Path.DirectorySeparatorChar;

        /// <summary>
        /// The user settings directory which is added to the zip file.
        /// </summary>
        private static readonly string ClientUserAppSettingsDirectory = Path.Combine(ClientDirectory, "UserSettings" + Path.DirectorySeparatorChar);

        /// <summary>
        /// The client settings directory which is added to the zip file.
        /// </summary>
        private static readonly string ClientSettingsDirectory = Path.Combine(ClientDirectory, "ClientSettings" + Path.DirectorySeparatorChar);

        /// <summary>
        /// The client installation directory which is added to the zip file.
        /// </summary>
        private static readonly string ClientInstallationDirectory = Path.Combine(ClientDirectory, "Installation" + Path.DirectorySeparatorChar);

        /// <summary>
        /// The client eventlogs directory which is added to the zip file.
        /// </summary>
        private static readonly string ClientEventlogsDirectory = Path.Combine(ClientDirectory, "EventLogs" + Path.DirectorySeparatorChar);

        /// <summary>
        /// View-model passed as HostViewModel in the CallOptions for the remote calls made by
        /// StartServerReportGeneration.
        /// </summary>
        private readonly IViewModelBase owner;

        /// <summary>
        /// Resolves the server-side report and long-running job facades for RemoteServer.ServerId.
        /// </summary>
        private readonly IRemoteService remoteService;

        /// <summary>
        /// Creates the temporary folder that event logs are exported into, fills it, and later
        /// deletes it.
        /// </summary>
        private readonly IEventLogsService eventLogsService;
        /// <summary>
        /// Where the server report is downloaded, and also the archive that is updated in place, so
        /// the final report replaces the downloaded file.
        /// </summary>
        private readonly string outputFilePath;
        /// <summary>
        /// When true, the folder containing outputFilePath is opened after a successful run. When
        /// false, the run counts as successful without opening anything.
        /// </summary>
        private readonly bool openFolder;
        /// <summary>
        /// Passed to the server when the report job is created.
        /// </summary>
        private readonly bool includeDatabase;
        private readonly string clientConfigurationSheetXml;
        private readonly string clientConfigurationSheetHtml;
        /// <summary>
        /// Added as Client\DeviceReport.csv. Unlike the two configuration sheets, the constructors
        /// do not check it for null.
        /// </summary>
        private readonly string deviceReport;

        /// <summary>
        /// Set by AddEventLogs and read by CloseServerReport, which deletes it after the archive is
        /// committed.
        /// </summary>
        private string temporaryDirectory;

        // Client side job doing the server report generation.
        private Guid clientJobHandle;

        // Server provided file used to download server report.
        private Guid fileHandle;

        /// <summary>
        /// Supplies the debug log, installation log and settings folders that AddLogsAndSettings
        /// reads from.
        /// </summary>
        private readonly ILocations locations = SettingsService.Get<CA.Core.ApplicationSettings.ILocations>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GetServerReportTask"/> class. 
        /// </summary> 
        /// <param name="remoteServer"> The remote Server. </param>
        /// <param name="serverInformationService">The server info service.</param>
        /// <param name="owner">Owner view-model.</param>
        /// <param name="outputFilePath">The file path where the zip file will be generated.</param>
        internal GetServerReportTask(IViewModelBase owner, IRemoteServer remoteServer, IServerInformationService serverInformationService, string outputFilePath, bool openFolder, bool includeDatabase, string clientConfigurationSheetXml, string clientConfigurationSheetHtml, string deviceReport)
            : this(owner, remoteServer, ServiceLocator.Get<IEventMessenger>(), serverInformationService, ServiceLocator.Get<IRemoteService>(), new EventLogsService(), outputFilePath, openFolder, includeDatabase, clientConfigurationSheetXml, clientConfigurationSheetHtml, deviceReport)
        {
        }

        /// <summary>
        /// Takes every collaborator as a parameter. The shorter constructor resolves the messenger
        /// and remote service from ServiceLocator and creates a new EventLogsService.
        /// </summary>
        internal GetServerReportTask(IViewModelBase owner, IRemoteServer remoteServer, IEventMessenger eventMessenger, IServerInformationService serverInformationService, IRemoteService remoteService, IEventLogsService eventLogsService, string outputFilePath, bool openFolder, bool includeDatabase, string clientConfigurationSheetXml, string clientConfigurationSheetHtml, string deviceReport)
            : base(remoteServer, eventMessenger, serverInformationService)
        {
            // deviceReport is not checked here, while both configuration sheet strings are.
            // serverInformationService is only passed on to the base.
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(remoteServer);
            Parameter.RequiresNotNull(eventMessenger);
            Parameter.RequiresNotNull(remoteService);
            Parameter.RequiresNotNull(eventLogsService);
            Parameter.RequiresNotNull(outputFilePath);
            Parameter.RequiresNotNull(clientConfigurationSheetXml);
            Parameter.RequiresNotNull(clientConfigurationSheetHtml);

            this.owner = owner;
            this.remoteService = remoteService;
            this.outputFilePath = outputFilePath;
            this.openFolder = openFolder;
            this.includeDatabase = includeDatabase;
            this.clientConfigurationSheetXml = clientConfigurationSheetXml;
            this.clientConfigurationSheetHtml = clientConfigurationSheetHtml;
            this.deviceReport = deviceReport;
            this.eventLogsService = eventLogsService;

            // IsCancelSupported is set to false. The steps still check IsAborted, because abort
            // and cancel are separate flags on the task.
            IsCancelSupported = false;
        }

        /// <summary>
        /// Runs the whole report sequence. openedFolder doubles as the success flag, because
        /// OpenDestinationFolder returns true only when nothing was aborted and the optional folder
        /// opening worked. Every other outcome, including exceptions and aborts, triggers the
        /// cleanup in the finally block.
        /// </summary>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // Stays null if an exception happens before OpenServerReport returns, and the cleanup
            // accepts that.
            ZipFile serverReport = null;
            var openedFolder = false;

            try
            {
                // Fills RootJobHandle and clientJobHandle, then waits for the server to start the
                // client job. GetServerReport needs fileHandle, which is set in
                // InitializeClientWork once that handle is registered.
                StartServerReportGeneration(includeDatabase);
                GetServerReport();
                serverReport = OpenServerReport();

                // The add steps only append entries to the open update. Nothing is written to disk
                // until CloseServerReport calls CommitUpdate.
                AddClientConfigurationSheet(serverReport);
                AddDeviceReport(serverReport);
                AddDxDiagReport(serverReport);
                AddIpConfigReport(serverReport);
                AddAllServicesReport(serverReport);
                AddLogsAndSettings(serverReport);
                AddEventLogs(serverReport);
                CloseServerReport(serverReport);
                openedFolder = OpenDestinationFolder();
            }
            catch (FaultException<InvalidJobHandleFaultDto> e)
            {
                // This return still runs the finally block, so the downloaded file is deleted. The
                // fault is passed back as the completion error.
                Log.Info("Server reported invalid job handle: {0}.", e.Detail.JobHandle);
                return new AsyncTaskCompletedEventArgs(e, false, this);
            }
            catch (ClientErrorException e)
            {
                // A ClientErrorException from any step is reported to the server against the
                // client job and is not rethrown. The method then goes on to return completion
                // arguments with no error, while the finally block deletes the output file.
                Log.Warn("Server report generation failed {0}", e);
                ReportClientError(clientJobHandle);
            }
            finally
            {
                // Example: with openFolder false and no abort, OpenDestinationFolder returns true
                // and the file is kept. If AddDxDiagReport is skipped by an abort, every later
                // step is skipped as well, openedFolder stays false, and the archive is deleted.
                if (!openedFolder)
                {
                    Log.Info("Server report generation failed or was cancelled. RootJobHandle={0}, ClientJobHandle={1}, FileHandle={2}.", RootJobHandle, clientJobHandle, fileHandle);
                    TryAbortAndDeleteServerReport(serverReport, outputFilePath);
                }
            }

            return new AsyncTaskCompletedEventArgs(null, false, this);
        }

        /// <summary>
        /// Only the handle registered in StartServerReportGeneration is acted on. Its pipe input is
        /// the server's file handle for the download. Calls for other handles are ignored.
        /// </summary>
        protected override void InitializeClientWork(Guid handle, object argument, object pipeInput)
        {
            if (handle == clientJobHandle)
            {
                // The cast assumes the pipe input for this job is a boxed Guid. Anything else
                // throws InvalidCastException here.
                fileHandle = (Guid)pipeInput;
            }
        }

        /// <summary>
        /// Runs in a fixed order: create the job to get both handles, register the client handle,
        /// start the root job, then wait. The client work is registered before the root job starts,
        /// so this task already owns the client handle when the server begins the job.
        /// </summary>
        private void StartServerReportGeneration(bool include)
        {
            Log.Info("Starting server report generation.");

            // IgnoreErrors = false, with this task's owner as HostViewModel, is set on both the
            // report and the long-running facade calls.
            var callOptions = new CallOptions
            {
                HostViewModel = owner,
                IgnoreErrors = false
            };

            // Call server to initiate job.
            var serverReport = remoteService.Service<IServerReportFacade>(RemoteServer.ServerId, callOptions);
            // The include flag comes from includeDatabase and decides what the server puts in its
            // report.
            ClientJobHandleDto clientJobHandleDto = serverReport.CreateGenerateServerReportJob(include);
            // RootJobHandle is inherited state and appears in every log line and in the cleanup
            // message.
            RootJobHandle = clientJobHandleDto.RootJobHandle;
            clientJobHandle = clientJobHandleDto.ClientJobHandle;

            // Register this client task as the one responsible for the job.
            RegisterClientWork(clientJobHandle);

            // Tell server to start job.
            var longRunning = remoteService.Service<ILongRunningFacade>(RemoteServer.ServerId, callOptions);
            // Starts the server job tree with the root handle; the client handle identifies only
            // this task's part of it.
            longRunning.StartRootJob(RootJobHandle);

            // Wait for server to acknowledge the start of the client job.
            WaitForStart(clientJobHandle);
        }

        /// <summary>
        /// Downloads straight to outputFilePath, overwriting nothing else, so that later steps can
        /// open the same file as a zip.
        /// </summary>
        private void GetServerReport()
        {
            // When aborted, nothing is downloaded. OpenServerReport then also skips, so
            // serverReport stays null.
            if (!IsAborted)
            {
                Log.Info("Receiving server report from server. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, clientJobHandle);

                // Report that we have started
                ReportClientProgress(RemoteServer, clientJobHandle, 0);

                // Download the generated file.
                try
                {
                    // fileHandle comes from InitializeClientWork. If it was never set, it is still
                    // the default Guid.
                    FileTransfer.DownloadFile(RemoteServer, fileHandle, outputFilePath);
                }
                catch (IOException e)
                {
                    // File system and permission failures are wrapped in ClientErrorException, so
                    // AsyncTaskWorker reports them as a client error instead of crashing.
                    throw new ClientErrorException("Could not download file", e);
                }
                catch (System.Security.SecurityException e)
                {
                    throw new ClientErrorException("Could not download file", e);
                }
                catch (System.UnauthorizedAccessException e)
                {
                    throw new ClientErrorException("Could not download file", e);
                }
            }
        }

        /// <summary>
        /// The ZipFile is returned open with an update in progress. AsyncTaskWorker owns it, and it
        /// is closed either in CloseServerReport or in TryAbortAndDeleteServerReport.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private ZipFile OpenServerReport()
        {
            ZipFile serverReport = null;

            if (!IsAborted)
            {
                Log.Info("Opening server report archive. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, clientJobHandle);

                // Open the generated file and continue with the client report.
                try
                {
                    // Opens the downloaded archive. A file that is not a valid zip fails with
                    // ZipException, which is wrapped below.
                    serverReport = new ZipFile(outputFilePath);

                    // BeginUpdate starts a batch of changes. Each Add and AddDirectory call before
                    // CommitUpdate only queues an entry.
                    serverReport.BeginUpdate();
                    // Add "parent" directories of the zip files.
                    serverReport.AddDirectory(ClientDirectory);
                    // The constants are relative paths under ClientDirectory. With '\' as
                    // separator, this entry is "Client\UserSettings\", and Path.Combine adds no
                    // second separator because ClientDirectory already ends with one.
                    serverReport.AddDirectory(ClientUserAppSettingsDirectory);
                    serverReport.AddDirectory(ClientSettingsDirectory);
                    serverReport.AddDirectory(ClientInstallationDirectory);
                    serverReport.AddDirectory(ClientEventlogsDirectory);
                }
                catch (IOException e)
                {
                    // Any failure here leaves serverReport null in the caller. The cleanup then
                    // only deletes the downloaded file.
                    throw new ClientErrorException("Could not open server report", e);
                }
                catch (ZipException e)
                {
                    throw new ClientErrorException("Could not open server report", e);
                }
            }

            return serverReport;
        }

        private void AddClientConfigurationSheet(ZipFile serverReport)
        {
            if (!IsAborted)
            {
                Log.Info("Adding client configuration sheet. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, clientJobHandle);

                // Both sheets are stored as in-memory string sources directly under Client\, as
                // .xml and .html entries.
                serverReport.Add(new ZipStringDataSource(clientConfigurationSheetXml), Path.Combine(ClientDirectory, "ClientConfigurationSheet.xml"));
                serverReport.Add(new ZipStringDataSource(clientConfigurationSheetHtml), Path.Combine(ClientDirectory, "ClientConfigurationSheet.html"));
            }
        }

        private void AddDeviceReport(ZipFile serverReport)
        {
            if (!IsAborted)
            {
                Log.Info("Adding device report. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, clientJobHandle);

                // deviceReport is not null-checked by the constructor, so its content is used
                // exactly as given.
                serverReport.Add(new ZipStringDataSource(deviceReport), Path.Combine(ClientDirectory, "DeviceReport.csv"));
            }
        }

        private void AddDxDiagReport(ZipFile serverReport)
        {
            if (!IsAborted)
            {
                Log.Info("Adding DxDiag report. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, clientJobHandle);

                // Report progress
                ReportClientProgress(RemoteServer, clientJobHandle, 20);

                // Stored under Client\ with base name dxdiag and extension txt, through
                // ZipUtilities.AddText.
                ZipUtilities.AddText(serverReport, ClientDirectory, DxDiag.CreateDxDiagReport(), "dxdiag", "txt");
            }
        }

        private void AddIpConfigReport(ZipFile serverReport)
        {
            if (!IsAborted)
            {
                Log.Info("Adding IpConfig report. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, clientJobHandle);

                // The ipconfig output is collected here and stored the same way as the dxdiag
                // text.
                ZipUtilities.AddText(serverReport, ClientDirectory, IpConfig.CreateIpConfigReport(), "ipconfig", "txt");
            }
        }

        private void AddAllServicesReport(ZipFile serverReport)
        {
            if (!IsAborted)
            {
                Log.Info("Adding running services report. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, clientJobHandle);

                // Adds the services list produced by ListServices.AllServices under the name
                // AllServices.
                ZipUtilities.AddText(serverReport, ClientDirectory, ListServices.AllServices(), "AllServices", "txt");
            }
        }

        private void AddLogsAndSettings(ZipFile serverReport)
        {
            if (!IsAborted)
            {
                Log.Info("Adding logs and settings. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, clientJobHandle);
                // Each block checks IsAborted again, so an abort partway through stops the
                // remaining folders being added. logs_error.txt is the error entry name passed to
                // each file-adding call.
                ZipUtilities.AddFiles(serverReport, locations.ClientDebugLogFolderPathCurrentVersion, ClientDirectory, CALogFileRegularExpressions.LogFileRegex, "logs_error.txt");
            }

            if (!IsAborted)
            {
                Log.Info("Adding client mini dumps. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, clientJobHandle);
                // Same debug log folder as above, selected with the minidump pattern.
                ZipUtilities.AddFiles(serverReport, locations.ClientDebugLogFolderPathCurrentVersion, ClientDirectory, CALogFileRegularExpressions.MiniDumpRegex, "logs_error.txt");
            }

            if (!IsAborted)
            {
                // Installation logs from the current version's folder go under
                // Client\Installation\.
                ZipUtilities.AddFiles(serverReport, locations.InstallationDebugLogFolderPathCurrentVersion, ClientInstallationDirectory, CALogFileRegularExpressions.LogFileRegex, "logs_error.txt");
            }

            if (!IsAborted)
            {
                // Goes to the same Installation entry directory as the current version's
                // installation logs.
                CAZipUtilities.AddHigherVersionFiles(serverReport, locations.InstallationDebugLogFolderPathCurrentVersion, ClientInstallationDirectory, CALogFileRegularExpressions.LogFileRegex, "logs_error.txt");
            }

            if (!IsAborted)
            {
                // User settings come from two sources into the same Client\UserSettings\ entry:
                // *.xml from the app settings folder and *.config from the Windows user local
                // settings folder.
                AddUserSettings(serverReport, locations.UserAppSettingsFolderPathCurrentVersion, ClientUserAppSettingsDirectory, "*.xml");
            }

            if (!IsAborted)
            {
                AddUserSettings(serverReport, TelvonexEnvironment.CurrentWinUserLocalSettingsFolderPathWithVersionNumber, ClientUserAppSettingsDirectory, "*.config");
            }

            if (!IsAborted)
            {
                // Client settings *.xml go to Client\ClientSettings\. A missing folder adds a
                // settings_error.txt entry there instead of failing.
                AddUserSettings(serverReport, locations.ClientSettingsFolderPathCurrentVersion, ClientSettingsDirectory, "*.xml");
            }
        }

        private void AddEventLogs(ZipFile serverReport)
        {
            // The temporary directory is created before the abort check, so CloseServerReport
            // always has a path to delete.
            temporaryDirectory = eventLogsService.CreateTemporaryDirectory();
            if(IsAborted)
                return;

            Log.Info("Adding eventlogs. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, clientJobHandle);
            // Blocks on the asynchronous export. The files are added only when the export reports
            // true. Otherwise the EventLogs directory entry stays empty.
            var eventLogExport = eventLogsService.BackupEventLogsAsync(temporaryDirectory).Result;
            if (eventLogExport)
            {
                // Only files matching the event log pattern in the temporary folder are added,
                // under Client\EventLogs\.
                ZipUtilities.AddFiles(serverReport, temporaryDirectory, ClientEventlogsDirectory, CALogFileRegularExpressions.EventLogRegex, "logs_error.txt");
            }
        }
        
        /// <summary>
        /// Commits all queued entries into the archive at outputFilePath, closes it, and tells the
        /// server that the client job finished. The temporary event log folder is deleted after the
        /// abort check, whether or not the commit ran.
        /// </summary>
        private void CloseServerReport(ZipFile serverReport)
        {
            if (!IsAborted)
            {
                try
                {
                    Log.Info("Zipping server report. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, clientJobHandle);

                    // Report progress
                    ReportClientProgress(RemoteServer, clientJobHandle, 50);

                    // CommitUpdate is where the queued entries, and the string and file sources
                    // behind them, are actually read and written. Failures from those sources
                    // therefore show up here.
                    serverReport.CommitUpdate();
                    serverReport.Close();

                    // The data is sent via the stream.
                    var placeholderResult = new ClientPlaceholderResultDto();
                    // Marks the client job as done on the server. It runs only after a successful
                    // commit and close.
                    ReportClientFinished(clientJobHandle, placeholderResult);

                    Log.Info("Server report generation completed. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, clientJobHandle);
                }
                catch (ArgumentException e)
                {
                    throw new ClientErrorException("Could not close the ZIP file.", e);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw new ClientErrorException("Could not close the ZIP file.", e);
                }
                catch (System.Security.SecurityException e)
                {
                    throw new ClientErrorException("Could not close the ZIP file.", e);
                }
                catch (IOException e)
                {
                    throw new ClientErrorException("Could not close the ZIP file.", e);
                }
            }

            // Reached after a successful commit or after an abort, but not when one of the wrapped
            // exceptions is thrown above.
            eventLogsService.DeleteTemporaryDirectory(temporaryDirectory);
        }
        
        /// <summary>
        /// The returned flag tells AsyncTaskWorker whether to keep the archive. Example: openFolder
        /// true and the shell fails with Win32Exception → the exception is rethrown as
        /// ClientErrorException, openedFolder is false, and the committed archive is then deleted
        /// by the cleanup.
        /// </summary>
        private bool OpenDestinationFolder()
        {
            bool openedFolder = false;
            if (!IsAborted)
            {
                if (openFolder)
                {
                    var destFolder = Path.GetDirectoryName(outputFilePath);
                    try
                    {
                        // ProcessStartInfo with a folder path asks the shell to open that folder.
                        // The Win32Exception caught below is what Process.Start throws when that
                        // fails.
                        Process.Start(new ProcessStartInfo(destFolder));
                        openedFolder = true;
                    }
                    catch (System.ComponentModel.Win32Exception e)
                    {
                        throw new ClientErrorException("Could not open the destination folder.", e);
                    }
                    finally
                    {
                        // The finally block logs the outcome in both cases before any exception
                        // leaves the method.
                        if (openedFolder)
                        {
                            Log.Info("Automatically opened server report destination folder: '{0}'.", destFolder);
                        }
                        else
                        {
                            Log.Warn("Failed to automatically open server report destination folder: '{0}'.", destFolder);
                        }
                    }
                }
                else
                {
                    // Not opening the folder counts as success, so the archive is kept.
                    openedFolder = true;
                }
            }

            return openedFolder;
        }

        /// <param name="zipFile">The specified source file where the file will be added.</param>
        /// <param name="fileSystemDirectory">The specified source path of the file.</param>
        /// <param name="zipDirectory"> The destination path where the file what be added.</param>
        /// <param name="filter">The filter to be applied for directory file search.</param>
        private static void AddUserSettings(ZipFile zipFile, string fileSystemDirectory, string zipDirectory, string filter)
        {
            // The directory, entry directory and filter must all pass IsValidFilePath. Here the
            // filter is a wildcard pattern such as "*.xml".
            Parameter.RequiresNotNull(zipFile);
            Parameter.Requires(FileUtilities.IsValidFilePath(fileSystemDirectory));
            Parameter.Requires(FileUtilities.IsValidFilePath(zipDirectory));
            Parameter.Requires(FileUtilities.IsValidFilePath(filter));

            Log.Info("Adding user settings from directory '{0}' to zip archive.", fileSystemDirectory);

            // Set to true only when the directory exists and every matching file has been handled.
            // A missing directory, or an exception partway through, leaves it false.
            bool success = false;

            try
            {
                var di = new DirectoryInfo(fileSystemDirectory);

                if (di.Exists)
                {
                    foreach (var fi in di.GetFiles(filter))
                    {
                        if(FileUtilities.CanOpenFile(fi.FullName))
                        {
                            // Each readable file is added under zipDirectory with its own name.
                            // The contents are read later, at CommitUpdate.
                            zipFile.Add(new ZipFileDataSource(fi.FullName), Path.Combine(zipDirectory, Path.GetFileName(fi.FullName)));
                        }
                        else
                        {
                            Log.Warn("Failed to add user setting file: '{0}'.", fi.FullName);
                            var content = string.Format(CultureInfo.InvariantCulture, "Failed to user settings file: {0}.", fi.FullName);
                            // An unreadable file is replaced by a text entry named after it. For
                            // example, settings.xml becomes settings.xml_error.txt, containing the
                            // full file path.
                            zipFile.Add(new ZipStringDataSource(content),Path.Combine(zipDirectory, Path.GetFileName(fi.FullName + "_error.txt")));
                        }
                    }
                    success = true;
                }
            }
            // File might be inaccessible etc.
            catch (System.Security.SecurityException)
            {
            }
            catch (IOException)
            {
            }
            finally
            {
                // Runs even when an unlisted exception type is propagating, so settings_error.txt
                // is still added to the pending update before the exception leaves.
                if (!success)
                {
                    Log.Warn("Failed to add some user settings from directory: '{0}'.", fileSystemDirectory);
                    string content = string.Format(CultureInfo.InvariantCulture, "Failed to add some user settings from directory: '{0}'.", fileSystemDirectory);
                    zipFile.Add(new ZipStringDataSource(content), Path.Combine(zipDirectory, "settings_error.txt"));
                }
            }
        }

        /// <summary>
        /// Cleans up after any failed or aborted run. An update still in progress is discarded
        /// first, then the archive is closed and the output file deleted. A null serverReport means
        /// only the downloaded file, if any, is removed.
        /// </summary>
        private static void TryAbortAndDeleteServerReport(ZipFile serverReport, string path)
        {
            if (serverReport != null && serverReport.IsUpdating)
            {
                serverReport.AbortUpdate();
            }

            if (serverReport != null)
            {
                serverReport.Close();
            }

            // TryDelete is called even when no file was downloaded, for example when
            // StartServerReportGeneration threw.
            FileUtilities.TryDelete(path);
        }
    }
}
