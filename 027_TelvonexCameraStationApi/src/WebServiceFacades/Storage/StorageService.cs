/*
 * Holds the shared state and helpers of the per-call storage web service split across this class's
 * parts. The constructor stores its dependencies; several are Lazy and resolved on first access
 * through the private properties, so a call resolves only the services it uses. Helpers parse
 * tokens into recording and camera ids, turn filters into search criteria, camera lists or
 * recording-id lists, build recording source descriptions and write audit entries. The session
 * wrappers turn UnauthorizedAccessException from the remoting service into UnauthorizedAccess
 * faults, while some operations call the remoting service directly and do not get this conversion.
 */
using Telvonex.CameraStationApi.Components;
using Telvonex.CameraStationApi.Utility;
using Telvonex.CameraStationApi.WebServiceFacades.Error;
using Telvonex.CameraStationApi.WebServiceFacades.Storage.Helper;
using Castle.Core;
using Server.Common.LogHandling.AnyRole;
using Server.Common.LogHandling.AnyRole.Data;
using Server.Common.Transactions;
using Server.DeviceHandling.MaintenanceMode;
using Server.Video.CameraCore;
using Server.Video.CameraCore.Private.Adapters.Persistence;
using Server.Video.CameraLicenses;
using Server.Video.Recording;
using Server.Video.Recording.Private.Adapters.Persistence;
using Server.Video.StorageManagement;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using Telvonex.CameraStationApi.Storage;
using Telvonex.CameraStationApi.WebServiceFacades.Common;
using Telvonex.Core.Contracts;
using CA.Core;
using Server.Common.AdvancedConfiguration;
using Server.Common.DatabaseHandling;
using Server.Common.UserHandling;
using Server.Common.Remoting;
using Server.DeviceHandling.Connectivity;

namespace Telvonex.CameraStationApi.WebServiceFacades.Storage
{
    /// <summary>
    /// Implementation of the storage webservice
    /// </summary>
    [Transient]
    [ServiceBehavior(
        Name = "Storage",
        IncludeExceptionDetailInFaults = false,
        Namespace = "http://www.telvonex.com/webservice",
        InstanceContextMode = InstanceContextMode.PerCall
        )]
    public partial class StorageService :
        WebServiceFacade,
        StorageBasic,
        StoragePlayback,
        StorageScheduler
    {
        private readonly IAcsUserService userService;
        /// <summary>
        /// The Lazy dependencies are read only through the matching private properties below, which
        /// resolve them on first access.
        /// </summary>
        private readonly Lazy<ICameraRecordingStorageService> cameraRecordingStorageService;
        private readonly Lazy<IRecordingService> recordingService;
        private readonly Lazy<MediaServer.Services.IMediaServerService> rtspOverHttpService;
        private readonly Lazy<IExternalRecorderService> externalRecorderService;
        private readonly Lazy<IDeviceMaintenanceService> deviceMaintenanceService;
        private readonly Lazy<ICameraCoreService> cameraCoreService;
        private readonly ILoggerService loggerService;
        private readonly IRecordingRepository recordingRepository;
        private readonly ICameraLicenseService cameraLicenseService;
        private readonly IRemotingService remotingService;
        private readonly IStorageService serverStorageService;
        private readonly IAdvancedServerSettingsService advancedServerSettingsService;
        private readonly IDatabase database;
        private readonly CA.Core.FeatureToggling.IDevelopmentFeatures developmentFeatures;

        /// <summary>
        /// Description given to the bookmarks AddLock writes.
        /// </summary>
        private const string SdkBookmarkDescription = "Locked recording";

        public StorageService(
            IAcsUserService userService,
            ICameraLicenseService cameraLicenseService,
            ILoggerService loggerService,
            IRemotingService remotingService,
            IStorageService serverStorageService,
            IRecordingRepository recordingRepository,
            IAdvancedServerSettingsService advancedServerSettingsService,
            IDatabase database,
            CA.Core.FeatureToggling.IDevelopmentFeatures developmentFeatures,
            Lazy<ICameraRecordingStorageService> cameraRecordingStorageService,
            Lazy<IRecordingService> recordingService,
            Lazy<MediaServer.Services.IMediaServerService> rtspOverHttpService,
            Lazy<IExternalRecorderService> externalRecorderService,
            Lazy<IDeviceMaintenanceService> deviceMaintenanceService,
            Lazy<ICameraCoreService> cameraCoreService
            )
        {
            this.userService = userService;
            this.cameraLicenseService = cameraLicenseService;
            this.loggerService = loggerService;
            this.remotingService = remotingService;
            this.serverStorageService = serverStorageService;
            this.database = database;
            this.developmentFeatures = developmentFeatures;

            this.cameraRecordingStorageService = cameraRecordingStorageService;
            this.recordingService = recordingService;
            this.rtspOverHttpService = rtspOverHttpService;
            this.externalRecorderService = externalRecorderService;
            this.deviceMaintenanceService = deviceMaintenanceService;
            this.recordingRepository = recordingRepository;
            this.advancedServerSettingsService = advancedServerSettingsService;
            this.cameraCoreService = cameraCoreService;

            // Default of 15 seconds; the public setter allows it to be changed.
            WebServiceTimeout = TimeSpan.FromSeconds(15);
        }

        public TimeSpan WebServiceTimeout { get; set; }

        public override string ComponentName => "Storage";

        private IStorageService ServerStorageService => serverStorageService;

        private ICameraRecordingStorageService CameraRecordingStorageService => cameraRecordingStorageService.Value;

        private IRecordingService RecordingService => recordingService.Value;

        private ICameraCoreService CameraCoreService => cameraCoreService.Value;

        private MediaServer.Services.IMediaServerService RtspOverHttpService => rtspOverHttpService.Value;

        private IExternalRecorderService ExternalRecorderService => externalRecorderService.Value;

        private IDeviceMaintenanceService DeviceMaintenanceService => deviceMaintenanceService.Value;


        /// <summary>
        /// "00:05" parses as hours and minutes, so open and close timeouts are five minutes and the
        /// inactivity timeout is one minute.
        /// </summary>
        public override BindingOptions GetBindingOptions()
        {
            var options = base.GetBindingOptions();
            options.OpenTimeout = TimeSpan.Parse("00:05", CultureInfo.InvariantCulture);
            options.CloseTimeout = TimeSpan.Parse("00:05", CultureInfo.InvariantCulture);
            options.InactivityTimeout = TimeSpan.Parse("00:01", CultureInfo.InvariantCulture);
            return options;
        }

        #region Helper methods

        /// <summary>
        /// "42" gives recording id 42; a token NumberParsing cannot read as an integer, such as ""
        /// or "4x", fails with InvalidRecordingToken.
        /// </summary>
        internal RecordingId GetRecordingId(string recordingToken)
        {
            var maybeRecordingId = NumberParsing.TryParseInt(recordingToken);

            if (!maybeRecordingId.HasValue)
                throw CameraStationFaultException.InvalidRecordingToken("Recording token format is wrong:" + recordingToken);

            return (RecordingId)maybeRecordingId.Value;
        }

        /// <summary>
        /// Resolves the token to a recording id and returns the first sequence overlapping that
        /// recording; when there is none it fails with InternalDeviceError.
        /// </summary>
        internal SequenceVO GetSequenceVO(string recordingToken, ILegacyReadSession session) 
        {
            var recordingId = GetRecordingId(recordingToken);
            return recordingRepository.TryGetFirstOverlappingSequence(recordingId, session) ?? 
                throw CameraStationFaultException.InternalDeviceError("Recording sequence was not found for: " + recordingToken);
        }


        /// <summary>
        /// Static so the static filter helpers can use it; "7" reads camera 7, and both an
        /// unparsable token and an unknown id fail with InvalidCameraToken.
        /// </summary>
        internal static CameraVO GetCameraVO(ILegacyReadSession session, string token)
        {
            var cameraId = NumberParsing.TryParseInt(token);
            if (!cameraId.HasValue)
                throw CameraStationFaultException.InvalidCameraToken("Camera token string was in wrong format:" + token);

            var camera = session.Read<CameraVO>(cameraId.Value);
            if (camera == null)
                throw CameraStationFaultException.InvalidCameraToken("No camera found with id: " + cameraId);

            return camera;
        }

        /// <summary>
        /// Accepts SourceToken, NewerThan and OlderThan operands; a repeated time operand
        /// overwrites the earlier one, and times are parsed with the invariant culture.
        /// </summary>
        private static SearchCriteria GetSearchCriteria(
            ILegacyReadSession legacySession,
            Telvonex.CameraStationApi.Storage.Filter filter
            )
        {
            if (filter == null) throw CameraStationFaultException.InvalidFilterOperand("Filter is empty. Add source token");

            if (filter.IncludeFunctions == null)
                throw CameraStationFaultException.InvalidFilterOperand("Filter contain no IncludeFunctions.");

            if (filter.IncludeFunctions.Length == 0)
                throw CameraStationFaultException.InvalidFilterOperand("Filter contain no IncludeFunctions.");

            IList<CameraReference> cameraVOs = new List<CameraReference>();
            // Without NewerThan or OlderThan the range stays open at DateTime.MinValue or
            // DateTime.MaxValue.
            var startTime = DateTime.MinValue;
            var endTime = DateTime.MaxValue;

            foreach (var myType in filter.IncludeFunctions)
            {
                switch (myType.Operand)
                {
                    case FilterOperand.SourceToken:
                        var cameraVO = GetCameraVO(legacySession, myType.Value);
                        cameraVOs.Add(new CameraReference(cameraVO));
                        break;
                    case FilterOperand.NewerThan:
                        startTime = DateTime.Parse(myType.Value, CultureInfo.InvariantCulture);
                        break;
                    case FilterOperand.OlderThan:
                        endTime = DateTime.Parse(myType.Value, CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw CameraStationFaultException.InvalidFilterOperand("Filter contain a not configured operand.");
                }
            }

            // Time operands alone are not enough; at least one SourceToken is required.
            if (cameraVOs.Count < 1)
                throw CameraStationFaultException.InvalidFilterOperation("Filter does not contain valid cameras.");

            return new SearchCriteria(startTime, endTime, cameraVOs);
        }

        /// <summary>
        /// External is always true; MaximumRecordingAge is the text of KeepTime, "0" when KeepTime
        /// has no value, and left unset when there is no recording configuration.
        /// </summary>
        private Telvonex.CameraStationApi.Storage.RecordingSource ToRecordingSource(ILegacyReadSession session, CameraVO camera)
        {
            if (camera == null)
                throw new FaultException("camera is null");

            var recordingSource = new Telvonex.CameraStationApi.Storage.RecordingSource
            {
                token = camera.Id.ToString(CultureInfo.InvariantCulture),
                Name = camera.Name,
                External =  true,
            };

            var recordingConfig = CameraRecordingStorageService.GetCameraConfigurationVO(session, camera);
            if (recordingConfig != null)
            {
                recordingSource.MaximumRecordingAge = recordingConfig.KeepTime.HasValue
                    ? recordingConfig.KeepTime.Value.ToString()
                    : "0";
            }

            recordingSource.StatusSpecified = true;
            // A disabled camera is Disabled; an enabled camera with an external start requested is
            // RecordingOngoing; any other enabled camera is Enabled.
            if (camera.IsEnabled)
            {
                if (ExternalRecorderService.HasRequestedStart(new ValueObjectReference<CameraVO>(camera)))
                    recordingSource.Status = RecordingSourceStatus.RecordingOngoing;
                else
                    recordingSource.Status = RecordingSourceStatus.Enabled;
            }
            else
            {
                recordingSource.Status = RecordingSourceStatus.Disabled;
            }

            // SourceAddress is the device address and HTTP port joined as "address:port".
            recordingSource.SourceAddress = string.Format(CultureInfo.InvariantCulture, "{0}:{1}",
                DeviceConnectionLegacy.GetAddressFromDeviceVO(camera.Device), camera.Device.HttpPort);

            return recordingSource;
        }

        /// <summary>
        /// Fetches the camera from the core service on every call, so listings make one lookup per
        /// camera.
        /// </summary>
        private bool IsVapix(CameraId cameraId) => CameraCoreService.GetCamera(cameraId).ApiMode == Telvonex.Net.ApiMode.VAPIX;

        private void AddUserTriggedEntry(WindowsClientApi.Common.LogHandling.Dtos.DetailedLogType detailedLogType, WindowsClientApi.Common.LogHandling.Dtos.LogCategoryType category, RemoteSessionInfo remoteSession, params object[] args)
        {
            // The audit task is not awaited; FailOnFaulted is applied to it and the caller
            // continues at once.
            loggerService.AddAuditAsync(remoteSession, detailedLogType, category, GetLogKeyValues(args)).FailOnFaulted();
        }

        /// <summary>
        /// Arguments alternate a LogKey and a non-null string value, so the list must have an even
        /// count; (Name, "Door", StartDate, "...") gives two log values.
        /// </summary>
        private static IEnumerable<LogValue> GetLogKeyValues(IList<object> args)
        {
            var keyValues = new List<LogValue>();
            for (int i = 0; i < args.Count; i += 2)
            {
                Asserter.Requires(args[i + 1] != null);
                keyValues.Add(new LogValue((LogEntryKey)(WindowsClientApi.Common.LogHandling.Dtos.LogKey)args[i], (string)args[i + 1]));
            }
            return keyValues;
        }

        /// <summary>
        /// Accepts only SourceToken operands; a null filter or null IncludeFunctions returns null,
        /// which ListSources treats as all cameras.
        /// </summary>
        private static IList<CameraVO> ToCameraVOList(ILegacyReadSession legacySession, Telvonex.CameraStationApi.Storage.Filter filter)
        {
            if (filter?.IncludeFunctions == null)
                return null;

            IList<CameraVO> cameraVOs = new List<CameraVO>();
            foreach (var myType in filter.IncludeFunctions)
            {
                if (myType.Operand != FilterOperand.SourceToken)
                    throw CameraStationFaultException.InvalidFilterOperand(
                        "The filter contain other than SourceToken type.");
                try
                {
                    cameraVOs.Add(GetCameraVO(legacySession, myType.Value));
                }
                catch (FaultException)
                {
                    throw;
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    throw CameraStationFaultException.InvalidFilterOperand("SourceToken id not valid.");
                }
            }
            return cameraVOs;
        }

        /// <summary>
        /// Accepts only RecordingToken operands, each of which must name an existing recording;
        /// duplicates are kept, so naming the same token twice lists its blocks twice.
        /// </summary>
        private IList<RecordingId> GetRecordingIds(Telvonex.CameraStationApi.Storage.Filter filter, ILegacyReadSession session)
        {
            if (filter.IncludeFunctions == null)
                throw CameraStationFaultException.InvalidFilterOperand("Filter contain no IncludeFunctions.");

            if (filter.IncludeFunctions.Length == 0)
                throw CameraStationFaultException.InvalidFilterOperand("Filter contain no IncludeFunctions.");

            var recordingIds = new List<RecordingId>();

            foreach (var myType in filter.IncludeFunctions)
            {
                if (myType.Operand != FilterOperand.RecordingToken)
                    throw CameraStationFaultException.InvalidFilterOperand(
                        "The filter contain other than RecordingToken type.");
                try
                {
                    var value = myType.Value.ToString(CultureInfo.InvariantCulture);
                    var recordingId = GetRecordingId(value);
                    var recording = recordingRepository.TryGetRecording(recordingId, session);

                    if (recording == null)
                        throw CameraStationFaultException.InvalidRecordingToken("Not a valid recording id:" + value);

                    recordingIds.Add(recordingId);
                }
                catch (FaultException)
                {
                    // Faults, such as those raised above for bad or unknown tokens, pass through
                    // unchanged; other non-fatal exceptions become InvalidRecordingToken.
                    throw;
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    throw CameraStationFaultException.InvalidRecordingToken("RecordingToken id not valid.");
                }
            }

            return recordingIds;
        }
        
        /// <summary>
        /// Turns the remoting service's UnauthorizedAccessException into an UnauthorizedAccess
        /// fault so the web client receives a typed fault.
        /// </summary>
        private RemoteSessionInfo GetCurrentSessionInfoOrThrow()
        {
            try
            {
                return remotingService.GetCurrentSessionInfoOrThrow();
            }
            catch (UnauthorizedAccessException)
            {
                throw CameraStationFaultException.UnauthorizedAccess("No session could be found.");
            }
        }

        /// <summary>
        /// Same conversion as above for the session identity.
        /// </summary>
        private SessionIdentity GetCurrentSessionIdentityOrThrow()
        {
            try
            {
                return remotingService.GetCurrentSessionIdentityOrThrow();
            }
            catch (UnauthorizedAccessException)
            {
                throw CameraStationFaultException.UnauthorizedAccess("No session could be found.");
            }
        }
        #endregion
    }
}
