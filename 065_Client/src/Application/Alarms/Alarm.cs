/*
 * Handles the client side of alarms: acknowledging alarms, uploading a procedure file to a server,
 * and downloading a procedure to show it in a dialog. Each user-facing operation runs its server
 * work inside progressService.ShowProgressWithTelemetryAsync. That call gets a title, a message,
 * an error text for any Exception and a telemetry key, and it passes a cancellation token to the
 * work. Showing a procedure first downloads it through alarmFacade and fileTransfer into the temp
 * folder, then opens a new AlarmProcedureDialog or reuses the open one. Alarm models are turned
 * into DTOs by DtoModelConverter before they reach alarmFacade.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using WindowsClientApi.Common;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.ServerManagement;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Telemetry;
using CA.Core.FileSystem;

using Client.Common;
using Client.Common.FileTransferring;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Logs.Data;
using Client.Properties;

namespace Client.Application.Alarms
{
    public class Alarm : IAlarm
    {
        /// <summary>
        /// Server calls for acknowledging alarms, saving procedure records and starting procedure
        /// downloads.
        /// </summary>
        private readonly IAlarmFacade alarmFacade;
        private readonly IProgressService progressService;
        /// <summary>
        /// Moves file bytes to and from a server, addressed by a GUID.
        /// </summary>
        private readonly IFileTransfer fileTransfer;

        public Alarm(IAlarmFacade alarmFacade, IProgressService progressService, IFileTransfer fileTransfer)
        {
            this.alarmFacade = alarmFacade;
            this.progressService = progressService;
            this.fileTransfer = fileTransfer;
        }

        /// <summary>
        /// Shows the procedure linked to the alarm and passes canAccessRecordings to the dialog
        /// unchanged. If the alarm has no procedure, or its file name is null, it logs a warning
        /// and returns without showing anything.
        /// </summary>
        public async Task ShowAlarmProcedureAsync(Window owner, AlarmLogModel alarm, bool canAccessRecordings)
        {
            ArgumentNullException.ThrowIfNull(owner, nameof(owner));
            ArgumentNullException.ThrowIfNull(alarm, nameof(alarm));
            if (alarm.AlarmProcedure == null || alarm.AlarmProcedure.FileName == null)
            {
                Log.Warn("There is no alarm procedure to display");
                return;
            }

            // localFilePath is null when the download yields no bytes or the file name fails the
            // temp folder check; the dialog still receives that value.
            var localFilePath = await DownloadAlarmProcedureAsync(owner, alarm.ServerId, alarm.AlarmProcedure);

            // Only one procedure dialog is kept: if an AlarmProcedureDialog is already among the
            // application's open windows, the first one found is reused.
            var alarmProcedureDialog = System.Windows.Application.Current.Windows.OfType<AlarmProcedureDialog>().FirstOrDefault();
            if (alarmProcedureDialog == null)
            {
                alarmProcedureDialog = new AlarmProcedureDialog()
                {
                    AlarmProcedure = alarm.AlarmProcedure,
                    Alarm = alarm,
                    CanAccessRecordings = canAccessRecordings,
                    LocalFilePath = localFilePath,
                    Title = alarm.OriginalTitle,
                    Owner = owner
                };

                // Show is modeless, so the method returns while the dialog stays open.
                alarmProcedureDialog.Show();
            }
            else
            {
                alarmProcedureDialog.AlarmProcedure = alarm.AlarmProcedure;
                alarmProcedureDialog.Alarm = alarm;
                alarmProcedureDialog.CanAccessRecordings = canAccessRecordings;
                alarmProcedureDialog.LocalFilePath = localFilePath;
                alarmProcedureDialog.Title = string.Format(CultureInfo.CurrentCulture, Resources.AlarmProcedureDialog_Title, alarm.OriginalTitle);
                // Activate brings the existing dialog to the front, and setting Normal restores it
                // if it was minimized or maximized.
                alarmProcedureDialog.Activate();
                alarmProcedureDialog.WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// Downloads the procedure bytes and writes them to a file directly inside the temp folder,
        /// returning that full path or null. alarmProcedure.Id must have a value, because .Value
        /// throws InvalidOperationException otherwise.
        /// </summary>
        public async Task<string> DownloadAlarmProcedureAsync(Window owner, ServerId serverId, AlarmProcedure alarmProcedure)
        {
            ArgumentNullException.ThrowIfNull(owner, nameof(owner));
            ArgumentNullException.ThrowIfNull(alarmProcedure, nameof(alarmProcedure));

            var fileByteArray = await GetAlarmProcedureFromServerAsync(owner, serverId, alarmProcedure.Id.Value);

            if (fileByteArray == null)
            {
                return null;
            }

            // Normalized so the later comparison sees the same form that GetFullPath produces for
            // the combined path.
            var tempPath = System.IO.Path.GetFullPath(System.IO.Path.GetTempPath());
            // GetFileName drops any directory part of the name, so "docs\proc.pdf" becomes
            // "proc.pdf"; a name that ends in a separator becomes empty and is rejected below.
            var fileName = System.IO.Path.GetFileName(alarmProcedure.FileName);
            if (string.IsNullOrEmpty(fileName))
            {
                Log.Error("Invalid alarm procedure file name.");
                return null;
            }

            var localFilePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(tempPath, fileName));
            // Confirms the resolved file sits directly in the temp folder, comparing
            // case-insensitively with trailing separators trimmed. Example: the name ".." passes
            // GetFileName unchanged and resolves to the temp folder's parent, whose directory is
            // not the temp folder, so null is returned.
            if (!string.Equals(
                    System.IO.Path.GetDirectoryName(localFilePath),
                    tempPath.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar),
                    StringComparison.OrdinalIgnoreCase))
            {
                Log.Error("Invalid alarm procedure file name.");
                return null;
            }

            // Write errors are logged inside SaveAlarmProcedure and are not reported here, so the
            // path is returned even if no file was written.
            SaveAlarmProcedure(fileByteArray, localFilePath);

            return localFilePath;
        }

        /// <summary>
        /// Single-alarm form that wraps the alarm in a one-element list.
        /// </summary>
        public Task<bool> AcknowledgeAlarmAsync(Window owner, ServerId serverId, AlarmLogModel alarm)
        {
            return AcknowledgeAlarmsAsync(owner, serverId, new List<AlarmLogModel>() { alarm });
        }

        /// <summary>
        /// Acknowledges all given alarms in one facade call under a progress display; the lambda
        /// returns true only after that call completes.
        /// </summary>
        public Task<bool> AcknowledgeAlarmsAsync(Window owner, ServerId serverId, IEnumerable<AlarmLogModel> alarms)
        {
            Parameter.RequiresNotNull(owner);

            // Conversion runs eagerly, before the progress display starts, so the list is built
            // once; a null alarm becomes a null DTO entry.
            var alarmDtos = alarms.Select(DtoModelConverter.ConvertToAlarmDto).ToList();

            return progressService.ShowProgressWithTelemetryAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Resources.AcknowledgeAlarms_Title;
                    model.Message = Resources.AcknowledgeAlarms_Description;
                    // Registers the text that is shown if the work throws any Exception.
                    model.AddErrorMessage<Exception>(Resources.AcknowledgeAlarms_Failed);

                    await alarmFacade.AcknowledgeAlarmsAsync(alarmDtos, ct);

                    return true;
                },
                UserInteractionTelemetryResources.AcknowledgeSelectedAlarm);
        }

        /// <summary>
        /// Uploads a local file and registers it as an alarm procedure. The result is the saved
        /// procedure, or null when the private overload caught a file or security error.
        /// </summary>
        public Task<AlarmProcedure> UploadAlarmProcedureAsync(Window owner, ServerId serverId, string fileName, string filePath)
        {
            Parameter.RequiresNotNull(owner);

            return progressService.ShowProgressWithTelemetryAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Resources.AlarmProcedure_Title;
                    model.Message = Resources.AlarmProcedure_Upload;
                    model.AddErrorMessage<Exception>(Resources.AlarmProcedure_Failed_Upload);
                    return await UploadAlarmProcedureAsync(serverId, fileName, filePath, ct);
                },
                UserInteractionTelemetryResources.UploadingAlarmProcedure);
        }

        /// <summary>
        /// Progress-wrapped form of the download; the private overload that takes the token does
        /// the actual work.
        /// </summary>
        private Task<byte[]> GetAlarmProcedureFromServerAsync(Window owner, ServerId serverId, int alarmProcedureId)
        {
            return progressService.ShowProgressWithTelemetryAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Resources.AlarmProcedure_Title;
                    model.Message = Resources.AlarmProcedure_Download;
                    model.AddErrorMessage<Exception>(Resources.AlarmProcedure_Failed_Download);
                    return await GetAlarmProcedureFromServerAsync(serverId, alarmProcedureId, ct);
                },
                UserInteractionTelemetryResources.RetrievingAlarmProcedure);
        }

        /// <summary>
        /// Writes the bytes to localFilePath, replacing any existing file because File.Create
        /// truncates it. An invalid path or null bytes are logged and ignored, and access or IO
        /// errors are logged and swallowed, so callers never get an exception from here.
        /// </summary>
        private static void SaveAlarmProcedure(byte[] fileByteArray, string localFilePath)
        {
            if (!FileUtilities.IsValidFilePath(localFilePath))
            {
                Log.Error("localFilePath is null.");
                return;
            }

            if (fileByteArray == null)
            {
                Log.Error("fileByteArray is null.");
                return;
            }

            try
            {
                using (var fileStream = File.Create(localFilePath))
                {
                    fileStream.Write(fileByteArray, 0, fileByteArray.Length);
                }

                // Reads the new file's current security descriptor, all sections, and applies it
                // back to the file after the data is written.
                new FileInfo(localFilePath).SetAccessControl(new FileSecurity(localFilePath, AccessControlSections.All));
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error("Not authorized to open file for writing. {0}", ex);
            }
            catch (IOException ex)
            {
                Log.Error("IO error occured. {0}", ex);
            }
        }

        /// <summary>
        /// Opens filePath for reading and streams it to the server to get a GUID, then saves a
        /// procedure record that holds that GUID and fileName. fileName is stored as given,
        /// independent of the local file's name.
        /// </summary>
        private async Task<AlarmProcedure> UploadAlarmProcedureAsync(ServerId serverId, string fileName, string filePath, CancellationToken ct)
        {
            try
            {
                using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                var guid = await this.fileTransfer.UploadFileAsync(serverId, fileStream, null, null, ct);

                var alarmProcedure = new AlarmProcedureConfigurationDto(null, null)
                {
                    DataGuid = guid,
                    FileName = fileName
                };

                // The facade returns the saved DTO, which is converted back into a model; a null
                // DTO gives null.
                return DtoModelConverter.ToAlarmProcedure(await alarmFacade.SaveAlarmProcedureAsync(serverId, alarmProcedure, ct));
            }
            catch (System.Security.SecurityException ex)
            {
                Log.Warn("Security exception occured: {0}", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Warn("Security exception occured: {0}", ex);
            }
            catch (IOException ex)
            {
                Log.Warn("Security exception occured: {0}", ex);
            }

            // Reached only after one of the three caught exceptions; any other exception,
            // including cancellation, propagates to the caller.
            return null;
        }

        /// <summary>
        /// Runs three server steps in order. The facade starts a download and returns the data
        /// GUID, fileTransfer then reports the file size, which is only logged, and finally the
        /// whole file is downloaded as a byte array.
        /// </summary>
        private async Task<byte[]> GetAlarmProcedureFromServerAsync(ServerId serverId, int alarmProcedureId, CancellationToken ct)
        {
            // Pairs the server with the procedure id to address the record on that server.
            var alarmProcedureId0 = new IdDto(serverId, alarmProcedureId);
            var alarmProcedureDataGuid = await alarmFacade.InitiateAlarmProcedureDataDownloadAsync(alarmProcedureId0, ct);
            Log.Debug("Retrieved Guid [{0}] for alarm id [{1}]", alarmProcedureDataGuid, alarmProcedureId);

            var fileSize = await fileTransfer.GetFileSizeAsync(serverId, alarmProcedureDataGuid, ct);
            Log.Debug("File size for alarm procedure [{0}] bytes", fileSize);

            return await fileTransfer.DownloadFileAsync(serverId, alarmProcedureDataGuid, ct);
        }
    }
}
