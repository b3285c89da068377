/*
 * Serves the scheduler part of the storage web service, where source configuration and schedule
 * operations always throw OperationNotImplemented and only external recording is supported.
 * StartRecording checks privileges, maintenance state and an already requested start inside one
 * transaction, writes an audit entry, starts recording and commits, then polls outside the
 * transaction for the recording the start produced. A non-zero duration starts a background thread
 * that sleeps and then calls InternalStopRecording, which skips the toggle and permission checks
 * that StopRecording applies. Recording tokens returned here are recording ids as text, and both
 * stop paths map them back to a sequence through GetSequenceVO.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Telvonex.CameraStationApi.WebServiceFacades.Common;
using Telvonex.CameraStationApi.WebServiceFacades.Error;
using CA.Core.FeatureToggling;
using Server.Common.DatabaseHandling;
using Server.Common.Remoting;
using Server.Common.Transactions;
using Server.Video.CameraCore;
using Server.Video.CameraCore.Private.Adapters.Persistence;
using Server.Video.Recording;
using Server.Video.Recording.Private.Adapters.Persistence;
using Server.Video.Recording.TimeUtility;
using System.Xml;
using Telvonex.Core.Logging;
using DetailedLogType = WindowsClientApi.Common.LogHandling.Dtos.DetailedLogType;
using Telvonex.Core.Contracts;
using System.Globalization;
using Telvonex.CameraStationApi.Utility;

namespace Telvonex.CameraStationApi.WebServiceFacades.Storage
{
    /// <summary>
    /// Implementation of the storage webservice
    /// </summary>
    public partial class StorageService
    {
        #region Scheduler implementation

        /// <summary>
        /// This and the six source configuration and schedule operations below always throw
        /// OperationNotImplemented, with no toggle or session check.
        /// </summary>
        public virtual Telvonex.CameraStationApi.Storage.RecordingSourceConfiguration CreateSourceConfiguration(string SourceToken, ref Telvonex.CameraStationApi.Storage.RecordingSource RecordingSource)
        {
            throw CameraStationFaultException.OperationNotImplemented("CreateSourceConfiguration not implemented");
        }

        public virtual void SetSourceConfiguration(Telvonex.CameraStationApi.Storage.RecordingSourceConfiguration SourceConfiguration)
        {
            throw CameraStationFaultException.OperationNotImplemented("SetSourceConfiguration not implemented");
        }

        public virtual Telvonex.CameraStationApi.Storage.RecordingSourceConfiguration GetSourceConfiguration(string SourceConfigurationToken)
        {
            throw CameraStationFaultException.OperationNotImplemented("GetSourceConfiguration not implemented");
        }

        public virtual Telvonex.CameraStationApi.Storage.RecordingSourceConfigurationList ListSourceConfigurations(Telvonex.CameraStationApi.Storage.Filter Filter, int Skip, int Take)
        {
            throw CameraStationFaultException.OperationNotImplemented("ListSourceConfigurations not implemented");
        }

        public virtual void DeleteSourceConfiguration(string SourceConfigurationToken)
        {
            throw CameraStationFaultException.OperationNotImplemented("DeleteSourceConfiguration not implemented");
        }

        public virtual void SetRecordingSchedule(Telvonex.CameraStationApi.Storage.RecordingSchedule RecordingSchedule)
        {
            throw CameraStationFaultException.OperationNotImplemented("SetRecordingSchedule not implemented");
        }

        public virtual Telvonex.CameraStationApi.Storage.RecordingSchedule GetRecordingSchedule(string SourceConfigurationToken)
        {
            throw CameraStationFaultException.OperationNotImplemented("GetRecordingSchedule not implemented");
        }

        /// <throws cref="FaultException{CameraStationFaultException}"></throws>
        /// <throws cref="CameraStationFaultException.CameraNotAccessable"></throws>
        /// <throws cref="CameraStationFaultException.InvalidSourceConfiguration"></throws>
        /// <throws cref="CameraStationFaultException.InternalDeviceError"></throws>
        public virtual void StartRecording(ref string RecordingToken, string SourceConfigurationToken, string Duration)
        {
            developmentFeatures.SdkStorageSchedulerEnabled.ThrowIfFeatureToggled();
            Log.Info("Start external - begin");

            // The private wrappers turn a missing session into an UnauthorizedAccess fault before
            // the transaction opens.
            var sessionIdentity = GetCurrentSessionIdentityOrThrow();
            var remoteSession = GetCurrentSessionInfoOrThrow();
            TimeSpan duration;

            CameraId cameraId;
            DateTime startTime;
            DateTime endTime;

            using (var session = database.Legacy.BeginTransaction())
            {
                CameraVO cameraVO;
                try
                {
                    // The source configuration token is a plain camera id; any FaultException from
                    // GetCameraVO, such as an unparsable or unknown id, is reported as
                    // InvalidSourceConfiguration.
                    cameraVO = GetCameraVO(session, SourceConfigurationToken);
                }
                catch (FaultException ex)
                {
                    throw CameraStationFaultException.InvalidSourceConfiguration(ex.Message);
                }

                var valueObjectRef = new ValueObjectReference<CameraVO>(cameraVO);
                cameraId = (CameraId)cameraVO.Id;

                var privileges = userService.GetCameraPrivileges(cameraId, sessionIdentity);
                // Both general camera access and manual recording access are required.
                if (!privileges.HasAccess || !privileges.HasManualRecordingAccess)
                {
                    throw CameraStationFaultException.InternalDeviceError("No access privileges to this camera.");
                }

                if (!DeviceMaintenanceService.IsReadyToUse(cameraVO))
                {
                    throw CameraStationFaultException.InternalDeviceError("Camera is not online or in maintenance.");
                }

                // A camera whose external start is already requested is rejected, so a second
                // StartRecording on it fails instead of starting another recording.
                if (ExternalRecorderService.HasRequestedStart(valueObjectRef))
                {
                    throw CameraStationFaultException.RecordingInProgress("Unable to lock an ongoing recording.");
                }

                try
                {
                    // Duration is an xsd:duration, so "PT30S" means 30 seconds; "PT0S" means the
                    // recording runs until StopRecording is called.
                    duration = XmlConvert.ToTimeSpan(Duration);
                }
                catch (FormatException)
                {
                    throw CameraStationFaultException.InternalDeviceError("Duration has wrong format: "+ Duration);
                }

                // A negative value such as "-PT5S" parses but is rejected with the same message.
                if (duration < TimeSpan.Zero)
                {
                    throw CameraStationFaultException.InternalDeviceError("Duration has wrong format: "+ Duration);
                }

                // An empty camera name falls back to the camera id as invariant text.
                var name = string.IsNullOrEmpty(cameraVO.Name)
                    ? cameraVO.Id.ToString(CultureInfo.InvariantCulture)
                    : cameraVO.Name;

                // The audit entry is written before the start is attempted, so it is not undone
                // when the start fails.
                AddUserTriggedEntry(DetailedLogType.RecordingManuallyStarted,
                    WindowsClientApi.Common.LogHandling.Dtos.LogCategoryType.Recordings,
                    remoteSession,
                    WindowsClientApi.Common.LogHandling.Dtos.LogKey.Name, name);

                ValueObjectReference<SequenceVO> sequenceRef;
                try
                {
                    sequenceRef = ExternalRecorderService.Start(session, valueObjectRef, wasImmediateRecordingStopped: false);
                }
                catch (RecordingException e)
                {
                    throw CameraStationFaultException.InternalDeviceError("Could not start recording. " + e.Message);
                }

                // The sequence start and stop times identify the recording that is looked up after
                // the commit.
                var sequence = sequenceRef.GetValueObject(session);
                if (sequence == null)
                {
                    throw CameraStationFaultException.InternalDeviceError("Could not start recording.");
                }

                startTime = sequence.StartTime;
                endTime = sequence.StopTime;
                // TryGetRecordingToken opens its own read sessions, so it runs only after this
                // commit.
                database.Legacy.Commit(session);
            }

            // The token is an empty string when no overlapping recording appears within the
            // polling attempts.
            RecordingToken = TryGetRecordingToken(cameraId, startTime, endTime);

            // If a duration was provided 
            if (duration != TimeSpan.Zero)
            {
                // A ref parameter cannot be captured by a lambda, so take a copy.
                var recordingTokenCopy = RecordingToken;

                // Start a new thread to sleep for the duration and then stop the external recording.
                var thread = new Thread(() => { SendStopRecording(recordingTokenCopy, duration); });
                // The thread name combines the managed thread id and the recording token.
                thread.Name = thread.ManagedThreadId + "_SendStopRecording_" + recordingTokenCopy;
                // As a background thread it does not keep the process alive, so a pending timed
                // stop is lost if the process exits first.
                thread.IsBackground = true;
                thread.Start();
            }

            Log.Info("Start external - end");
        }


        /// <throws cref="FaultException{CameraStationFaultException}"></throws>
        /// <throws cref="CameraStationFaultException.InternalDeviceError"></throws>
        public virtual void StopRecording(string RecordingToken)
        {
            // Stops the external recording of the camera behind the recording token, with the same
            // toggle, session and privilege checks as StartRecording.
            developmentFeatures.SdkStorageSchedulerEnabled.ThrowIfFeatureToggled();
            Log.Info("Stop external - begin");

            var sessionIdentity = GetCurrentSessionIdentityOrThrow();
            var remoteSession = GetCurrentSessionInfoOrThrow();
            using (var session = database.Legacy.BeginTransaction())
            {
                // A non-numeric token fails with InvalidRecordingToken and a recording without a
                // sequence with InternalDeviceError.
                var seqVo = GetSequenceVO(RecordingToken, session);

                var cameraVO = session.TryRead<CameraVO>(seqVo.CameraRef);
                var privileges = userService.GetCameraPrivileges((CameraId)cameraVO.Id, sessionIdentity);
                if (!privileges.HasAccess || !privileges.HasManualRecordingAccess)
                {
                    throw CameraStationFaultException.InternalDeviceError("No access privileges to this camera.");
                }

                var name = string.IsNullOrEmpty(cameraVO.Name)
                    ? cameraVO.Id.ToString(CultureInfo.InvariantCulture)
                    : cameraVO.Name;

                AddUserTriggedEntry(DetailedLogType.RecordingManuallyStopped,
                    WindowsClientApi.Common.LogHandling.Dtos.LogCategoryType.Recordings,
                    remoteSession,
                    WindowsClientApi.Common.LogHandling.Dtos.LogKey.Name, name);

                try
                {
                    // The stop targets the camera, not the specific recording named by the token.
                    ExternalRecorderService.Stop(session,
                        new ValueObjectReference<CameraVO>(cameraVO));
                }
                catch (RecordingException e)
                {
                    Log.Error("RecordingException " + e);
                    throw CameraStationFaultException.InternalDeviceError("Could not stop recording. " + e.Message);
                }

                database.Legacy.Commit(session);
            }

            Log.Info("Stop external - end");
        }

        /// <summary>
        /// Will do a sleep for the duration, and then stop the external recording.
        /// Helper function for a new thread.
        /// </summary>
        /// <param name="duration">How long to sleep</param>
        /// <param name="recordingToken">Recording id for which we are waiting to stop</param>
        private void SendStopRecording(string recordingToken, TimeSpan duration)
        {
            Log.Debug("Stop external recording; sleep for {0}", duration.ToString());
            // Thread.Sleep accepts at most int.MaxValue milliseconds, about 24.86 days, so longer
            // durations are slept in chunks: 30 days becomes one chunk of about 24.86 days and one
            // of about 5.14 days.
            var maxStep = TimeSpan.FromMilliseconds(int.MaxValue);
            var remaining = duration;
            while (remaining > TimeSpan.Zero)
            {
                var step = remaining > maxStep ? maxStep : remaining;
                Thread.Sleep(step);
                remaining -= step;
            }

            // Only FaultException is caught here; non-fatal failures while stopping are already
            // logged and absorbed inside InternalStopRecording.
            try
            {
                InternalStopRecording(recordingToken);
            }
            catch (FaultException)
            {
                Log.Error("Could not stop recording with id {0}.", recordingToken);
            }
        }

        /// <summary>
        /// Stop a recording on the server side. Helper method to bypass feature test.
        /// </summary>
        /// <param name="recordingToken">The recording to stop.</param>
        /// <throws cref="FaultException{CameraStationFaultException}"></throws>
        /// <throws cref="CameraStationFaultException.InternalDeviceError"></throws>
        private void InternalStopRecording(string recordingToken)
        {
            // Performs no toggle, session or privilege check; StartRecording made those checks
            // before scheduling this stop.
            Log.Info("Stop timed external - begin");

            using (var session = database.Legacy.BeginTransaction())
            {
                var seqVo = GetSequenceVO(recordingToken, session);
                
                // A non-fatal failure reading the camera or stopping returns early, leaving the
                // transaction uncommitted.
                try
                {
                    var cameraVO = session.Read<CameraVO>(seqVo.CameraRef, true);

                    ExternalRecorderService.Stop(session,
                        new ValueObjectReference<CameraVO>(cameraVO));
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Error($"Unknown Exception caught when stopping a timed ongoing recording: {e}");
                    return;
                }

                database.Legacy.Commit(session);
            }

            Log.Info("Stop timed external - end");
        }

        /// <summary>
        /// Polls up to five times, sleeping 200 ms before each try, so it waits about one second at
        /// most; the first recording of the camera overlapping the sequence interval supplies the
        /// token, and an empty string is returned when none is found.
        /// </summary>
        private string TryGetRecordingToken(CameraId cameraId, DateTime startTime, DateTime endTime)
        {
            var recordingToken = string.Empty;
            const int maxAttempts = 5;

            for (int attempt = 0; attempt < maxAttempts; attempt++)
            {
                Thread.Sleep(200);

                using (var session = database.Legacy.BeginReadSession())
                {
                    var recording = recordingRepository
                        .GetOverlappingRecordings(cameraId, new TimeInterval(startTime, endTime), session)
                        .FirstOrDefault();

                    if (recording != null)
                    {
                        recordingToken = ((int)recording.RecordingId).ToString(CultureInfo.InvariantCulture);
                        break;
                    }
                }
            }

            return recordingToken;
        }
        #endregion
    }
}
