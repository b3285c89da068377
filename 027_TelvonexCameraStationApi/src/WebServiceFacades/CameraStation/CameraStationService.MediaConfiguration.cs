/*
 * Implements the media-configuration part: reading and changing recording profiles and live-view
 * stream profiles, issuing stream URIs and listing the supported transports. Public methods pass
 * the media-configuration toggle and block on private async helpers. Before changing anything,
 * these check the ManageCameras role and camera access with CheckUserPermissionsForUpdate.
 * Recording profiles come from each camera's single external predefined recording action, stream
 * profiles from the media profile service, and both lists keep only VAPIX cameras before paging.
 * Transport objects are converted in both directions between contract and media server types,
 * following nested tunnels recursively.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Telvonex.CameraStationApi.CameraStation;
using Telvonex.CameraStationApi.WebServiceFacades.Common;
using Telvonex.CameraStationApi.WebServiceFacades.Error;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CA.Core.FeatureToggling;
using CA.Core.Text;
using JetBrains.Annotations;
using Server.Common;
using Server.Common.DatabaseHandling;
using Server.Common.Remoting;
using Server.Common.Transactions;
using Server.Common.UserHandling;
using Server.Services.RuleHandling;
using Server.Services.RuleHandling.Records;
using Server.Services.Views;
using Server.Streaming.MediaStreamingClient;
using Server.Video.CameraCore;
using Server.Video.CameraCore.Private.Adapters.Persistence;
using Server.Video.Recording;
using WindowsClientApi.Common.LogHandling.Dtos;
using RecordingProfile = Telvonex.CameraStationApi.CameraStation.RecordingProfile;

namespace Telvonex.CameraStationApi.WebServiceFacades.CameraStation
{
    using CameraStation = Telvonex.CameraStationApi.CameraStation;

    public partial class CameraStationService
    {
        public virtual ListProfilesResponse ListProfiles(ListProfilesRequest request)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationMediaConfigurationEnabled, nameof(ListProfiles));

            // Blocks on the async helper with Result, so service errors reach the caller wrapped
            // in AggregateException.
            return GetRecordingProfilesAsync(request, CancellationToken.None).Result;
        }

        public virtual void SetProfile(RecordingProfile info)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationMediaConfigurationEnabled, nameof(SetProfile));

            // Wait blocks until the buffers and the media profile are stored and the audit entry
            // is written.
            UpdateRecordingProfilesAsync(info, CancellationToken.None).Wait();
        }

        public virtual ListStreamProfilesResponse ListStreamProfiles(ListStreamProfilesRequest request)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationMediaConfigurationEnabled, nameof(ListStreamProfiles));

            return GetLiveViewProfilesAsync(request, CancellationToken.None).Result;
        }

        public virtual void SetStreamProfile(StreamProfile info)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationMediaConfigurationEnabled, nameof(SetStreamProfile));

            UpdateMediaProfileAsync(info, CancellationToken.None).Wait();
        }

        /// <summary>
        /// Prepares a live stream and returns its URI. Before that it checks that the camera is
        /// usable, that the caller has live access, and that the camera is licensed.
        /// </summary>
        public virtual MediaUri GetStreamUri([NotNull] string SourceToken, Transport Transport)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationMediaConfigurationEnabled, nameof(GetStreamUri));

            if (SourceToken == null)
            {
                throw CameraStationFaultException.InvalidCameraToken("SourceToken must not be null");
            }
            if (Transport == null)
            {
                throw CameraStationFaultException.ProtocolNotSupported("Transport must not be null");
            }

            var remote = GetCurrentSessionIdentityOrThrow();
            var remoteSession = GetCurrentSessionInfoOrThrow();

            using(var session = database.Legacy.BeginReadSession())
            {
                var cameraVO = GetCameraVO(session, SourceToken);

                // The readiness check only applies to enabled cameras. A disabled camera continues
                // to PrepareLiveStream, whose DeviceIsDisabled status is also turned into a fault
                // below.
                if (cameraVO.IsEnabled && !DeviceMaintenanceService.IsReadyToUse(cameraVO))
                {
                    throw CameraStationFaultException.InvalidCameraToken("Camera disabled");
                }
                if (!userService.GetCameraPrivileges((CameraId) cameraVO.Id, remote).HasLiveAccess)
                {
                    throw CameraStationFaultException.InvalidCameraToken("User has no live access to camera");
                }
                if (!cameraLicenseService.IsCameraLicensed((CameraId) cameraVO.Id))
                {
                    throw CameraStationFaultException.InvalidCameraToken("Camera is not licensed");
                }

                // The stream is prepared with the live-view quality priorities, so it uses the
                // same profile as ListStreamProfiles.
                var preparedStreamResult = MediaServerService.PrepareLiveStream(session,
                                                                                new ValueObjectReference<CameraVO>(cameraVO),
                                                                                ToTransport(Transport),
                                                                                true,
                                                                                liveViewQualityLevelPriorities);
                // Statuses not listed here, including success, fall through to building the URI.
                switch(preparedStreamResult.Status)
                {
                    case MediaServer.Services.PreparedStreamStatus.AuthorizationFailed:
                    {
                        throw CameraStationFaultException.InvalidCameraToken("Failed to authorize");
                    }
                    case MediaServer.Services.PreparedStreamStatus.DeviceIsDisabled:
                    {
                        throw CameraStationFaultException.InvalidCameraToken("Camera disabled");
                    }
                    case MediaServer.Services.PreparedStreamStatus.DeviceNotFound:
                    {
                        throw CameraStationFaultException.InvalidCameraToken("Camera not found");
                    }
                    case MediaServer.Services.PreparedStreamStatus.Failed:
                    {
                        throw CameraStationFaultException.InternalDeviceError("Failed, unknown error");
                    }
                    case MediaServer.Services.PreparedStreamStatus.NoDefaultConfiguration:
                    {
                        throw CameraStationFaultException.InvalidSourceConfiguration("No default configuration found");
                    }
                    case MediaServer.Services.PreparedStreamStatus.NoTransport:
                    {
                        throw CameraStationFaultException.ProtocolNotSupported("No transport specified");
                    }
                    case MediaServer.Services.PreparedStreamStatus.NotSupportedTransport:
                    {
                        throw CameraStationFaultException.ProtocolNotSupported("Transport not supported");
                    }
                    case MediaServer.Services.PreparedStreamStatus.NotSupportedTransportForThisStream:
                    {
                        throw CameraStationFaultException.ProtocolNotSupported("Transport only supported for mjpeg video");
                    }
                }

                // The audit entry names the camera, or its id when it has no name, and records the
                // current UTC time as invariant text.
                var camname = string.IsNullOrEmpty(cameraVO.Name) ? cameraVO.Id.ToString(CultureInfo.InvariantCulture) : cameraVO.Name;
                AddUserTriggeredEntry(DetailedLogType.StreamURIRequested, LogCategoryType.Action, remoteSession, LogKey.Parameter0, camname, LogKey.Parameter8, TimeService.UtcNow.ToString(CultureInfo.InvariantCulture));

                // Timeout is written as an XML duration; for example, 60 seconds becomes "PT1M".
                return new MediaUri
                {
                    InvalidAfterConnect = preparedStreamResult.InvalidAfterConnect,
                    InvalidAfterReboot = preparedStreamResult.InvalidAfterReboot,
                    Timeout = XmlConvert.ToString(preparedStreamResult.Timeout),
                    Uri = preparedStreamResult.Uri.OriginalString
                };
            }
        }

        public virtual GetStreamTransportsResponse GetStreamTransports(GetStreamTransportsRequest request)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationMediaConfigurationEnabled, nameof(GetStreamTransports));

            // A null transport list from the media server becomes an empty array.
            return new GetStreamTransportsResponse(ToTransportArray(MediaServerService.GetTransports()));
        }

        /// <summary>
        /// Converts a contract transport and each nested tunnel recursively. For example,
        /// RtspOverHttp tunnelled in Https gives the same two-level chain on the media server side.
        /// </summary>
        private static MediaServer.Transport ToTransport(Transport transport)
        {
            var convertedTransport = new MediaServer.Transport(ToTransportProtocol(transport.Protocol));

            if (transport.Tunnel != null)
            {
                convertedTransport.Tunnel = ToTransport(transport.Tunnel);
            }
            return convertedTransport;
        }

        private static MediaServer.TransportProtocol ToTransportProtocol(TransportProtocol protocol)
        {
            switch (protocol)
            {
                case TransportProtocol.Http:
                    return MediaServer.TransportProtocol.Http;
                case TransportProtocol.Https:
                    return MediaServer.TransportProtocol.Https;
                case TransportProtocol.Rtsp:
                    return MediaServer.TransportProtocol.Rtsp;
                case TransportProtocol.RtspOverHttp:
                    return MediaServer.TransportProtocol.RtspOverHttp;
                case TransportProtocol.Tcp:
                    return MediaServer.TransportProtocol.Tcp;
                case TransportProtocol.Udp:
                    return MediaServer.TransportProtocol.Udp;
            }
            // Reached only for values outside the six known protocols.
            throw new ArgumentException("protocol enumeration does not include this type.", nameof(protocol));
        }

        private static Transport[] ToTransportArray(MediaServer.Transport[] transports)
        {
            if (transports == null)
            {
                return new Transport[0];
            }

            var converted = new Transport[transports.Length];
            for (var index = 0; index < transports.Length; index++)
            {
                converted[index] = ToTransport(transports[index]);
            }
            return converted;
        }

        private static Transport ToTransport(MediaServer.Transport transport)
        {
            var converted = new Transport
            {
                Protocol = ToTransportProtocol(transport.Protocol)
            };
            if (transport.Tunnel != null)
            {
                converted.Tunnel = ToTransport(transport.Tunnel);
            }
            return converted;
        }

        private static TransportProtocol ToTransportProtocol(MediaServer.TransportProtocol protocol)
        {
            switch (protocol)
            {
                case MediaServer.TransportProtocol.Http:
                    return TransportProtocol.Http;
                case MediaServer.TransportProtocol.Https:
                    return TransportProtocol.Https;
                case MediaServer.TransportProtocol.Rtsp:
                    return TransportProtocol.Rtsp;
                case MediaServer.TransportProtocol.RtspOverHttp:
                    return TransportProtocol.RtspOverHttp;
                case MediaServer.TransportProtocol.Tcp:
                    return TransportProtocol.Tcp;
                case MediaServer.TransportProtocol.Udp:
                    return TransportProtocol.Udp;
            }
            throw new ArgumentException("protocol enumeration does not include this type.", nameof(protocol));
        }
        /// <summary>
        /// Updates the pre-buffer, post-buffer and media profile of the camera's external recording
        /// action, then writes an audit entry.
        /// </summary>
        private async Task UpdateRecordingProfilesAsync(RecordingProfile profile, CancellationToken ct)
        {
            CheckUserPermissionsForUpdate(profile.SourceToken);

            var remoteSession = remotingService.GetCurrentSessionInfoOrThrow();

            var cameraId = ToCameraId(profile.SourceToken);
            var record = await GetExternalRecordingProfileRecordAsync(cameraId, ct);

            // An empty Prebuffer gives null, while Postbuffer is always parsed. Both are XML
            // durations; for example, "PT5S" is five seconds.
            var prebuffer = string.IsNullOrEmpty(profile.Prebuffer) ? (TimeSpan?) null : ToBufferLength(profile.Prebuffer);
            var postBuffer = ToBufferLength(profile.Postbuffer);
            try
            {
                var updateRecordActionRequest = new UpdateRecordActionRequest(record.Id, cameraId, prebuffer,
                    postBuffer, GetCameraMediaProfile(record, profile));
                await predefinedRecordingRuleSetupService.UpdateRecordActionAsync(updateRecordActionRequest, ct);

                await loggerService.AddAuditAsync(remoteSession, DetailedLogType.UpdateExternalRecordingSettings, LogCategoryType.Action);
            }
            catch (ServerException e)
            {
                throw CameraStationFaultException.InvalidSourceConfiguration(e.Message);
            }
        }

        /// <summary>
        /// Keeps the record's camera, quality level, profile id and version and replaces only the
        /// media profile content.
        /// </summary>
        private static CameraMediaProfile GetCameraMediaProfile(RecordActionRecord recordActionRecord, RecordingProfile recordingProfile)
        {
            var mediaProfile = recordActionRecord.CameraMediaProfile;
            return new CameraMediaProfile(
                mediaProfile.CameraId,
                mediaProfile.QualityLevel,
                mediaProfile.MediaProfileId,
                mediaProfile.MediaProfileVersion,
                MediaStreamingConverter.ToMediaProfile(recordingProfile));
        }

        /// <summary>
        /// Updates the camera's live-view stream profile, then re-evaluates that camera's started
        /// predefined recording rules.
        /// </summary>
        private async Task UpdateMediaProfileAsync(
            StreamProfile streamProfile, CancellationToken ct)
        {
            CheckUserPermissionsForUpdate(streamProfile.SourceToken);
            
            var remoteSession = remotingService.GetCurrentSessionInfoOrThrow();
            try
            {
                var liveViewProfile = ToCameraMediaProfile(streamProfile);
                await UpdateMediaProfileAsync(liveViewProfile, remoteSession, ct);
                // Re-evaluation runs only after the profile update succeeded, because a failed
                // update throws first.
                await ReevaluateStartedRecordingRulesAsync(liveViewProfile.CameraId);
            }
            catch (ServerException e)
            {
                throw CameraStationFaultException.InvalidSourceConfiguration(e.Message);
            }
        }

        /// <summary>
        /// The audit entry is written before the result is checked, so a failed update is audited
        /// as well.
        /// </summary>
        private async Task UpdateMediaProfileAsync(CameraMediaProfile cameraMediaProfile,
                                                   RemoteSessionInfo remoteSession, CancellationToken ct)
        {
            var updateResults = await mediaProfileService.UpdateProfilesAsync(new[]
            {cameraMediaProfile}, ct);

            await loggerService.AddAuditAsync(remoteSession, DetailedLogType.UpdateStreamSettings, LogCategoryType.Action);
            // Only the first result is checked because exactly one profile was sent.
            if (updateResults.First().IsError)
            {
                throw CameraStationFaultException.CameraConfigurationError("Failed to update profile.");
            }
        }

        /// <summary>
        /// Takes the camera, quality level, id and version from the current live-view profile and
        /// replaces its content with the request's.
        /// </summary>
        private CameraMediaProfile ToCameraMediaProfile(StreamProfile streamProfile)
        {
            var cameraId = ToCameraId(streamProfile.SourceToken);
            var profile = mediaProfileService.GetProfile(cameraId, liveViewQualityLevelPriorities);
            return new CameraMediaProfile(profile.CameraId, profile.QualityLevel, profile.MediaProfileId,
                profile.MediaProfileVersion, MediaStreamingConverter.ToMediaProfile(streamProfile));
        }

        /// <summary>
        /// Collects the ids of the camera's predefined recording rules and re-evaluates those
        /// already started as changed.
        /// </summary>
        private async Task ReevaluateStartedRecordingRulesAsync(CameraId cameraId)
        {
            var recordRules = await ruleConfigurationService.GetPredefinedRecordingRulesAsync(cameraId);
            var ruleIds = recordRules.Convert(rule => rule.RuleRecord.Id);
            await RuleRuntimeService.ReevaluateStartedRulesAsync(RuleChangedEventType.Change, ruleIds);
        }

        /// <summary>
        /// Lists stream profiles for the filtered cameras, or for all cameras, keeps the VAPIX
        /// ones, and pages after filtering.
        /// </summary>
        private async Task<ListStreamProfilesResponse> GetLiveViewProfilesAsync(ListStreamProfilesRequest request, CancellationToken ct)
        {
            var cameraIds = ToCameraIds(request.Filter);
            IEnumerable<CameraMediaProfile> profiles;
            if (cameraIds == null)
            {
                profiles = await GetAllCameraMediaProfilesAsync(ct);
            }
            else
            {
                profiles = await GetCameraMediaProfilesAsync(cameraIds.ToList(), ct);
            }
            
            return new ListStreamProfilesResponse(
                profiles.Where(e => IsVapix(e.CameraId)).Select(MediaStreamingConverter.ToStreamProfile).Skip(request.Skip).Take(request.Take).Evaluate().ToArray());
        }

        /// <summary>
        /// Uses distinct camera ids from all profiles, so each camera gives one profile chosen by
        /// priority.
        /// </summary>
        private async Task<IEnumerable<CameraMediaProfile>> GetAllCameraMediaProfilesAsync(CancellationToken ct)
        {
            var cameraMediaProfiles = (await mediaProfileService.GetAllProfilesAsync(ct)).ToList();
            var cameraIds = cameraMediaProfiles.Select(profile => profile.CameraId).Distinct().ToList();
            return GetCameraMediaProfiles(cameraIds, cameraMediaProfiles);
        }

        private async Task<IEnumerable<CameraMediaProfile>> GetCameraMediaProfilesAsync(IList<CameraId> cameraIds, CancellationToken ct)
        {
            var cameraMediaProfiles = await mediaProfileService.GetProfilesAsync(cameraIds, ct);
            return GetCameraMediaProfiles(cameraIds, cameraMediaProfiles.ToList());
        }

        /// <summary>
        /// Picks the best profile for each camera id. A camera without a profile at a listed
        /// quality level is a configuration error that fails the whole list.
        /// </summary>
        private IEnumerable<CameraMediaProfile> GetCameraMediaProfiles(IEnumerable<CameraId> cameraIds, IList<CameraMediaProfile> cameraMediaProfiles) 
        {
            IList<CameraMediaProfile> results = new List<CameraMediaProfile>();
            foreach (var cameraId in cameraIds)
            {
                var destinationCameraId = cameraId;
                var profilesForCamera = cameraMediaProfiles.Where(profile => profile.CameraId == destinationCameraId).ToList();
                var cameraMediaProfile = GetPrioritizedProfile(profilesForCamera);

                if (!profilesForCamera.Any() || cameraMediaProfile == null)
                {
                    throw CameraStationFaultException.CameraConfigurationError($"{destinationCameraId} was not properly configured.");
                }
                
                results.Add(cameraMediaProfile);

            }
            return results;
        }

        /// <summary>
        /// Goes through the priority list in order and returns the first profile at the first level
        /// present, or null.
        /// </summary>
        private CameraMediaProfile GetPrioritizedProfile(IEnumerable<CameraMediaProfile> cameraMediaProfiles)
        {
            return liveViewQualityLevelPriorities.SelectMany(level => cameraMediaProfiles.Where(profile => profile.QualityLevel == level)).FirstOrDefault();
        }

        /// <summary>
        /// Uses a short read session: ManageCameras role, token resolution and per-camera access,
        /// the same checks as the capability reads.
        /// </summary>
        private void CheckUserPermissionsForUpdate(string sourceToken)
        {
            using (var session = database.Legacy.BeginReadSession())
            {
                var remote = remotingService.GetCurrentSessionIdentityOrThrow();
                userService.AssertIdentityHasPermission(AcsRole.ManageCameras, remote);
                var camera = GetCameraVO(session, sourceToken);
                if (!userService.GetCameraPrivileges((CameraId) camera.Id, remote).HasAccess)
                {
                    throw CameraStationFaultException.InvalidCameraToken("No access privileges to this camera.");
                }
            }
        }

        /// <summary>
        /// Exactly one external predefined recording action must exist for the camera; any other
        /// count fails the assertion.
        /// </summary>
        private async Task<RecordActionRecord> GetExternalRecordingProfileRecordAsync(CameraId cameraId, CancellationToken ct)
        {
            var predefinedRecordingActions = await predefinedRecordingRuleSetupService.GetPredefinedRecordingActionsAsync(new[]
            {
                cameraId
            }, ct);

            var records = predefinedRecordingActions.Where(record => record.RecordingType == PredefinedRecordingType.External).Select(action => action.RecordAction).Evaluate();
            Asserter.Requires(records.Count() == 1);
            return records.First();
        }

        /// <summary>
        /// With null ids, every external action is returned. With ids, there must be exactly one
        /// action per id.
        /// </summary>
        private async Task<IEnumerable<RecordActionRecord>> GetExternalPredefinedRecordingRulesAsync(IEnumerable<CameraId> cameraIds, CancellationToken ct)
        {
            IEnumerable<PredefinedRecordAction> predefinedRecordingActions;

            if (cameraIds == null)
            {
                predefinedRecordingActions = await predefinedRecordingRuleSetupService.GetAllPredefinedRecordingActionsAsync(ct);
            }
            else
            {
                predefinedRecordingActions = await predefinedRecordingRuleSetupService.GetPredefinedRecordingActionsAsync(cameraIds, ct);
            }
            var externalRecordingActions = predefinedRecordingActions.Where(record => record.RecordingType == PredefinedRecordingType.External).Select(action => action.RecordAction).Evaluate();
            Asserter.Requires(cameraIds == null || externalRecordingActions.Count() == cameraIds.Count());
            return externalRecordingActions;
        }

        /// <summary>
        /// Turns a token into a CameraId without checking that the camera exists. For example, "12"
        /// gives camera 12, while "abc" or an empty token raises InvalidCameraToken.
        /// </summary>
        private static CameraId ToCameraId(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                throw CameraStationFaultException.InvalidCameraToken("Camera token string was null or empty.");
            }
            int cameraId;
            if (!int.TryParse(token, out cameraId))
            {
                throw CameraStationFaultException.InvalidCameraToken(string.Format(CultureInfo.InvariantCulture, "Camera token \"{0}\" was in wrong format.", token));
            }
            return (CameraId) cameraId;
        }

        /// <summary>
        /// Returns null when there is no filter, meaning all cameras. Only SourceToken operands are
        /// allowed, and all are checked before any token is parsed.
        /// </summary>
        private static IEnumerable<CameraId> ToCameraIds(CameraStation.Filter filter)
        {
            if (filter == null || filter.IncludeFunctions == null)
            {
                return null;
            }
            if (filter.IncludeFunctions.Any(func => func.Operand != CameraStation.FilterOperand.SourceToken))
            {
                throw CameraStationFaultException.InvalidFilterOperand("The filter contain other than SourceToken type.");
            }
            return filter.IncludeFunctions.Select(func => ToCameraId(func.Value)).Evaluate();
        }

        /// <summary>
        /// Parses an XML duration; a badly formatted text is reported as InternalDeviceError.
        /// </summary>
        private static TimeSpan ToBufferLength(string sourceText)
        {
            try
            {
                return XmlConvert.ToTimeSpan(sourceText);
            }
            catch (FormatException)
            {
                throw CameraStationFaultException.InternalDeviceError("Buffer length text has wrong format.");
            }
        }

        /// <summary>
        /// Paging runs after the VAPIX filter, then the chosen actions are converted to recording
        /// profiles.
        /// </summary>
        private async Task<ListProfilesResponse> GetRecordingProfilesAsync(ListProfilesRequest request, CancellationToken ct)
        {
            var cameraIds = ToCameraIds(request.Filter);
            return new ListProfilesResponse(
                (await GetExternalPredefinedRecordingRulesAsync(cameraIds, ct)).Where(
                    e => IsVapix(e.CameraId)).Skip(request.Skip).Take(request.Take).Evaluate().Select(MediaStreamingConverter.ToRecordingProfile).ToArray());
        }
    }
}
