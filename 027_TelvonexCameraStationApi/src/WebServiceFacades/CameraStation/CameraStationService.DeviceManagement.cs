/*
 * Serves the device-management operations of the camera station API: a fixed API version,
 * per-source capabilities and status, listing and switching IO ports, and forwarding PTZ commands
 * to a camera. Each public operation first runs the same development feature-toggle check. Most
 * then open a legacy database session, resolve the caller's identity, and check role permissions
 * and per-camera or per-port privileges before touching device services. Private helpers translate
 * internal capability, encoding, port type and port state values into the CameraStation contract
 * types, and report lookup failures as CameraStationFaultException faults. Device calls are
 * asynchronous but are awaited with Result, so their failures arrive wrapped in AggregateException
 * and are unwrapped here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Telvonex.CameraStationApi.WebServiceFacades.Common;
using Telvonex.CameraStationApi.WebServiceFacades.Error;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CA.Core;
using CA.Core.FeatureToggling;
using CA.Core.Threading;
using JetBrains.Annotations;
using Server.Common;
using Server.Common.DatabaseHandling;
using Server.Common.Transactions;
using Server.Streaming.MediaStreamingClient;
using Server.Video.Audio.Private.Adapters.Persistence;
using Server.Video.CameraCore;
using Server.Video.CameraCore.Private.Adapters.Persistence;
using WindowsClientApi.DeviceHandling.IO;
using Server.Common.UserHandling;
using Server.DeviceHandling.IO;
using Server.DeviceHandling.IO.Private.PortConfiguration.Adapters.Persistence;
using Server.DeviceHandling.DeviceCore;
using Server.DeviceHandling.DeviceCore.Private.Adapters.Persistence;
using Server.DeviceHandling.MaintenanceMode;
using Server.DeviceHandling.NetworkStatusMonitoring;
using Server.Video.Ptz;
using Server.Video.Ptz.Private.Adapters.Persistence;

namespace Telvonex.CameraStationApi.WebServiceFacades.CameraStation
{
    using CameraStation = Telvonex.CameraStationApi.CameraStation;

    public partial class CameraStationService
    {
        public virtual CameraStation.Version GetVersion()
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationDeviceManagementEnabled, nameof(GetVersion));

            // The version is a constant 2.5; it never depends on the database or on any device.
            var version = new CameraStation.Version
            {
                Major = 2,
                Minor = 5
            };
            return version;
        }

        public virtual CameraStation.SourceCapability GetSourceCapability([NotNull] string SourceToken)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationDeviceManagementEnabled, nameof(GetSourceCapability));

            using (var session = database.Legacy.BeginReadSession())
            {
                var remote = remotingService.GetCurrentSessionIdentityOrThrow();
                // The caller needs the ManageCameras role before the token is even resolved, so a
                // caller without the role learns nothing about which tokens exist.
                userService.AssertIdentityHasPermission(AcsRole.ManageCameras, remote);

                var camera = GetCameraVO(session, SourceToken);

                // Holding the role is not enough; the caller also needs access to this specific
                // camera, and a denial is reported as an InvalidCameraToken fault rather than as a
                // permission fault.
                if (!userService.GetCameraPrivileges((CameraId) camera.Id, remote).HasAccess)
                {
                    throw CameraStationFaultException.InvalidCameraToken("No access privileges to this camera.");
                }

                // The audio flag is read by the camera's device id, while the PTZ flag is read by
                // the camera id itself.
                var hasAudioIn = session.Read<AudioInfoVO>((DeviceId) camera.Device.Id).HasAudio;
                var hasPtz = session.Read<CameraPtzVO>((CameraId) camera.Id).HasPtz;

                // This asks the device for its capabilities over the network; see
                // GetVideoCapabilities for how its failures become faults.
                var videoCapabilities = GetVideoCapabilities(camera);
                var videoEncoderCapabilities = GetVideoEncoderCapabilities(videoCapabilities);

                // Both the encodings and the resolutions come from the first encoder only, and the
                // resolutions come from the first encoding of that encoder.
                var sourceCapabilities = new CameraStation.SourceCapability
                {
                    SourceToken = SourceToken,
                    HasAudioIn = hasAudioIn,
                    HasPtz = hasPtz,
                    VideoEncodings = GetVideoEncodings(videoEncoderCapabilities),
                    VideoResolutions = GetVideoResolutions(videoEncoderCapabilities)
                };

                return sourceCapabilities;
            }
        }

        public virtual CameraStation.SourceStatus GetSourceStatus([NotNull] string SourceToken)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationDeviceManagementEnabled, nameof(GetSourceStatus));

            using (var session = database.Legacy.BeginReadSession())
            {
                var remote = remotingService.GetCurrentSessionIdentityOrThrow();
                userService.AssertIdentityHasPermission(AcsRole.ManageCameras, remote);

                var camera = GetCameraVO(session, SourceToken);

                if (!userService.GetCameraPrivileges((CameraId) camera.Id, remote).HasAccess)
                {
                    throw CameraStationFaultException.InvalidCameraToken("No access privileges to this camera.");
                }

                // The status combines four independent sources. The enabled flag comes from the
                // camera record, and maintenance comes from the maintenance service. Recording
                // means an external recorder start was requested. Online is the cached network
                // status, not a live probe.
                return new CameraStation.SourceStatus
                {
                    SourceToken = SourceToken,
                    IsEnabled = camera.IsEnabled,
                    IsInMaintenance = DeviceMaintenanceService.IsInMaintenance((DeviceId) camera.Device.Id),
                    IsRecording = ExternalRecorderService.HasRequestedStart(new ValueObjectReference<CameraVO>(camera)),
                    IsOnline = NetworkStatusService.GetCachedStatus((DeviceId) camera.Device.Id).IsOk
                };
            }
        }

        /// <summary>
        /// The method picks candidate ports, keeps those the caller may read, and then pages them.
        /// For example, with 10 readable ports, Skip=3 and Take=4, Total is 10; the first 3 are
        /// removed, the list is trimmed to 4, and Taken is 4 and Skipped is 3.
        /// </summary>
        public virtual CameraStation.PortInformationList ListPorts(CameraStation.Filter Filter, 
                                                                    int Skip, 
                                                                    int Take)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationDeviceManagementEnabled, nameof(ListPorts));

            var list = new CameraStation.PortInformationList();
            var remote = remotingService.GetCurrentSessionIdentityOrThrow();
            using (var session = database.Legacy.BeginReadSession())
            {
                IList<IOPortVO> ports = new List<IOPortVO>();

                // Without include functions, every enabled port on every device is a candidate. On
                // the filtered path below, ports of the matched devices are taken without checking
                // IsEnabled.
                if (Filter == null || Filter.IncludeFunctions == null)
                {
                    foreach (var port in IOPortRepository.GetAll(session))
                    {
                        if (port.IsEnabled)
                        {
                            ports.Add(port);
                        }
                    }
                }
                else
                {
                    var devices = GetAllDevices(session, Filter);
                    if (devices == null)
                    {
                        throw CameraStationFaultException.InvalidIOConfiguration("No devices available.");
                    }
                    
                    foreach (var device in devices)
                    {
                        // Devices for which IsVapix returns false add no ports, and they raise no
                        // error.
                        if (IsVapix((DeviceId) device.Id))
                        {
                            var devicePorts = IOPortRepository.GetAllForDevice(session, (DeviceId) device.Id);
                            if (devicePorts != null)
                            {
                                // Concat builds a new list for each device, so the ports keep the
                                // order of the filter functions.
                                ports = ports.Concat(devicePorts.AsEnumerable()).ToList();
                            }
                        }
                    }
                }

                IList<IOPortVO> readablePorts = new List<IOPortVO>();
                // Privileges for all candidate ports are fetched in one call. The readable list
                // follows the order of that result, and First maps each privilege key back to the
                // first port with that id.
                foreach(var privilege in  userService.GetPortPrivileges(ports.Select(port => (Server.DeviceHandling.IO.IOPortId) port.Id).ToList(), remote))
                {
                    // A single null key fails the whole listing instead of skipping that entry.
                    if (privilege.Key == null)
                    {
                        throw CameraStationFaultException.InvalidIOConfiguration("One of the IO port privileges has a port which is set to null.");
                    }
                    if (privilege.Value.HasReadAccess)
                    {
                        readablePorts.Add(ports.First(port => port.Id == (int) privilege.Key));
                    }
                }
                ports = readablePorts;

                // Total counts the readable ports before paging, so clients can compute further
                // pages from it.
                list.Total = ports.Count;
                
                if (Skip > 0)
                {
                    // Ports are removed from the front one by one. The loop stops once the list is
                    // empty, so a Skip larger than the count leaves an empty page.
                    for (var index = 0; index < Skip && ports.Count > 0; index++)
                    {
                        ports.RemoveAt(0);
                    }
                }

                if (ports.Count > Take)
                {
                    // Trimming runs backwards from the end, so each RemoveAt leaves the indexes
                    // still to visit unchanged.
                    for (var index = ports.Count - 1; index >= Take; index--)
                    {
                        ports.RemoveAt(index);
                    }
                }
                
                list.Taken = ports.Count;
                // Skipped echoes the requested Skip rather than the number actually removed,
                // clamped at 0 for negative input. With 5 ports and Skip=20, Skipped is 20 and
                // Taken is 0.
                list.Skipped = Skip >= 0 ? Skip : 0;
                // An empty page leaves PortInformation as the list's constructor set it.
                if (ports.Count > 0)
                {
                    try
                    {
                        // ToPortInformation reads each port's live state. Any exception that
                        // IsNotFatal accepts, including the converter's own faults, is logged and
                        // re-raised as InternalDeviceError carrying the same message.
                        list.PortInformation = ports.Select(ToPortInformation).ToArray();
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        Log.Warn("IO port type conversion failed : {0}", e.Message);
                        throw CameraStationFaultException.InternalDeviceError(e.Message);
                    }
                }

                // The log shows Total, the count before paging, not the size of the returned page.
                Log.Debug("List IOs - found {0} IOs", list.Total);
            }

            return list;
        }

        public virtual void SetPort(CameraStation.PortInformation info)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationDeviceManagementEnabled, nameof(SetPort));

            // The token is validated before any database work; it must parse as the integer port
            // id that ToPortInformation emits.
            var portId = info.PortToken.TryParseInt();
            if (portId == null)
            {
                throw CameraStationFaultException.InvalidIOToken("Port token string has wrong format.");
            }
            IOState portState;
            // Only Opened and Closed map to a settable state. Unknown and Error can be reported by
            // ListPorts but are rejected here.
            switch (info.State)
            {
                case CameraStation.PortState.PortUnknown:
                    throw CameraStationFaultException.InvalidIOConfiguration("Port state cannot be set.");
                case CameraStation.PortState.PortOpened:
                    portState = IOState.Opened;
                    break;
                case CameraStation.PortState.PortClosed:
                    portState = IOState.Closed;
                    break;
                case CameraStation.PortState.PortError:
                    throw CameraStationFaultException.InvalidIOConfiguration("Port state cannot be set.");
                default:
                    throw CameraStationFaultException.InvalidIOConfiguration("Unidentified IO Port state.");
            }

            // A transaction is used because the output state is changed. Commit is reached only
            // after every check has passed, since each failure throws out of the using block
            // first.
            using (var session = database.Legacy.BeginTransaction())
            {
                var remote = remotingService.GetCurrentSessionIdentityOrThrow();
                // This needs the SetIO role, unlike the read operations, which need ManageCameras.
                userService.AssertIdentityHasPermission(AcsRole.SetIO, remote);

                var port = IOPortRepository.GetOrDefault(session, (Server.DeviceHandling.IO.IOPortId) portId.Value);
                if (port != null)
                {
                    // Only output ports can be driven; inputs and ports of Unknown type are both
                    // rejected with the same message.
                    if (port.PortType != IOPortType.Output)
                    {
                        throw CameraStationFaultException.InvalidIOConfiguration("IO Port is of type Input.");
                    }
                    // The SetIO role alone is not enough; the caller also needs write access to
                    // this particular port.
                    if (userService.GetPortPrivileges((Server.DeviceHandling.IO.IOPortId) port.Id, remote).HasWriteAccess)
                    {
                        IOService.SetOutputState(port, portState);
                    }
                    else
                    {
                        throw CameraStationFaultException.InvalidIOConfiguration($"This user is not allowed to set output state of the port {port.Name} ({port.Id}).");
                    }
                }
                else
                {
                    throw CameraStationFaultException.InvalidIOToken($"No port with id {portId} is available.");
                }
                database.Legacy.Commit(session);
            }
        }

        public virtual string SetPtzControlOperation([NotNull] string SourceToken, [NotNull] string PtzCommand)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationDeviceManagementEnabled, nameof(SetPtzControlOperation));
            
            int cameraId;
            // The read session only resolves the camera and checks PTZ access. It is disposed
            // before the command is sent, so it is not held open during the device call.
            using (var session = database.Legacy.BeginReadSession())
            {
                var camera = GetCameraVO(session, SourceToken);
                cameraId = camera.Id;
                AssertPtzAccess(session, cameraId);
            }

            try
            {
                // Result blocks until the device answers and wraps any failure in
                // AggregateException. The device's reply string is returned to the caller
                // unchanged.
                return PtzService.SendPtzCommandAsync(cameraId, PtzCommand, CancellationToken.None).Result;
            }
            catch (AggregateException a)
            {
                // Only device API errors are turned into an InternalDeviceError fault. Any other
                // failure is rethrown still wrapped in the AggregateException.
                if (a.InnerException is Telvonex.Net.Vapix.VapixApiException)
                {
                    throw CameraStationFaultException.InternalDeviceError("Ptz command not successful. Fault message: " + a.InnerException.Message);
                }
                throw;
            }
        }

        private VideoCapabilities GetVideoCapabilities(CameraVO camera)
        {
            try
            {
                return VapixVideoCapabilityService.GetCapabilitiesAsync((CameraId) camera.Id, CancellationToken.None).Result;
            }

            catch (AggregateException a)
            {
                // The whole aggregate is logged before the inner exception is classified.
                Log.Warn(a);
                try
                {
                    // Rethrowing the inner exception lets the catch clauses below sort it by type.
                    // SessionException becomes InvalidCameraToken and ServerException becomes
                    // InternalDeviceError; any other type escapes unwrapped.
                    throw a.InnerException.PreserveStackTrace();
                }
                catch (SessionException t)
                {
                    throw CameraStationFaultException.InvalidCameraToken(t.Message);
                }
                catch (ServerException t)
                {
                    throw CameraStationFaultException.InternalDeviceError(t.Message);
                }
            }
        }

        private static VideoEncoderCapabilities GetVideoEncoderCapabilities(VideoCapabilities videoCapabilities)
        {
            // Enumerable.First throws InvalidOperationException when the device reports no
            // encoders. Otherwise the first entry in the dictionary's enumeration order is used.
            var videoEncoderCapabilities = videoCapabilities.VideoEncoderCapabilities.Values.First();
            return videoEncoderCapabilities;
        }

        private static CameraStation.VideoEncoding[] GetVideoEncodings(VideoEncoderCapabilities videoEncoderCapabilities)
        {
            // H265 is dropped before mapping because ToVideoEncoding has no case for it and would
            // fail. Any other unmapped encoding would still reach its default branch.
            var encodings = videoEncoderCapabilities.VideoEncodingCapabilities.Keys.ToList()
                                                    .Where(e => e != VideoEncoding.H265)
                                                    .Select(ToVideoEncoding).ToArray();
            return encodings;
        }

        private static string[] GetVideoResolutions(VideoEncoderCapabilities videoEncoderCapabilities)
        {
            // The resolution strings come from each resolution's ToString and are taken from the
            // first encoding only, whichever encoding that is.
            var resolutions = videoEncoderCapabilities.VideoEncodingCapabilities.Values.First().Resolutions.Select(resolution => resolution.ToString()).ToArray();
            return resolutions;
        }

        private void AssertPtzAccess(ILegacyReadSession session, int cameraId)
        {
            var camera = session.Read<CameraPtzVO>((CameraId) cameraId);
            // A missing PTZ record is treated the same as a camera without PTZ: both raise
            // NotSupportedOperation.
            if (camera == null || !camera.HasPtz)
            {
                throw CameraStationFaultException.NotSupportedOperation("Device does not have PTZ, camera id: " + cameraId);
            }
            var remote = GetCurrentSessionIdentityOrThrow();
            // PTZ requires the dedicated HasPtzAccess privilege, not just the general camera
            // access checked by the other operations.
            if (!userService.GetCameraPrivileges((CameraId) cameraId, remote).HasPtzAccess)
            {
                throw CameraStationFaultException.InvalidCameraToken("User does not have PTZ access to cameraId= " + cameraId);
            }
        }

        private CameraStation.PortInformation ToPortInformation(IOPortVO port)
        {
            // Both ids are formatted with the invariant culture, so the tokens stay plain digits
            // whatever the server culture is. PortToken is the port id and token is the owning
            // device's id.
            var converted = new CameraStation.PortInformation
            {
                Name = port.Name,
                PortToken = port.Id.ToString(CultureInfo.InvariantCulture),
                token = port.Device.Id.ToString(CultureInfo.InvariantCulture)
            };

            switch (port.PortType)
            {
                case IOPortType.Input:
                    converted.Type = CameraStation.PortType.Input;
                    break;
                case IOPortType.Output:
                    converted.Type = CameraStation.PortType.Output;
                    break;
                case IOPortType.Unknown:
                    converted.Type = CameraStation.PortType.PortUnknown;
                    break;
                default:
                    throw CameraStationFaultException.InternalDeviceError("Unidentified IO Port type");
            }
            long revision;
            IOState state;
            // The state is read live through IOService each time a port is converted; the revision
            // is read but not used.
            IOService.GetStateAndRevision(port, out state, out revision);
            switch (state)
            {
                case IOState.Unknown:
                    converted.State = CameraStation.PortState.PortUnknown;
                    break;
                case IOState.Opened:
                    converted.State = CameraStation.PortState.PortOpened;
                    break;
                case IOState.Closed:
                    converted.State = CameraStation.PortState.PortClosed;
                    break;
                case IOState.Error:
                    converted.State = CameraStation.PortState.PortError;
                    break;
                default:
                    throw CameraStationFaultException.InternalDeviceError("Unidentified IO Port state");
            }
            return converted;
        }

        /// <summary>
        /// Every include function must use the SourceToken operand, and one of any other kind
        /// rejects the whole filter. An empty function list returns an empty device list, so
        /// ListPorts then returns no ports.
        /// </summary>
        private static IList<DeviceVO> GetAllDevices(ILegacyReadSession session, CameraStation.Filter filter)
        {
            if (filter == null)
            {
                return null;
            }

            var devices = new List<DeviceVO>();
            foreach (var function in filter.IncludeFunctions)
            {
                if (function.Operand == CameraStation.FilterOperand.SourceToken)
                {
                    devices.Add(GetDevice(session, function.Value));
                }
                else
                {
                    throw CameraStationFaultException.InvalidFilterOperand(
                        "The filter contain other than SourceToken type.");
                }
            }
            return devices;
        }

        /// <summary>
        /// The parameter is a camera token, but the result is the camera's owning device. Two
        /// cameras on the same device therefore yield that device twice.
        /// </summary>
        private static DeviceVO GetDevice(ILegacyReadSession session, string cameraId)
        {
            var id = cameraId.TryParseInt();
            if (id == null)
            {
                throw CameraStationFaultException.InvalidCameraToken("Camera token string was in wrong format.");
            }
            // The token is parsed first so that a malformed value and an unknown camera raise
            // different messages.
            var camera = session.Read<CameraVO>(id.Value);
            if (camera == null)
            {
                throw CameraStationFaultException.InvalidCameraToken("No camera found with id: " + cameraId);
            }

            return camera.Device;
        }

        /// <summary>
        /// Only H264, MJPG and Mpeg4 have contract equivalents; any other value fails through
        /// Asserter instead of being mapped.
        /// </summary>
        private static CameraStation.VideoEncoding ToVideoEncoding(VideoEncoding encoding)
        {
            switch (encoding)
            {
                case VideoEncoding.H264:
                    return CameraStation.VideoEncoding.H264;
                case VideoEncoding.MJPG:
                    return CameraStation.VideoEncoding.MJPG;
                case VideoEncoding.Mpeg4:
                    return CameraStation.VideoEncoding.Mpeg4;
                default:
                    throw Asserter.FailException("Unknown enum value {0}", encoding);
            }
        }
    }
}
