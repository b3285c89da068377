/*
 * Converts rule trigger data objects, which the client binds and edits, to and from the DTOs
 * exchanged with the rule service, in both directions. ConvertToTriggerDto and ConvertToTriggerDO
 * switch on TriggerType and hand the trigger, cast to its concrete class, to a per-type converter.
 * The access control door and point converters are shared by the access control trigger
 * conversion. Going to a DTO, most converters pass only id and version, and the metadata and
 * device event converters also pass ServerId. Going to a DO, every converter passes the DTO's
 * ServerId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Configuration.Rules.ButtonHandling;
using Client.Configuration.Rules.ManualTriggerWizard;
using Client.Configuration.Rules.RuleHandling.Data.Events;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using WindowsClientApi.AccessControl;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.IO;
using WindowsClientApi.Services.RuleHandling.Events;
using WindowsClientApi.Services.RuleHandling.Triggers;
using WindowsClientApi.Video.ButtonHandling;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    /// <summary>
    /// Stateless and static, so the conversions can be called in any order; each call builds new
    /// trigger objects and keeps no reference to them.
    /// </summary>
    internal static class DtoDOConverter
    {
        #region Access Control

        /// <summary>
        /// Copies id, version, name and token one to one; a null door is dereferenced, so callers
        /// check for null first, as ConvertToAccessControlTriggerDto does.
        /// </summary>
        internal static AccessControlDoorDto ToDoorDto(AccessControlDoor door) {
            return new AccessControlDoorDto(door.Id, door.Version, door.Name, door.Token);
        }

        internal static AccessControlPointDto ToAccessPointDto(AccessControlPoint accessPoint) {
            return new AccessControlPointDto(accessPoint.Id, accessPoint.Version, accessPoint.Name, accessPoint.Token, ToDoorDto(accessPoint.Door), accessPoint.Direction);
        }

        /// <summary>
        /// The two checks come before the casts to int, so a DTO without a database id or version
        /// fails with its own message instead of the error that casting a null int? raises.
        /// </summary>
        internal static AccessControlDoor To(AccessControlDoorDto dto) {
            Telvonex.Core.Contracts.Parameter.Requires(dto.Id != null, "The access control door is missing database id.");
            Telvonex.Core.Contracts.Parameter.Requires(dto.Version != null, "The access control door is missing database version.");
            return new AccessControlDoor((int)dto.Id, (int)dto.Version, dto.Name, dto.Token);
        }

        /// <summary>
        /// The nested door goes through To(AccessControlDoorDto) without a null check, so the
        /// point's door must be present and must carry an id and a version too.
        /// </summary>
        internal static AccessControlPoint To(AccessControlPointDto dto) {
            Telvonex.Core.Contracts.Parameter.Requires(dto.Id != null, "The access control point is missing database id.");
            Telvonex.Core.Contracts.Parameter.Requires(dto.Version != null, "The access control point is missing database version.");
            return new AccessControlPoint((int)dto.Id, (int)dto.Version, dto.Name, dto.Token, To(dto.Door), dto.Direction);
        }

        #endregion

        /// <summary>
        /// The trigger's class must match its TriggerType, because the as cast yields null on a
        /// mismatch and the chosen converter then reads members from that null. Tampering and
        /// CrossLine both become a MetadataTriggerDto; overload resolution on the cast type picks
        /// the right converter. Any other TriggerType throws ArgumentOutOfRangeException.
        /// </summary>
        internal static TriggerDto ConvertToTriggerDto(TriggerDO trigger) {
            switch (trigger.TriggerType) {
                case TriggerType.IoStateChange:
                    return ConvertToIOTriggerDto(trigger as IOTriggerDO);
                case TriggerType.MotionDetection:
                    return ConvertToMotionDetectionTriggerDto(trigger as MotionDetectionTriggerDO);
                case TriggerType.AlwaysActive:
                    return ConvertToAlwaysActiveTriggerDto(trigger as AlwaysActiveTriggerDO);
                case TriggerType.StartManualRecording:
                    return ConvertToManualRecordingTriggerDto(trigger as ManualRecordingTriggerDO);
                case TriggerType.SystemTrigger:
                    return ConvertToSystemTriggerDto(trigger as SystemTriggerDO);
                case TriggerType.Tampering:
                    return ConvertToMetadataTriggerDto(trigger as TamperingTriggerDO);
                case TriggerType.CrossLine:
                    return ConvertToMetadataTriggerDto(trigger as CrossLineTriggerDO);
                case TriggerType.DeviceEventTrigger:
                    return ConvertToDeviceEventDto(trigger as DeviceEventTriggerDO);
                case TriggerType.Manual_Trigger:
                    return ConvertToManualTriggerDto(trigger as ManualTriggerDO);
                case TriggerType.AccessControlTrigger:
                    return ConvertToAccessControlTriggerDto(trigger as AccessControlTriggerDO);
                default:
                    throw new ArgumentOutOfRangeException("trigger");
            }
        }

        /// <summary>
        /// Mirror of ConvertToTriggerDto. Tampering and CrossLine DTOs share MetadataTriggerDto, so
        /// the TriggerType alone decides which DO class is built.
        /// </summary>
        internal static TriggerDO ConvertToTriggerDO(TriggerDto trigger) {
            switch (trigger.TriggerType) {
                case TriggerType.IoStateChange:
                    return ConvertToIOTriggerDO(trigger as IOTriggerDto);
                case TriggerType.MotionDetection:
                    return ConvertToMotionDetectionTriggerDO(trigger as MotionDetectionTriggerDto);
                case TriggerType.AlwaysActive:
                    return ConvertToAlwaysActiveTriggerDO(trigger as AlwaysActiveTriggerDto);
                case TriggerType.StartManualRecording:
                    return ConvertToManualRecordingTriggerDO(trigger as ManualRecordingTriggerDto);
                case TriggerType.SystemTrigger:
                    return ConvertToSystemTriggerDO(trigger as SystemTriggerDto);
                case TriggerType.Tampering:
                    return ConvertToTamperingTriggerDO(trigger as MetadataTriggerDto);
                case TriggerType.CrossLine:
                    return ConvertToCrossLineTriggerDO(trigger as MetadataTriggerDto);
                case TriggerType.DeviceEventTrigger:
                    return ConvertToDeviceEventTriggerDO(trigger as DeviceEventTriggerDto);
                case TriggerType.Manual_Trigger:
                    return ConvertToManualTriggerDO(trigger as ManualTriggerDto);
                case TriggerType.AccessControlTrigger:
                    return ConvertToAccessControlDoorTriggerDO(trigger as AccessControlTriggerDto);
                default:
                    throw new ArgumentOutOfRangeException("trigger");

            }
        }

        /// <summary>
        /// An always-active trigger holds no settings, so only the identity fields and the server
        /// id move across.
        /// </summary>
        internal static AlwaysActiveTriggerDO ConvertToAlwaysActiveTriggerDO(AlwaysActiveTriggerDto trigger) {
            return new AlwaysActiveTriggerDO(trigger.Id,trigger.Version,trigger.ServerId);
        }

        /// <summary>
        /// The DTO gets no ServerId here; only id and version are passed.
        /// </summary>
        internal static AlwaysActiveTriggerDto ConvertToAlwaysActiveTriggerDto(AlwaysActiveTriggerDO trigger) {
            return new AlwaysActiveTriggerDto(trigger.Id, trigger.Version);
        }

        /// <summary>
        /// Door and access point are each optional; a null on the DO stays null on the DTO instead
        /// of being converted.
        /// </summary>
        internal static AccessControlTriggerDto ConvertToAccessControlTriggerDto(AccessControlTriggerDO trigger) {
            var accessControlTriggerType = trigger.AccessControlTriggerType;
            var door = trigger.Door != null ? ToDoorDto(trigger.Door) : null;
            var accessPoint = trigger.AccessPoint != null ? ToAccessPointDto(trigger.AccessPoint) : null;
            return new AccessControlTriggerDto(trigger.Id, trigger.Version, door, accessPoint, accessControlTriggerType);
        }

        /// <summary>
        /// Door and access point stay null when the DTO has none. When present they go through the
        /// To overloads, which require database ids and versions.
        /// </summary>
        internal static AccessControlTriggerDO ConvertToAccessControlDoorTriggerDO(AccessControlTriggerDto trigger) {
            return new AccessControlTriggerDO(trigger.Id, trigger.Version, trigger.ServerId) {
                AccessControlTriggerType = trigger.AccessControlTriggerType,
                Door = trigger.Door != null ? To(trigger.Door) : null,
                AccessPoint = trigger.AccessPoint != null ? To(trigger.AccessPoint) : null,
            };
        }

        /// <summary>
        /// Camera, device and hysteresis are copied under their DTO names CameraId and DeviceId.
        /// </summary>
        internal static MotionDetectionTriggerDto ConvertToMotionDetectionTriggerDto(MotionDetectionTriggerDO trigger) {
            return new MotionDetectionTriggerDto(trigger.Id, trigger.Version) {
                CameraId = trigger.Camera, DeviceId = trigger.Device, Hysteresis = trigger.Hysteresis,
            };
        }

        /// <summary>
        /// Reverse of the method above, with the DTO's ServerId added.
        /// </summary>
        internal static MotionDetectionTriggerDO ConvertToMotionDetectionTriggerDO(MotionDetectionTriggerDto trigger) {
            return new MotionDetectionTriggerDO(trigger.Id, trigger.Version, trigger.ServerId) {
                Camera = trigger.CameraId, Device = trigger.DeviceId, Hysteresis = trigger.Hysteresis
            };
        }

        /// <summary>
        /// Only PortId, TriggerState and Hysteresis reach the DTO; the port object itself is not
        /// sent.
        /// </summary>
        internal static IOTriggerDto ConvertToIOTriggerDto(IOTriggerDO trigger) {
            var returnTrigger = new IOTriggerDto(trigger.Id, trigger.Version);
            // The PortId on the DTO comes from the attached port object, not from the DO's own
            // PortId. The stored PortId is used only when no port is attached.
            if (trigger.Port != null)
                returnTrigger.PortId = trigger.Port.Id;
            else
                returnTrigger.PortId = trigger.PortId;

            returnTrigger.TriggerState = trigger.TriggerState;
            returnTrigger.Hysteresis = trigger.Hysteresis;
            return returnTrigger;
        }

        /// <summary>
        /// Only PortId is set, and the constructor leaves Port null. The DO's Description reports
        /// missing information until a Port object is assigned.
        /// </summary>
        internal static IOTriggerDO ConvertToIOTriggerDO(IOTriggerDto trigger) {
            return new IOTriggerDO(trigger.Id, trigger.Version, trigger.ServerId) {
                PortId = trigger.PortId, TriggerState = trigger.TriggerState, Hysteresis = trigger.Hysteresis
            };
        }

        /// <summary>
        /// A manual recording trigger has no settings beyond identity.
        /// </summary>
        internal static ManualRecordingTriggerDto ConvertToManualRecordingTriggerDto(ManualRecordingTriggerDO trigger) {
            return new ManualRecordingTriggerDto(trigger.Id, trigger.Version);
        }

        /// <summary>
        /// Reverse of the method above, with the DTO's ServerId added.
        /// </summary>
        internal static ManualRecordingTriggerDO ConvertToManualRecordingTriggerDO(ManualRecordingTriggerDto trigger) {
            return new ManualRecordingTriggerDO(trigger.Id, trigger.Version, trigger.ServerId);
        }

        /// <summary>
        /// Copies the event flags and the camera selection. The camera ids are added to the DTO's
        /// existing CameraIds collection instead of replacing it.
        /// </summary>
        internal static SystemTriggerDto ConvertToSystemTriggerDto(SystemTriggerDO trigger) {
            var returnTrigger = new SystemTriggerDto(trigger.Id,trigger.Version);
            returnTrigger.OnDiskFull = trigger.OnDiskFull;
            // Null entries are dropped while copying, so ids [1, null, 3] arrive as [1, 3].
            foreach (int? cameraId in trigger.CameraIds) {
                if (cameraId.HasValue) {
                    returnTrigger.CameraIds.Add(cameraId);
                }
            }
            // The names differ on the two sides: OnSelectedAllCameras on the DO becomes
            // AllCamerasSelected on the DTO.
            returnTrigger.AllCamerasSelected = trigger.OnSelectedAllCameras;
            returnTrigger.OnLostConnection = trigger.OnLostConnection;
            returnTrigger.OnNoContactWithDisk = trigger.OnNoContactWithDisk;
            returnTrigger.OnRecordingError = trigger.OnRecordingError;
            return returnTrigger;
        }

        /// <summary>
        /// Mirror of ConvertToSystemTriggerDto: null camera ids are skipped the same way, and the
        /// all-cameras flag is mapped back to OnSelectedAllCameras.
        /// </summary>
        internal static SystemTriggerDO ConvertToSystemTriggerDO(SystemTriggerDto trigger) {
            var returnTrigger = new SystemTriggerDO( trigger.Id, trigger.Version, trigger.ServerId);
            returnTrigger.OnDiskFull = trigger.OnDiskFull;
            foreach (int? cameraId in trigger.CameraIds) {
                if(cameraId.HasValue) {
                    returnTrigger.CameraIds.Add(cameraId);
                }
            }
            returnTrigger.OnSelectedAllCameras = trigger.AllCamerasSelected;
            returnTrigger.OnLostConnection = trigger.OnLostConnection;
            returnTrigger.OnNoContactWithDisk = trigger.OnNoContactWithDisk;
            returnTrigger.OnRecordingError = trigger.OnRecordingError;
            return returnTrigger;
        }

        /// <summary>
        /// Hysteresis on the DTO is fixed at 30 seconds and not read from the DO. The DO's own
        /// TriggerType is passed so the DTO keeps the Tampering type.
        /// </summary>
        private static MetadataTriggerDto ConvertToMetadataTriggerDto(TamperingTriggerDO tamperingTriggerDO) {
            return new MetadataTriggerDto(tamperingTriggerDO.ServerId, tamperingTriggerDO.Id, tamperingTriggerDO.Version, tamperingTriggerDO.TriggerType){
                CameraId = tamperingTriggerDO.Camera,
                DeviceId = tamperingTriggerDO.Device,
                Hysteresis = TimeSpan.FromSeconds(30)
            };
        }

        /// <summary>
        /// Same shape as the tampering converter, except that the hysteresis comes from the DO.
        /// </summary>
        private static MetadataTriggerDto ConvertToMetadataTriggerDto(CrossLineTriggerDO crossLineTriggerDO) {
            return new MetadataTriggerDto(crossLineTriggerDO.ServerId, crossLineTriggerDO.Id, crossLineTriggerDO.Version, crossLineTriggerDO.TriggerType){
                CameraId = crossLineTriggerDO.Camera,
                DeviceId = crossLineTriggerDO.Device,
                Hysteresis = crossLineTriggerDO.Hysteresis
            };
        }

        /// <summary>
        /// Device.Id is read directly, so the DO must have a device. The server id, id and version
        /// go to the constructor, and the rest goes through the initializer.
        /// </summary>
        private static DeviceEventTriggerDto ConvertToDeviceEventDto(DeviceEventTriggerDO deviceEventTriggerDO) {
            var returnValue = new DeviceEventTriggerDto(deviceEventTriggerDO.ServerId, deviceEventTriggerDO.Id, deviceEventTriggerDO.Version) {
                NiceName = deviceEventTriggerDO.NiceName,
                TopicFilter = deviceEventTriggerDO.TopicFilter,
                SubscriptionFilter = deviceEventTriggerDO.SubscriptionFilter,
                DeviceId = deviceEventTriggerDO.Device.Id,
                Hysteresis = deviceEventTriggerDO.Hysteresis,
                IsStateful = deviceEventTriggerDO.IsStateful
            };
            // CameraId is set only when the DO has a camera, so a DO without a camera leaves the
            // DTO's own CameraId untouched.
            if (deviceEventTriggerDO.Camera != null)
                returnValue.CameraId = deviceEventTriggerDO.Camera;
            // Each content filter becomes a new ContentFilterDto with the same name, value and
            // state flag, added to the DTO's Filter collection.
            foreach(ContentFilterDO filterDO in deviceEventTriggerDO.Filter)
                returnValue.Filter.Add(new ContentFilterDto { Name = filterDO.Name, Value = filterDO.Value, IsState = filterDO.IsState });
            return returnValue;
        }

        private static DeviceEventTriggerDO ConvertToDeviceEventTriggerDO(DeviceEventTriggerDto deviceEventTriggerDto) {
            // Id and Version are copied onto the DO here. Device becomes a minimal device
            // holding only the id, or null when the DTO has no device.
            var returnValue = new DeviceEventTriggerDO(deviceEventTriggerDto.ServerId) {
                Id = deviceEventTriggerDto.Id,
                Version = deviceEventTriggerDto.Version,
                NiceName = deviceEventTriggerDto.NiceName,
                TopicFilter = deviceEventTriggerDto.TopicFilter,
                SubscriptionFilter = deviceEventTriggerDto.SubscriptionFilter,
                Camera = deviceEventTriggerDto.CameraId,
                Device = deviceEventTriggerDto.DeviceId != null ? new MinimalDeviceDto((int) deviceEventTriggerDto.DeviceId) : null,
                Hysteresis = deviceEventTriggerDto.Hysteresis,
                IsStateful = deviceEventTriggerDto.IsStateful
            };

            // Filters are rebuilt one by one as new ContentFilterDO instances, so the DO holds its
            // own filter objects and not the DTO's.
            foreach(ContentFilterDto contentFilterDto in deviceEventTriggerDto.Filter)
                returnValue.Filter.Add(new ContentFilterDO{Name = contentFilterDto.Name, Value = contentFilterDto.Value, IsState = contentFilterDto.IsState});
            return returnValue;
        }

        /// <summary>
        /// Only camera, device, id and version are copied. The DTO's Hysteresis is not read, so a
        /// tampering DO built here gets none from the DTO.
        /// </summary>
        private static TamperingTriggerDO ConvertToTamperingTriggerDO(MetadataTriggerDto metadataTriggerDto) {
            return new TamperingTriggerDO(metadataTriggerDto.ServerId) {
                Camera = metadataTriggerDto.CameraId, Device = metadataTriggerDto.DeviceId, Id = metadataTriggerDto.Id,Version = metadataTriggerDto.Version
            };
        }

        /// <summary>
        /// Unlike tampering, the cross line DO keeps the DTO's hysteresis.
        /// </summary>
        private static CrossLineTriggerDO ConvertToCrossLineTriggerDO(MetadataTriggerDto metadataTriggerDto) {
            return new CrossLineTriggerDO(metadataTriggerDto.ServerId) {
                Camera = metadataTriggerDto.CameraId, Device = metadataTriggerDto.DeviceId, Id = metadataTriggerDto.Id, Version = metadataTriggerDto.Version, Hysteresis = metadataTriggerDto.Hysteresis
            };
        }

        /// <summary>
        /// The button binding updates are converted first and materialized with ToList, so the DTO
        /// holds lists instead of deferred sequences. The two update flags are copied as they
        /// stand, so the DTO reports the same changed bindings as the DO.
        /// </summary>
        private static ManualTriggerDto ConvertToManualTriggerDto(ManualTriggerDO manualTriggerDO) {
            // Map binding updates are passed to the shared button Converter as they are and listed
            // afterwards.
            IList<ButtonMapBindingUpdateDto> buttonMapBindingUpdateDto = Converter.ToButtonMapBindingUpdateDtos(manualTriggerDO.ButtonMapBindingUpdates).ToList();
            // Camera binding updates are listed before conversion as well as after, because this
            // Converter method is called with a list.
            IList<ButtonCameraBindingUpdateDto> buttonCameraBindingUpdateDtos = Converter.ToButtonCameraBindingUpdateDtos(manualTriggerDO.ButtonCameraBindingUpdates.ToList()).ToList();
            return new ManualTriggerDto(manualTriggerDO.Id, manualTriggerDO.Version) {
                ButtonConfiguration = Converter.ToDto(manualTriggerDO.ButtonConfiguration), TriggerOnToggled = manualTriggerDO.TriggerOnToggled, ButtonCameraBindingUpdate = buttonCameraBindingUpdateDtos, ButtonMapBindingUpdate = buttonMapBindingUpdateDto, IsCameraBindingsUpdated = manualTriggerDO.IsCameraBindingsUpdated, IsMapBindingsUpdated = manualTriggerDO.IsMapBindingsUpdated
            };
        }

        /// <summary>
        /// Button configuration and both binding-update collections go through the shared button
        /// Converter. The update flags are not set here, so they keep whatever ManualTriggerDO
        /// starts with.
        /// </summary>
        private static ManualTriggerDO ConvertToManualTriggerDO(ManualTriggerDto manualTriggerDto) {
            return new ManualTriggerDO(manualTriggerDto.Id, manualTriggerDto.Version, manualTriggerDto.ServerId) {
                ButtonConfiguration = Converter.FromDto(manualTriggerDto.ButtonConfiguration), TriggerOnToggled = manualTriggerDto.TriggerOnToggled, ButtonMapBindingUpdates = Converter.ConvertButtonMapBindingUpdatesFromDto(manualTriggerDto.ButtonMapBindingUpdate), ButtonCameraBindingUpdates = Converter.ConvertButtonCameraBindingUpdatesFromDto(manualTriggerDto.ButtonCameraBindingUpdate)
            };
        }
    }
}
