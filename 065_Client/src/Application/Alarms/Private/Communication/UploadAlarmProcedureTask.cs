/*
 * Uploads a local file as a new alarm procedure. The task opens the file and streams it to the
 * server with FileTransfer, which returns a Guid for the uploaded data. That Guid and the given
 * file name are then sent to the facade's SaveAlarmProcedure, and the returned dto is stored in
 * Result. Progress comes through OnProgressCallback, which scales the bytes sent against the file
 * length captured before the upload. Security, access and IO errors on the file are returned as
 * the completion error rather than thrown, and cancellation is switched off for this task.
 */
using System;
using System.IO;
using System.Security;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Modules.Progress;
using Client.Common.FileTransferring;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private.Communication
{
    public class UploadAlarmProcedureTask : AsyncTask
    {
        #region Private members

        private readonly string fileName;
        private readonly string filePath;
        /// <summary>
        /// Written in the worker before uploading so the progress callback has a divisor.
        /// </summary>
        private long dataByteSize;

        #endregion

        #region Constructor

        internal UploadAlarmProcedureTask(IRemoteServer remoteServer, string fileName, string filePath) : base(remoteServer)
        {
            EstimatedDuration = TimeSpan.MaxValue;
            this.fileName = fileName;
            this.filePath = filePath;

            // Cancellation is not offered, so an upload and save, once started, run to the end.
            IsCancelSupported = false;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Null until a successful save.
        /// </summary>
        public AlarmProcedureDto Result { get; set; }

        #endregion

        #region AsyncTask implementation

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (var facadeHelper = RemoteServer.GetFacade<IAlarmFacade>())
            {
                PostProgress(0);

                try
                {
                    using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        // Stored before UploadFile starts so the first progress callback already
                        // has the total.
                        dataByteSize = stream.Length;
                        var guid = FileTransfer.UploadFile(RemoteServer, stream, OnProgressCallback, null);
                        var configuration = new AlarmProcedureConfigurationDto
                        {
                            DataGuid = guid,
                            FileName = fileName
                        };

                        Result = facadeHelper.Service.SaveAlarmProcedure(configuration);
                    }
                }
                catch (SecurityException exception)
                {
                    return new AsyncTaskCompletedEventArgs(exception, false, this);
                }
                catch (UnauthorizedAccessException exception)
                {
                    return new AsyncTaskCompletedEventArgs(exception, false, this);
                }
                catch (IOException exception)
                {
                    return new AsyncTaskCompletedEventArgs(exception, false, this);
                }

                if (!IsCancelPending)
                {
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
            }
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }

        /// <summary>
        /// Turns bytes sent into a percentage with long arithmetic, e.g. 300 of 1200 bytes gives
        /// 25. An empty file posts nothing.
        /// </summary>
        private void OnProgressCallback(object state, long byteCount)
        {
            if (dataByteSize != 0)
            {
                var progress = (int)((100 * byteCount) / dataByteSize);
                PostProgress(progress);
            }
        }

        #endregion
    }
}
