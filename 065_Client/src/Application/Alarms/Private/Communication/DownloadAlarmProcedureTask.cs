/*
 * Downloads the data of one alarm procedure from the server into memory. The facade first starts
 * the download and returns a Guid for it. FileTransfer then uses that Guid to report the total
 * size and to deliver the data as a sequence of byte chunks. The chunks are copied in order into
 * one array sized from the reported length, and progress is posted after each chunk. The finished
 * array is published in AlarmProcedureData, and then the completion result reports whether a
 * cancel was pending.
 */
using System;
using Telvonex.ClientCommunication;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Modules.Progress;
using Client.Common.FileTransferring;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private.Communication
{
    public class DownloadAlarmProcedureTask : AsyncTask
    {
        /// <summary>
        /// Handle returned by the server for this download, needed by both FileTransfer calls
        /// below.
        /// </summary>
        private Guid alarmProcedureDataGuid;
        private readonly int alarmProcedureId;

        internal DownloadAlarmProcedureTask(IRemoteServer remoteServer, int alarmProcedureId) : base(remoteServer)
        {
            EstimatedDuration = TimeSpan.MaxValue;
            this.alarmProcedureId = alarmProcedureId;
        }
        
        /// <summary>
        /// Holds the assembled bytes once the worker finishes; it is null until then.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "We don't want a list here")]
        public byte[] AlarmProcedureData { get; set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {

            Log.Debug("Begin - AsyncTaskWorker DownloadAlarmProcedureTask");
            using (var facadeHelper = RemoteServer.GetFacade<IAlarmFacade>())
            {
                PostProgress(0);
                alarmProcedureDataGuid = facadeHelper.Service.InitiateAlarmProcedureDataDownload(alarmProcedureId);
                Log.Debug("Retrieved Guid [{0}] for alarm id [{1}]", alarmProcedureDataGuid, alarmProcedureId);
                // The reported size fixes the buffer length below.
                var fileSize = (int) FileTransfer.GetFileSize(RemoteServer, alarmProcedureDataGuid);
                Log.Debug("File size for alarm procedure [{0}] bytes", fileSize);
                IEnumerable<byte[]> alarmProcedureDataList = FileTransfer.DownloadFile(RemoteServer, alarmProcedureDataGuid);

                var totalBytes = 0;
                var completeLogFile = new byte[fileSize];
                foreach (var currentByte in alarmProcedureDataList)
                {
                    Log.Debug("Retrieved [{0}] bytes", currentByte.Length);
                    // totalBytes is the running write offset; chunks totalling more than fileSize
                    // make Array.Copy throw.
                    Array.Copy(currentByte, 0, completeLogFile, totalBytes, currentByte.Length);
                    totalBytes += currentByte.Length;
                    Log.Debug("Total bytes retrieved [{0}]", totalBytes);

                    // Skips the division for an empty file. Otherwise, e.g. 512 of 2048 bytes
                    // received gives progress 25.
                    if (fileSize != 0)
                    {
                        PostProgress(100 * totalBytes / fileSize);
                    }
                }
                // Set before the cancel check, so the data is available even when the result
                // reports cancelled.
                AlarmProcedureData = completeLogFile;

                Log.Debug("End - AsyncTaskWorker DownloadAlarmProcedureTask");
                if (!IsCancelPending)
                {
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
            }
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }
}
