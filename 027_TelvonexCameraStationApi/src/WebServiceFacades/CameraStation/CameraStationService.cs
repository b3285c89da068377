/*
 * Defines the CameraStation web service class, which implements six service contracts: camera,
 * device, event, media configuration, media storage and PTZ. WCF creates a new instance for each
 * call, and the constructor only stores the injected services. Many of them are Lazy and are
 * resolved on first use through the private properties. The shared helpers here turn numeric
 * string tokens into recordings and cameras, convert cameras to the contract type, decide whether
 * a camera or device uses the VAPIX API, write audit entries from key-value pairs, and turn a
 * missing session into an UnauthorizedAccess fault.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using Telvonex.CameraStationApi.Components;
using Telvonex.CameraStationApi.WebServiceFacades.Common;
using Telvonex.CameraStationApi.WebServiceFacades.Error;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.Net;
using Castle.Core;
using CA.Core;
using CA.Core.FeatureToggling;
using CA.Core.Net;
using CA.Core.Text;
using CA.Core.Threading;
using JetBrains.Annotations;
using MediaServer;
using MediaServer.Services;
using Server.Common.AlarmHandling;
using Server.Common.DatabaseHandling;
using Server.Common.FileSystem;
using Server.Common.LogHandling.AnyRole;
using Server.Common.LogHandling.AnyRole.Data;
using Server.Common.Remoting;
using Server.Common.ServerManagement.AnyRole.Data;
using Server.Common.TimeHandling;
using Server.Common.Transactions;
using Server.Common.UserHandling;
using Server.DeviceHandling.Connectivity;
using Server.DeviceHandling.DeviceCore;
using Server.DeviceHandling.DeviceCore.Private.Adapters.Persistence;
using Server.DeviceHandling.DeviceDiscovery;
using Server.DeviceHandling.IO;
using Server.DeviceHandling.IO.Private.PortConfiguration.Adapters.Persistence;
using Server.DeviceHandling.MaintenanceMode;
using Server.DeviceHandling.NetworkStatusMonitoring;
using Server.Services.RuleHandling;
using Server.Services.RuleHandling.Records;
using Server.Services.Views;
using Server.Streaming.MediaStreamingClient;
using Server.Video.Audio.Private.Adapters.Persistence;
using Server.Video.Bookmarks;
using Server.Video.Bookmarks.Private.Adapters.Persistence;
using Server.Video.CameraCore;
using Server.Video.CameraCore.Private.Adapters.Persistence;
using Server.Video.CameraCore.VideoViews;
using Server.Video.CameraLicenses;
using Server.Video.Recording;
using Server.Video.Recording.Export;
using Server.Video.Recording.Private.Adapters.Persistence;
using Server.Video.Recording.TimeUtility;
using Server.Video.StorageManagement;
using Server.Video.StorageManagement.Data;
using Server.Video.StorageManagement.StorageIdentification;
using Server.Video.StorageManagement.StorageIdentification.Data;
using Server.Video.Ptz;
using Server.Video.Ptz.Private.Adapters.Persistence;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.IO;
using WindowsClientApi.Services.RuleHandling.Triggers;
using ApiMode = Telvonex.Net.ApiMode;

namespace Telvonex.CameraStationApi.WebServiceFacades.CameraStation
{
    using CameraStation = Telvonex.CameraStationApi.CameraStation;

    [Transient]
    [ServiceBehavior(Name = "CameraStation",
    InstanceContextMode = InstanceContextMode.PerCall,
    IncludeExceptionDetailInFaults = false,
    Namespace = "http://www.telvonex.com/webservice")]
    public partial class CameraStationService : WebServiceFacade,
        CameraStation.CameraManagement,
        CameraStation.DeviceManagement,
        CameraStation.EventManagement,
        CameraStation.MediaConfiguration,
        CameraStation.MediaStorage,
        CameraStation.PtzControl
    {
        /// <summary>
        /// Name under which auto views are created for newly added cameras.
        /// </summary>
        private const string SplitViewDefaultName = "View";

        private readonly IStorageService storageService;
        private readonly ICameraRecordingConfigurationService cameraRecordingConfigurationService;
        private readonly IAcsUserService userService;
        private readonly ILoggerService loggerService;
        private readonly ICameraLicenseService cameraLicenseService;
        private readonly ICameraManagementService cameraManagementService;
        private readonly Lazy<IVapixVideoCapabilityService> vapixVideoCapabilityService;
        private readonly IRemotingService remotingService;
        private readonly IDatabase database;
        private readonly IPredefinedRecordingRuleSetupService predefinedRecordingRuleSetupService;
        private readonly IMediaProfileService mediaProfileService;
        private readonly IRuleConfigurationService ruleConfigurationService;
        private readonly Lazy<IDeviceMaintenanceService> deviceMaintenanceService;
        private readonly Lazy<INetworkStatusService> networkStatusService;
        private readonly Lazy<IExternalRecorderService> externalRecorderService;
        private readonly IMediaServerService mediaServerService;
        private readonly Lazy<IIOService> ioService;
        private readonly Lazy<IIOPortRepository> ioPortRepository;
        private readonly Lazy<IAlarmService> alarmService;
        private readonly Lazy<IRecordingExportService> recordingExportService;
        private readonly Lazy<IFileSystemService> fileSystemService;
        private readonly Lazy<IBookmarkService> bookmarkService;
        private readonly Lazy<IPtzService> ptzService;
        private readonly Lazy<ITimeService> timeService;
        private readonly IAutoViewService autoViewService;
        private readonly Lazy<IRuleRuntimeService> ruleRuntimeService;
        private readonly Lazy<IDeviceManagementService> deviceManagementService;
        private readonly IUpdateDeviceService updateDeviceService;
        private readonly ISingleDeviceDiscoveryService singleDeviceDiscoveryService;
        private readonly ICameraCoreService cameraCoreService;
        private readonly IDeviceCoreService deviceCoreService;
        private readonly ILogicalDriveInfoService logicalDriveInfoService;
        private readonly IDefaultCameraStorageService defaultCameraStorageService;
        private readonly IRecordingRepository recordingRepository;
        private readonly IDevelopmentFeatures developmentFeatures;

        /// <summary>
        /// Quality levels tried in order when choosing a camera's stream profile. Only LiveView is
        /// listed, so profiles at other levels are never chosen.
        /// </summary>
        private readonly IEnumerable<QualityLevel> liveViewQualityLevelPriorities = new[] { QualityLevel.LiveView };

        public CameraStationService(IStorageService storageService,
                                    ICameraRecordingConfigurationService cameraRecordingConfigurationService,
                                    IAcsUserService userService,
                                    ILoggerService loggerService,
                                    ICameraLicenseService cameraLicenseService,
                                    IRemotingService remotingService,
                                    IDatabase database,
                                    IPredefinedRecordingRuleSetupService predefinedRecordingRuleSetupService,
                                    IMediaProfileService mediaProfileService,
                                    IRuleConfigurationService ruleConfigurationService,
                                    Lazy<IDeviceMaintenanceService> deviceMaintenanceService,
                                    Lazy<INetworkStatusService> networkStatusService,
                                    Lazy<IExternalRecorderService> externalRecorderService,
                                    IMediaServerService mediaServerService,
                                    Lazy<IIOService> ioService,
                                    Lazy<IIOPortRepository> ioPortRepository,
                                    Lazy<IAlarmService> alarmService,
                                    Lazy<IRecordingExportService> recordingExportService,
                                    Lazy<IFileSystemService> fileSystemService,
                                    Lazy<IBookmarkService> bookmarkService,
                                    Lazy<IPtzService> ptzService,
                                    Lazy<ITimeService> timeService,
                                    IAutoViewService autoViewService,
                                    Lazy<IRuleRuntimeService> ruleRuntimeService,
                                    ICameraManagementService cameraManagementService,
                                    Lazy<IVapixVideoCapabilityService> vapixVideoCapabilityService,
                                    Lazy<IDeviceManagementService> deviceManagementService,
                                    IUpdateDeviceService updateDeviceService,
                                    ISingleDeviceDiscoveryService singleDeviceDiscoveryService,
                                    ICameraCoreService cameraCoreService,
                                    IDeviceCoreService deviceCoreService,
                                    ILogicalDriveInfoService logicalDriveInfoService,
                                    IDefaultCameraStorageService defaultCameraStorageService,
                                    IRecordingRepository recordingRepository,
                                    IDevelopmentFeatures developmentFeatures)
        {
            this.storageService = storageService;
            this.cameraRecordingConfigurationService = cameraRecordingConfigurationService;
            this.userService = userService;
            this.loggerService = loggerService;
            this.cameraLicenseService = cameraLicenseService;
            this.remotingService = remotingService;
            this.database = database;
            this.predefinedRecordingRuleSetupService = predefinedRecordingRuleSetupService;
            this.mediaProfileService = mediaProfileService;
            this.ruleConfigurationService = ruleConfigurationService;
            this.deviceMaintenanceService = deviceMaintenanceService;
            this.networkStatusService = networkStatusService;
            this.externalRecorderService = externalRecorderService;
            this.mediaServerService = mediaServerService;
            this.ioService = ioService;
            this.ioPortRepository = ioPortRepository;
            this.alarmService = alarmService;
            this.recordingExportService = recordingExportService;
            this.fileSystemService = fileSystemService;
            this.bookmarkService = bookmarkService;
            this.ptzService = ptzService;
            this.timeService = timeService;
            this.autoViewService = autoViewService;
            this.ruleRuntimeService = ruleRuntimeService;
            this.cameraManagementService = cameraManagementService;
            this.vapixVideoCapabilityService = vapixVideoCapabilityService;
            this.deviceManagementService = deviceManagementService;
            this.updateDeviceService = updateDeviceService;
            this.singleDeviceDiscoveryService = singleDeviceDiscoveryService;
            this.cameraCoreService = cameraCoreService;
            this.deviceCoreService = deviceCoreService;
            this.logicalDriveInfoService = logicalDriveInfoService;
            this.defaultCameraStorageService = defaultCameraStorageService;
            this.recordingRepository = recordingRepository;
            this.developmentFeatures = developmentFeatures;
            // The default timeout is 15 seconds; the property is public and can be changed after
            // construction.
            WebServiceTimeout = TimeSpan.FromSeconds(15);
        }

        public TimeSpan WebServiceTimeout { get; set; }

        public override string ComponentName => "CameraStation";

        private IDeviceMaintenanceService DeviceMaintenanceService => deviceMaintenanceService.Value;

        private IDeviceManagementService DeviceManagementService => deviceManagementService.Value;

        private INetworkStatusService NetworkStatusService => networkStatusService.Value;

        private IExternalRecorderService ExternalRecorderService => externalRecorderService.Value;

        private IMediaServerService MediaServerService => mediaServerService;

        private IIOService IOService => ioService.Value;

        private IIOPortRepository IOPortRepository => ioPortRepository.Value;

        private IAlarmService AlarmService => alarmService.Value;

        private IRecordingExportService RecordingExportService => recordingExportService.Value;

        private IFileSystemService FileSystemService => fileSystemService.Value;

        private IBookmarkService BookmarkService => bookmarkService.Value;

        private IPtzService PtzService => ptzService.Value;

        private ITimeService TimeService => timeService.Value;

        private IRuleRuntimeService RuleRuntimeService => ruleRuntimeService.Value;

        private IVapixVideoCapabilityService VapixVideoCapabilityService => vapixVideoCapabilityService.Value;

        /// <summary>
        /// Sets open and close timeouts to five minutes and inactivity to one minute;
        /// TimeSpan.Parse reads "00:05" as hours and minutes, so it means 5 minutes.
        /// </summary>
        public override BindingOptions GetBindingOptions()
        {
            var bindingOptions = base.GetBindingOptions();
            bindingOptions.OpenTimeout = TimeSpan.Parse("00:05", CultureInfo.InvariantCulture);
            bindingOptions.CloseTimeout = TimeSpan.Parse("00:05", CultureInfo.InvariantCulture);
            bindingOptions.InactivityTimeout = TimeSpan.Parse("00:01", CultureInfo.InvariantCulture);
            return bindingOptions;
        }

        /// <summary>
        /// Parses the recording token and loads the recording; an unknown id raises
        /// InvalidRecordingToken.
        /// </summary>
        internal RecordingRecord GetRecording([NotNull] string token, ILegacyReadSession session)
        {
            var recordingId = GetRecordingId(token);
            var recording = recordingRepository.TryGetRecording(recordingId, session);
            if (recording == null)
            {
                throw CameraStationFaultException.InvalidRecordingToken("Not a valid recording id: " + recordingId);
            }
            return recording;
        }

        /// <summary>
        /// Turns a token into a camera for most operations. An empty, non-numeric or unknown token
        /// raises InvalidCameraToken. It does no access check.
        /// </summary>
        internal static CameraVO GetCameraVO([NotNull] ILegacyReadSession session, string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                throw CameraStationFaultException.InvalidCameraToken("Camera token string was null or empty.");
            }
            var cameraId = token.TryParseInt();
            if (cameraId == null)
            {
                throw CameraStationFaultException.InvalidCameraToken("Camera token string was in wrong format.");
            }

            var camera = session.Read<CameraVO>((CameraId) cameraId.Value);
            if (camera == null)
            {
                throw CameraStationFaultException.InvalidCameraToken("No camera found with id: " + cameraId);
            }

            return camera;
        }

        /// <summary>
        /// Channel is the view index parsed from the VideoViewToken, and the serial number shown is
        /// the device's MAC address.
        /// </summary>
        private static CameraStation.Camera ToCamera([NotNull] CameraVO cameraVO)
        {
            if (cameraVO == null)
            {
                throw new FaultException("camera is null");
            }

            var channel = VapixVideoViewParser.GetVideoViewIndex(cameraVO.VideoViewToken);

            var converted = new CameraStation.Camera
            { 
                SourceToken = cameraVO.Id.ToString(CultureInfo.InvariantCulture),
                Name = cameraVO.Name,
                SerialNumber = cameraVO.Device.MacAddress,
                Address = DeviceConnectionLegacy.GetAddressFromDeviceVO(cameraVO.Device),
                Port = cameraVO.Device.HttpPort,
                Channel = channel
            };
            return converted;
        }

        /// <summary>
        /// Builds the same contract camera from an add result; address and port come from the new
        /// device's connection.
        /// </summary>
        private static CameraStation.Camera ToCamera([NotNull] AddCameraResult cameraResult)
        {
            if (cameraResult.Camera == null)
            {
                throw new FaultException("camera is null");
            }

            var camera = cameraResult.Camera;
            var device = cameraResult.Device;
            var channel = VapixVideoViewParser.GetVideoViewIndex(camera.VideoViewToken);

            var converted = new CameraStation.Camera
            {
                SourceToken = ((int) camera.CameraId).ToString(CultureInfo.InvariantCulture),
                Name = camera.Name,
                SerialNumber = device.MacAddress,
                Address = device.DeviceConnection.MainAddress,
                Port = device.DeviceConnection.HttpPort,
                Channel = channel
            };
            return converted;
        }

        /// <summary>
        /// A missing camera reference counts as non-VAPIX.
        /// </summary>
        private bool IsVapix(int? cameraRef)
        {
            if (!cameraRef.HasValue)
            {
                return false;
            }
            return IsVapix((CameraId) cameraRef.Value);
        }

        /// <summary>
        /// A camera that the core service does not know counts as non-VAPIX.
        /// </summary>
        private bool IsVapix(CameraId cameraId)
        {
            Camera camera;
            return cameraCoreService.TryGetCamera(cameraId, out camera) && camera.ApiMode == ApiMode.Vapix;
        }

        /// <summary>
        /// Blocks on the asynchronous device lookup and compares its API mode.
        /// </summary>
        private bool IsVapix(DeviceId deviceId)
        {
            var device = deviceCoreService.GetDeviceAsync(deviceId).Result;
            return device.ApiMode == ApiMode.Vapix;
        }

        /// <summary>
        /// args alternate LogKey and string value, for example (Parameter0, name, Parameter8,
        /// time). The audit task is not awaited.
        /// </summary>
        private void AddUserTriggeredEntry(DetailedLogType detailedLogType, LogCategoryType logCategoryType, RemoteSessionInfo remoteSession, params object[] args)
        {
            loggerService.AddAuditAsync(remoteSession, detailedLogType, logCategoryType, GetLogKeyValues(args)).FailOnFaulted();
        }

        /// <summary>
        /// Reads args in pairs. An odd count indexes past the end, and a null value fails the
        /// assertion.
        /// </summary>
        private static IEnumerable<LogValue> GetLogKeyValues(IList<object> args)
        {
            var values = new List<LogValue>();

            for (var index = 0; index < args.Count; index += 2)
            {
                Asserter.Requires(args[index + 1] != null);
                values.Add(new LogValue((LogKey) args[index], (string) args[index + 1]));
            }

            return values;
        }

        /// <summary>
        /// Returns null without filter entries. Each SourceToken entry must name an existing
        /// camera, and any other operand fails the whole filter.
        /// </summary>
        private static IList<CameraVO> ToCameraVOList(ILegacyReadSession session, CameraStation.Filter filter)
        {
            if (filter == null || filter.IncludeFunctions == null)
            {
                return null;
            }
            var cameraRefs = new List<CameraVO>();
            foreach (var function in filter.IncludeFunctions)
            {
                if (function.Operand == CameraStation.FilterOperand.SourceToken)
                {
                    cameraRefs.Add(GetCameraVO(session, function.Value));
                }
                else
                {
                    throw CameraStationFaultException.InvalidFilterOperand("The filter contain other than SourceToken type.");
                }
            }
            return cameraRefs;
        }

        /// <summary>
        /// Both session helpers turn UnauthorizedAccessException from the remoting service into an
        /// UnauthorizedAccess fault, so web callers receive a typed fault.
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
    }
}
