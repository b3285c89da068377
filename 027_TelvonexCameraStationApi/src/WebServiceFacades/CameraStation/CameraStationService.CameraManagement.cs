/*
 * Implements the camera-management operations of the CameraStation web service: listing, reading,
 * adding, editing and removing cameras, and moving an offline camera to a new physical device.
 * Every public method first passes the camera-management feature toggle. It then resolves the
 * caller's session identity and, except ListCameras, asserts the ManageCameras role and the
 * caller's access to that camera before it touches anything. Add and edit probe the real device
 * with CheckThatCameraIsVapix, and GetCommunicationInformation turns the caller's address text
 * into an IP, custom URI or DNS host name for the DeviceConnection. Errors from lower services are
 * wrapped in CameraStationFaultException so that web callers receive a typed fault instead of a
 * raw exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.CameraStationApi.WebServiceFacades.Common;
using Telvonex.CameraStationApi.WebServiceFacades.Error;
using Telvonex.Core.Logging;
using Telvonex.Net;
using CA.Core.FeatureToggling;
using CA.Core.Net;
using CA.Core.Threading;
using JetBrains.Annotations;
using Server.Common.DatabaseHandling;
using Server.Common.LogHandling.AnyRole;
using Server.Common.LogHandling.AnyRole.Data;
using Server.Common.Remoting;
using Server.Common.Transactions;
using Server.Common.UserHandling;
using Server.DeviceHandling.DeviceCore;
using Server.Video.CameraCore;
using Server.Video.CameraCore.Private.Adapters.Persistence;
using Server.Video.CameraCore.VideoViews;
using Server.Video.Recording;
using WindowsClientApi.Common;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.DeviceHandling.Devices;
using Server.Common.ServerManagement.AnyRole.Data;
using Server.DeviceHandling.DeviceDiscovery;
using Server.Services.Views;
using Server.Streaming.MediaStreamingClient;
using Server.Video.StorageManagement;
using Server.Video.StorageManagement.StorageIdentification.Data;
using ApiMode = Telvonex.Net.ApiMode;

namespace Telvonex.CameraStationApi.WebServiceFacades.CameraStation
{
    using CameraStation = Telvonex.CameraStationApi.CameraStation;

    public partial class CameraStationService
    {
        /// <summary>
        /// Returns the VAPIX cameras the caller may access, paged by Skip and Take. Total counts
        /// every accessible VAPIX camera before paging, so a client can page through the list by
        /// raising Skip.
        /// </summary>
        public virtual CameraStation.CameraList ListCameras(CameraStation.Filter Filter, int Skip, int Take)
        {
            // Feature toggle gate: the call fails here, before any session or database work, when
            // the toggle helper rejects the camera-management feature.
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationCameraManagementEnabled, nameof(ListCameras));

            var list = new CameraStation.CameraList();

            var remote = GetCurrentSessionIdentityOrThrow();
            using (var session = database.Legacy.BeginReadSession())
            {
                IList<CameraStation.Camera> cameras = new List<CameraStation.Camera>();
                // If the filter has include functions, only the cameras named by its SourceToken
                // entries are read, and any other operand fails with InvalidFilterOperand. A null
                // filter, or one whose IncludeFunctions is null, loads every CameraVO.
                var csCameras = Filter?.IncludeFunctions != null ? ToCameraVOList(session, Filter) : session.Query<CameraVO>().ToList();

                // Privileges for all candidate ids are fetched in one call. Each entry pairs a
                // camera id with the current identity's privilege for that camera.
                foreach (var cameraPrivilege in userService.GetCameraPrivileges(csCameras.Select(c => (CameraId) c.Id), remote))
                {
                    // Non-VAPIX cameras and cameras without access are dropped, so they neither
                    // appear in the result nor count toward Total.
                    if (IsVapix(cameraPrivilege.Key) &&
                        cameraPrivilege.Value.HasAccess)
                    {
                        // Finds the VO again by id; First throws if a privilege key is not among
                        // the loaded cameras.
                        var camera = ToCamera(csCameras.First(c => c.Id == (int) cameraPrivilege.Key));
                        Log.Debug("List sources sources - Source: {0}", camera.SourceToken);
                        cameras.Add(camera);
                    }
                }

                list.Total = cameras.Count;

                // Skipped comes from how many cameras Skip actually removed, not from Skip itself.
                // For example, with 5 cameras and Skip 8 the list becomes empty and Skipped is 5.
                cameras = cameras.Skip(Skip).ToList();
                list.Skipped = list.Total - cameras.Count;

                // Take applies to what is left after skipping. For example, 5 cameras with Skip 1
                // and Take 3 return the 2nd to 4th cameras, with Taken 3 and Skipped 1.
                cameras = cameras.Take(Take).ToList();
                list.Taken = cameras.Count;

                // The contract exposes Cameras as an array, so the paged list is copied into an
                // array of exactly its size.
                list.Cameras = new CameraStation.Camera[cameras.Count];
                cameras.CopyTo(list.Cameras, 0);

                Log.Debug("List cameras - found {0} sources", cameras.Count);
            }

            return list;
        }

        /// <summary>
        /// Changes name, address, port, channel and credentials of an existing camera. Each
        /// optional argument that is null keeps its stored value. The camera is read back after
        /// commit and returned.
        /// </summary>
        public virtual CameraStation.Camera EditCamera([NotNull] string SourceToken,
                                                        string Name,
                                                        [NotNull] string Address,
                                                        CameraStation.OptionalInt Port,
                                                        CameraStation.OptionalInt Channel,
                                                        string UserName,
                                                        string Password)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationCameraManagementEnabled, nameof(EditCamera));

            // Only presence is checked here; format and existence are checked by GetCameraVO
            // inside the transaction.
            ThrowIfNullOrEmptyToken(SourceToken);
            
            var remoteSession = GetCurrentSessionInfoOrThrow();
            var remote = GetCurrentSessionIdentityOrThrow();
            // The permission check, the camera read and the later commit all use this one
            // transaction. The camera's Version read here is passed on with the edit request.
            using (var session = database.Legacy.BeginTransaction())
            {
                try
                {
                    // A missing ManageCameras role shows up as UnauthorizedAccessException and is
                    // rethrown as an UnauthorizedAccess fault carrying the same message.
                    userService.AssertIdentityHasPermission(AcsRole.ManageCameras, remote);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw CameraStationFaultException.UnauthorizedAccess(e.Message);
                }
                var candidateVo = GetCameraVO(session, SourceToken);
                // Checks access to this particular camera as well, so holding the role is not
                // enough to edit a camera outside the caller's privileges.
                ThrowIfInaccessible(candidateVo);

                // The channel becomes the video view id as an invariant-culture number. For
                // example, Channel 2 gives "2". Without a channel the stored VideoViewToken is
                // kept.
                var videoId = Channel != null
                    ? Channel.Value.ToString(CultureInfo.InvariantCulture)
                    : candidateVo.VideoViewToken;

                // Address is required, so the address parts of the connection are always rebuilt
                // from it.
                var communicationInformation = GetCommunicationInformation(Address);

                // The HTTP port comes from Port when given, otherwise from the stored device.
                // Security mode and interface id are always taken from the stored device.
                var deviceConnection = new DeviceConnection(
                    communicationInformation.CommunicationMode,
                    communicationInformation.IpAddress,
                    communicationInformation.Hostname,
                    communicationInformation.CustomAddress,
                    Port?.Value ?? candidateVo.Device.HttpPort,
                    candidateVo.Device.SecurityMode.ToSecurityMode(),
                    candidateVo.Device.InterfaceId);
                
                // Description and the enabled state are always copied from the stored camera, so
                // this operation cannot change them.
                var editRequest = new EditCameraRequest(
                    (CameraId) candidateVo.Id,
                    candidateVo.Version,
                    deviceConnection,
                    new DeviceCredentials(UserName ?? candidateVo.Device.Username, Password ?? candidateVo.Device.Password),
                    true,
                    videoId,
                    Name ?? candidateVo.Name,
                    candidateVo.Description,
                    candidateVo.IsEnabled,
                    null,
                    remoteSession);

                int cameraId;
                try
                {
                    // Calls the private overload, which probes the device at the new connection
                    // with the resulting credentials and requires a VAPIX answer before submitting
                    // the edit.
                    cameraId = EditCamera(editRequest);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    throw CameraStationFaultException.CameraConfigurationError(
                        string.Format(CultureInfo.InvariantCulture,
                                      "Failed to configure camera using token \"{0}\", error {1}.",
                                      candidateVo.Id,
                                      e.Message));
                }

                // Loads the camera again by the id the edit returned, so the response shows the
                // stored state rather than echoing the request.
                var result = new ValueObjectReference<CameraVO>(cameraId);

                // The commit happens before the camera is read back; the read still goes through
                // the same session object.
                database.Legacy.Commit(session);
                return ToCamera(result.GetValueObject(session));
            }
        }

        /// <summary>
        /// Adds a new VAPIX camera. It probes the device, registers the camera, runs the follow-up
        /// steps in AddCameraAsync, and returns the camera built from the add result.
        /// </summary>
        public virtual CameraStation.Camera AddCamera(string Name, 
                                                      string Address, 
                                                      int Port,
                                                      CameraStation.OptionalInt Channel,
                                                      string UserName, 
                                                      string Password)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationCameraManagementEnabled, nameof(AddCamera));

            // An empty Name is accepted but null is not. Address must be neither null nor empty.
            // Both checks run before any session lookup.
            if (Name == null)
            {
                throw CameraStationFaultException.CameraConfigurationError("Camera name must not be null.");
            }
            if (string.IsNullOrEmpty(Address))
            {
                throw CameraStationFaultException.CameraConfigurationError("Camera address must not be null or empty.");
            }

            var remoteSession = GetCurrentSessionInfoOrThrow();
            var remote = GetCurrentSessionIdentityOrThrow();
            try
            {
                // The role check runs outside any database session, because adding only uses
                // services and reads no CameraVO here.
                userService.AssertIdentityHasPermission(AcsRole.ManageCameras, remote);
            }
            catch (UnauthorizedAccessException e)
            {
                throw CameraStationFaultException.UnauthorizedAccess(e.Message);
            }

            // Without Channel the new camera uses video view "0".
            var videoId = Channel != null ? Channel.Value.ToString(CultureInfo.InvariantCulture) : "0";

            AddCameraResult addedCamera;
            try
            {
                // The inner try unwraps AggregateException from the blocking .Result calls. The
                // outer handlers can then match on the real exception type.
                try
                {
                    // Tries HTTPS first and falls back to HTTP. The returned security mode is the
                    // one the device answered on, and it is stored in the connection.
                    var securityMode = CheckThatCameraIsVapix(Address, Port, UserName, Password);

                    var communicationInformation = GetCommunicationInformation(Address);
                    var deviceConnection = new DeviceConnection(communicationInformation.CommunicationMode,
                        communicationInformation.IpAddress,
                        communicationInformation.Hostname,
                        communicationInformation.CustomAddress,
                        Port,
                        securityMode);

                    var deviceCredentials = new DeviceCredentials(UserName, Password);
                    // Gets the id the device reports before it is added, using the same connection
                    // and credentials. Blocking on Result turns a failure into AggregateException,
                    // which is unwrapped below.
                    var deviceId = DeviceManagementService.GetDeviceIdBeforeAddAsync(deviceConnection,
                        deviceCredentials, ApiMode.Vapix, CancellationToken.None).Result;

                    var obsoleteCameraStorageSetting = defaultCameraStorageService.ObsoleteGetDefaultStorage();

                    var addRequest = new AddCameraRequest(
                        deviceConnection,
                        deviceCredentials,
                        Name,
                        null,
                        new CameraIdBeforeAdd(deviceId.Id, videoId),
                        Name,
                        ApiMode.Vapix,
                        new RecordingProfileParameters(null, null, null, null, null),
                        string.Empty,
                        null,
                        obsoleteCameraStorageSetting,
                        90);

                    // Blocks on the asynchronous add pipeline. AddCameraAsync runs the storage,
                    // add, audit, rule and view steps in order.
                    addedCamera = AddCameraAsync(addRequest, remoteSession, CancellationToken.None).Result;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerException.PreserveStackTrace();
                }
            }
            catch (FaultException)
            {
                throw;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                throw CameraStationFaultException.CameraConfigurationError(e.Message);
            }

            return ToCamera(addedCamera);
        }

        /// <summary>
        /// Returns one camera by token after the ManageCameras role check and the per-camera access
        /// check. It only reads, so it uses a read session.
        /// </summary>
        public virtual CameraStation.Camera GetCamera([NotNull] string SourceToken)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationCameraManagementEnabled, nameof(GetCamera));

            ThrowIfNullOrEmptyToken(SourceToken);
            
            var remote = GetCurrentSessionIdentityOrThrow();
            using (var session = database.Legacy.BeginReadSession())
            {
                try
                {
                    userService.AssertIdentityHasPermission(AcsRole.ManageCameras, remote);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw CameraStationFaultException.UnauthorizedAccess(e.Message);
                }
                
                var candidateVo = GetCameraVO(session, SourceToken);
                ThrowIfInaccessible(candidateVo);

                return ToCamera(candidateVo);
            }
        }

        /// <summary>
        /// Removes a camera. Validation and the access check run in a short read session that is
        /// closed before the deletion.
        /// </summary>
        public virtual void RemoveCamera([NotNull] string SourceToken)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationCameraManagementEnabled, nameof(RemoveCamera));

            // The session lookups come before the token check. A call without a session therefore
            // fails with UnauthorizedAccess even if the token is also empty.
            var remoteSession = GetCurrentSessionInfoOrThrow();
            var remote = GetCurrentSessionIdentityOrThrow();
            ThrowIfNullOrEmptyToken(SourceToken);

            ValueObjectReference<CameraVO> candidate;
            using (var session = database.Legacy.BeginReadSession())
            {
                try
                {
                    userService.AssertIdentityHasPermission(AcsRole.ManageCameras, remote);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw CameraStationFaultException.UnauthorizedAccess(e.Message);
                }
                var candidateVo = GetCameraVO(session, SourceToken);
                ThrowIfInaccessible(candidateVo);
                // Keeps only a reference to the camera so that the read session can be disposed
                // before the remove request runs.
                candidate = new ValueObjectReference<CameraVO> (candidateVo);
            }

            try
            {
                DeleteCamera(candidate, remoteSession);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                throw CameraStationFaultException.CameraConfigurationError("Failed to delete camera.");
            }
        }

        /// <summary>
        /// Points an existing camera's device at a new IP address and serial number and keeps every
        /// other device setting.
        /// </summary>
        public virtual void ReplaceOfflineCamera([NotNull] string SourceToken, [NotNull] string NewAddress, [NotNull] string NewSerialNumber)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationCameraManagementEnabled, nameof(ReplaceOfflineCamera));

            ThrowIfNullOrEmptyToken(SourceToken);
            // The serial number is compared and stored in upper case. ToUpperInvariant runs before
            // any check, so NewSerialNumber must not be null.
            var upperCaseSerialNumber = NewSerialNumber.ToUpperInvariant();
            DeviceId deviceId;
            EntityVersion version;
            var remote = GetCurrentSessionIdentityOrThrow();
            using (var session = database.Legacy.BeginReadSession())
            {
                try
                {
                    userService.AssertIdentityHasPermission(AcsRole.ManageCameras, remote);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw CameraStationFaultException.UnauthorizedAccess(e.Message);
                }
                // Only a literal IP address passes here, even though GetCommunicationInformation
                // below could also classify host names and URIs.
                if (!IPAddressValidator.IsValidIPAddress(NewAddress))
                {
                    Log.Info("CameraStationFaultException.CameraConfigurationError thrown");
                    throw CameraStationFaultException.CameraConfigurationError("Corrupt IP number.");
                }
                // After upper-casing, the serial number must be exactly 12 characters long; 11 or
                // 13 characters fail.
                if (string.IsNullOrEmpty(upperCaseSerialNumber) || upperCaseSerialNumber.Length != 12)
                {
                    throw CameraStationFaultException.CameraConfigurationError("Corrupt serial number, should be 12 characters.");
                }

                var candidateVo = GetCameraVO(session, SourceToken);
                ThrowIfInaccessible(candidateVo);
                // The device id and version are copied out so that the update can run after the
                // read session is closed. Both are passed to UpdateAsync.
                deviceId = (DeviceId) candidateVo.Device.Id;
                version = (EntityVersion) candidateVo.Device.Version;

                Log.Info("Offline replace of physical camera-old serial number:{0} new serial number:{1} new address:{2}",
                         candidateVo.Device.MacAddress,
                         upperCaseSerialNumber,
                         NewAddress);
            }

            try
            {
                // The first lambda builds the new Device from the stored one. The second runs with
                // a session and rejects a serial number for which a device already exists.
                updateDeviceService.UpdateAsync(
                    deviceId,
                    version,
                    oldDevice =>
                    {
                        var communicationInformation = GetCommunicationInformation(NewAddress);
                        // Only the mode and address fields are passed to With; the other
                        // connection values come from oldDevice.DeviceConnection.
                        var newDeviceConnection = oldDevice.DeviceConnection.With(
                            communicationInformation.CommunicationMode,
                            communicationInformation.IpAddress,
                            communicationInformation.Hostname,
                            communicationInformation.CustomAddress);

                        // Keeps id, version, API mode, product data and credentials from the old
                        // device and replaces only the connection and the serial number.
                        return new Device(
                            oldDevice.DeviceId,
                            oldDevice.Version,
                            oldDevice.ApiMode,
                            oldDevice.ProductType,
                            newDeviceConnection,
                            oldDevice.DeviceCredentials,
                            upperCaseSerialNumber,
                            oldDevice.Model,
                            oldDevice.Manufacturer,
                            oldDevice.FirmwareVersion);
                    },
                    session =>
                    {
                        if (DeviceManagementService.Exists(new DeviceIdBeforeAdd(upperCaseSerialNumber), session).Exists)
                        {
                            throw CameraStationFaultException.CameraConfigurationError("The device with this serial number already exists.");
                        }
                    }).Wait();
            }
            catch (AggregateException e)
            {
                Log.Warn(e);
                if (e.InnerException is FaultException)
                {
                    throw e.InnerException.PreserveStackTrace();
                }
                throw CameraStationFaultException.CameraConfigurationError("Failed to replace camera.");
            }
        }

        [AssertionMethod]
        private static void ThrowIfNullOrEmptyToken(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                throw CameraStationFaultException.InvalidCameraToken("Camera token is null or empty.");
            }
        }

        /// <summary>
        /// Used right after GetCameraVO. A camera that exists but that the caller may not see gives
        /// CameraNotAccessable instead of its data.
        /// </summary>
        private void ThrowIfInaccessible(CameraVO cameraVO)
        {
            if (!IsAccessible(cameraVO))
            {
                throw CameraStationFaultException.CameraNotAccessable($"No access to camera using token \"{cameraVO.Id}\".");
            }
        }

        /// <summary>
        /// Resolves the current identity again and decides access only from the HasAccess flag of
        /// that single camera's privilege.
        /// </summary>
        private bool IsAccessible(CameraVO cameraVO)
        {
            SessionIdentity remote;
            try
            {
                remote = GetCurrentSessionIdentityOrThrow();
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            return userService.GetCameraPrivileges((CameraId) cameraVO.Id, remote).HasAccess;
        }

        /// <summary>
        /// Probes the device over HTTPS first. Only a HelloFailed error leads to a second probe
        /// over HTTP. For example, a camera without HTTPS answers the second probe and Http is
        /// returned. Any remaining error, or an API mode other than VAPIX, gives a
        /// CameraConfigurationError.
        /// </summary>
        private SecurityMode CheckThatCameraIsVapix(string address, int port, string username, string password)
        {
            var deviceDiscovery = singleDeviceDiscoveryService.DiscoverWithCustomCredentialsAsync(address, port, SecurityMode.Https, username, password, false, CancellationToken.None).Result;
            if (deviceDiscovery.DeviceInfo.ErrorStatus.HasError(ErrorStatusType.HelloFailed))
            {
                deviceDiscovery = singleDeviceDiscoveryService.DiscoverWithCustomCredentialsAsync(address, port, SecurityMode.Http, username, password, false, CancellationToken.None).Result;
            }

            if (!deviceDiscovery.DeviceInfo.ErrorStatus.IsOk || deviceDiscovery.DeviceInfo.ApiMode != ApiMode.Vapix)
            {
                throw CameraStationFaultException.CameraConfigurationError("Failed to add/edit camera.");
            }
            return deviceDiscovery.DeviceInfo.DeviceConnection.SecurityMode;
        }

        /// <summary>
        /// Checks the edited connection and credentials against the real device before submitting
        /// the single edit. The probe's security mode is ignored here because the request already
        /// has one.
        /// </summary>
        private int EditCamera(EditCameraRequest editRequest)
        {
            CheckThatCameraIsVapix(editRequest.DeviceConnection.MainAddress,
                                   editRequest.DeviceConnection.MainPort,
                                   editRequest.DeviceCredentials.Username,
                                   editRequest.DeviceCredentials.Password);

            // One request is sent, so First takes its only result; the new camera id is read from
            // that result.
            var editResult = cameraManagementService.EditCamerasAsync(new[] { editRequest }, CancellationToken.None).Result.First();
            return (int) editResult.UpdatedCamera.CameraId;
        }

        /// <summary>
        /// Runs the add steps in a fixed order: ensure storage, add camera, audit, predefined
        /// recording rules, the AddedAsync notification with all results, then auto views. A result
        /// code other than Ok stops before any later step runs.
        /// </summary>
        private async Task<AddCameraResult> AddCameraAsync(AddCameraRequest addRequest, RemoteSessionInfo remoteSession, CancellationToken ct)
        {
            // Makes sure the storage named in the request exists before a camera is bound to it.
            await EnsureStorageExistsAsync(addRequest.StorageToAssociate, ct);

            var allAddResults = await cameraManagementService.AddCamerasAsync(new[]
                       {
                           addRequest
                       }, ct);

            // Single holds because exactly one request was sent; it throws if the service returns
            // any other count.
            var addCameraResult = allAddResults.Single();
            if (addCameraResult.ResultCode != AddCameraResultCode.Ok)
            {
                Log.Warn("Failed to add {0}, error code: {1}", addRequest, addCameraResult.ResultCode);
                throw CameraStationFaultException.CameraConfigurationError("Failed to add camera");
            }
            var addedCamera = addCameraResult.Camera;

            // A camera without a name is audited by its id instead.
            var name = string.IsNullOrEmpty(addedCamera.Name) ? addedCamera.CameraId.ToString() : addedCamera.Name;
            WriteCameraAddedToAuditLog(name, remoteSession);

            await predefinedRecordingRuleSetupService.AddPredefinedRulesAsync(new[]
            {
                addedCamera.CameraId
            }, null, null, ct);

            await cameraManagementService.AddedAsync(allAddResults);
            // The auto view is set up for this server with the camera's stored name and grouped
            // under the shared SplitViewDefaultName.
            var autoViewCameraInfo = new CameraViewInfo(new ServerId(Dto.ServerGuid), addedCamera.CameraId, addedCamera.Name);
            await autoViewService.SetupAutoViewsAsync(new[] { autoViewCameraInfo }, SplitViewDefaultName);

            return addCameraResult;
        }

        /// <summary>
        /// Sends one remove request and fails on any result code other than Ok. It then audits the
        /// deletion by camera name, or by id when the name is empty. The audit task is not awaited.
        /// </summary>
        private void DeleteCamera(ValueObjectReference<CameraVO> camera, RemoteSessionInfo remoteSession)
        {
            var removeRequests = ToRemoveRequests(camera, remoteSession);
            var removeResult = cameraManagementService.RemoveCamerasAsync(removeRequests, CancellationToken.None).Result.Single();
            if (removeResult.ResultCode != RemoveCameraResultCode.Ok)
            {
                Log.Warn("Failed to remove camera {0}, error code: {1}", camera.Id, removeResult.ResultCode);
                throw CameraStationFaultException.CameraConfigurationError("Failed to delete camera.");
            }
            var cameraName = string.IsNullOrEmpty(removeResult.Camera.Name) ? removeResult.Camera.CameraId.ToString() : removeResult.Camera.Name;
            loggerService.AddAuditAsync(remoteSession, DetailedLogType.DeleteCamera, LogCategoryType.Action, LogKey.Parameter0, cameraName).FailOnFaulted();
        }

        private static IEnumerable<RemoveCameraRequest> ToRemoveRequests(ValueObjectReference<CameraVO> camera, RemoteSessionInfo remoteSession)
        {
            var removeRequest = new RemoveCameraRequest((CameraId) camera.Id, remoteSession);
            return new[] {removeRequest};
        }

        private void WriteCameraAddedToAuditLog(string cameraName, RemoteSessionInfo remoteSession)
        {
            loggerService.AddAuditAsync(remoteSession, DetailedLogType.AddCamera, LogCategoryType.Action, LogKey.Parameter0, cameraName).FailOnFaulted();
        }

        private ApiDeviceCommunication GetCommunicationInformation(string address)
        {
            var communication = new ApiDeviceCommunication();
            IPAddress result;
            if (IPAddress.TryParse(address, out result))
            {
                communication.CommunicationMode = CommunicationMode.Ip;
                communication.IpAddress = result.ToString();
                communication.Hostname = string.Empty;
                communication.CustomAddress = string.Empty;
            }
            else if (UriHelper.IsWebUri(address))
            {
                communication.CommunicationMode = CommunicationMode.Custom;
                communication.IpAddress = string.Empty;
                communication.Hostname = string.Empty;
                communication.CustomAddress = address;
            }
            else
            {
                communication.CommunicationMode = CommunicationMode.DnsHostname;
                communication.IpAddress = string.Empty;
                communication.Hostname = address;
                communication.CustomAddress = string.Empty;
            }
            return communication;
        }

        /// <summary>
        /// Holds the chosen mode plus the three address fields; exactly one address field is
        /// non-empty after GetCommunicationInformation.
        /// </summary>
        private class ApiDeviceCommunication
        {
            public CommunicationMode CommunicationMode { get; set; }

            public string IpAddress { get; set; }

            public string Hostname { get; set; }

            public string CustomAddress { get; set; }
        }
    }
}
