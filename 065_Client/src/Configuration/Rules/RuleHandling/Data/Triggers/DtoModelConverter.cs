/*
 * Translates rule triggers between the client's editable model classes and the DTO classes used to
 * exchange them, in both directions. ConvertToTriggerDto and ConvertToTriggerModel read the
 * TriggerType tag, cast with as to the matching subclass, and hand off to a per-type pair of
 * methods. Each pair copies the same fields across, renaming a few on the way, such as Camera to
 * CameraId or TriggerId to ComponentTriggerId. Models built from DTOs take the DTO's ServerId,
 * while DTO constructors get Id and Version but, except for device events, no ServerId. Access
 * control doors and points have their own helpers, which the access control trigger pair uses for
 * its optional nested objects.
 */
using WindowsClientApi.AccessControl;
using System;
using System.Linq;

using Telvonex.ClientCommunication.Servers;

using Client.Configuration.IO.Data;
using Client.Configuration.Rules.ButtonHandling;
using Client.Properties;

using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    internal static class DtoModelConverter
    {
        #region AccessControl
        /// <summary>
        /// Copies the four door fields across unchanged. The reverse direction,
        /// To(AccessControlDoorDto), requires the DTO's Id and Version to hold values.
        /// </summary>
        internal static AccessControlDoorDto ToDoorDto(AccessControlDoor door)
        {
            return new AccessControlDoorDto(door.Id, door.Version, door.Name, door.Token);
        }

        internal static AccessControlPointDto ToAccessPointDto(AccessControlPoint accessPoint)
        {
            return new AccessControlPointDto(accessPoint.Id, accessPoint.Version, accessPoint.Name, accessPoint.Token, ToDoorDto(accessPoint.Door), accessPoint.Direction);
        }

        internal static AccessControlDoor To(AccessControlDoorDto dto)
        {
            // The DTO's Id and Version are nullable, but the model constructor takes plain values.
            // Both are therefore checked with Parameter.Requires before .Value is read, and a door
            // DTO without a database id or version does not get past these checks.
            Telvonex.Core.Contracts.Parameter.Requires(dto.Id.HasValue, "The access control door is missing database id.");
            Telvonex.Core.Contracts.Parameter.Requires(dto.Version.HasValue, "The access control door is missing database version.");
            return new AccessControlDoor(dto.Id.Value, dto.Version.Value, dto.Name, dto.Token);
        }

        internal static AccessControlPoint To(AccessControlPointDto dto)
        {
            Telvonex.Core.Contracts.Parameter.Requires(dto.Id.HasValue, "The access control point is missing database id.");
            Telvonex.Core.Contracts.Parameter.Requires(dto.Version.HasValue, "The access control point is missing database version.");
            // The point gets the same checks as a door. Its nested door then goes through
            // To(AccessControlDoorDto), so the door's Id and Version are checked as well.
            return new AccessControlPoint(dto.Id.Value, dto.Version.Value, dto.Name, dto.Token, To(dto.Door), dto.Direction);
        }
        #endregion

        #region Triggers

        internal static TriggerDto ConvertToTriggerDto(TriggerModel trigger)
        {
            // Dispatches on the TriggerType tag rather than on the runtime type. The as cast gives
            // null when the object is not the matching subclass, and that null is what the
            // per-type converter receives. Any tag without a case here ends in
            // ArgumentOutOfRangeException.
            switch (trigger.TriggerType)
            {
                case TriggerType.StateBased:
                    return ConvertToIOTriggerDto(trigger as IOTriggerModel);
                case TriggerType.Motion:
                    return ConvertToMotionDetectionTriggerDto(trigger as MotionDetectionTriggerModel);
                case TriggerType.AlwaysActive:
                    return ConvertToAlwaysActiveTriggerDto(trigger as AlwaysActiveTriggerModel);
                case TriggerType.ManualRecording:
                    return ConvertToManualRecordingTriggerDto(trigger as ManualRecordingTriggerModel);
                case TriggerType.System:
                    return ConvertToSystemTriggerDto(trigger as SystemTriggerModel);
                case TriggerType.DeviceEvent:
                    // ConvertToDeviceEventDto returns null for a null model, so this case can
                    // yield a null TriggerDto.
                    return ConvertToDeviceEventDto(trigger as DeviceEventTriggerModel);
                case TriggerType.ManualTrigger:
                    return ConvertToManualTriggerDto(trigger as ManualTriggerModel);
                case TriggerType.AccessControl:
                    return ConvertToAccessControlTriggerDto(trigger as AccessControlTriggerModel);
                case TriggerType.Https:
                    return ConvertToHttpsTriggerDto(trigger as HttpsTriggerModel);
                case TriggerType.LiveView:
                    return ConvertToLiveViewTriggerDto(trigger as LiveViewTriggerModel);
                case TriggerType.ComponentTrigger:
                    return ConvertToComponentTriggerInstanceDto(trigger as ComponentTriggerModel);
                case TriggerType.ObjectDetection:
                    return ConvertToObjectDetectionTriggerDto(trigger as ObjectDetectionTriggerModel);
                case TriggerType.BodyWornActivatedLiveStream:
                    return ConvertToBodyWornActivatedLiveStreamTriggerDto(trigger as BodyWornLiveTriggerModel);
                default:
                    throw new ArgumentOutOfRangeException("trigger");
            }
        }

        internal static TriggerModel ConvertToTriggerModel(TriggerDto trigger)
        {
            // Mirrors ConvertToTriggerDto: each TriggerType maps to the same DTO subclass paired
            // with it there. A trigger type needs a case in both switches before it can be
            // converted in both directions.
            switch (trigger.TriggerType)
            {
                case TriggerType.StateBased:
                    return ConvertToIOTriggerModel(trigger as IOTriggerDto);
                case TriggerType.Motion:
                    return ConvertToMotionDetectionTriggerModel(trigger as MotionDetectionTriggerDto);
                case TriggerType.AlwaysActive:
                    return ConvertToAlwaysActiveTriggerModel(trigger as AlwaysActiveTriggerDto);
                case TriggerType.ManualRecording:
                    return ConvertToManualRecordingTriggerModel(trigger as ManualRecordingTriggerDto);
                case TriggerType.System:
                    return ConvertToSystemTriggerModel(trigger as SystemTriggerDto);
                case TriggerType.DeviceEvent:
                    return ConvertToDeviceEventTriggerModel(trigger as DeviceEventTriggerDto);
                case TriggerType.ManualTrigger:
                    return ConvertToManualTriggerModel(trigger as ManualTriggerDto);
                case TriggerType.AccessControl:
                    return ConvertToAccessControlDoorTriggerModel(trigger as AccessControlTriggerDto);
                case TriggerType.Https:
                    return ConvertToHttpsTriggerModel(trigger as HttpsTriggerDto);
                case TriggerType.LiveView:
                    return ConvertToLiveViewTriggerModel(trigger as LiveViewTriggerDto);
                case TriggerType.ComponentTrigger:
                    return ConvertToComponentTriggerInstanceModel(trigger as ComponentTriggerInstanceDto);
                case TriggerType.ObjectDetection:
                    return ConvertToObjectDetectionTriggerModel(trigger as ObjectDetectionTriggerDto);
                case TriggerType.BodyWornActivatedLiveStream:
                    return ConvertToBodyWornLiveTriggerModel(trigger as BodyWornActivatedLiveStreamTriggerDto);
                default:
                    throw new ArgumentOutOfRangeException("trigger");
            }
        }

        internal static ComponentTriggerModel ConvertToComponentTriggerInstanceModel(ComponentTriggerInstanceDto trigger)
        {
            // ComponentTriggerId on the DTO becomes TriggerId on the model. Id, Version, ServerId,
            // ComponentId and GroupId go through the constructor, and hysteresis, trigger id and
            // parameter values go through the initializer.
            var model = new ComponentTriggerModel(trigger.Id, trigger.Version, trigger.ServerId, trigger.ComponentId, trigger.GroupId)
            {
                Hysteresis = trigger.Hysteresis,
                TriggerId = trigger.ComponentTriggerId,
                ParameterValues = trigger.ParameterValues,
            };

            return model;
        }

        internal static AlwaysActiveTriggerModel ConvertToAlwaysActiveTriggerModel(AlwaysActiveTriggerDto trigger)
        {
            // An always-active trigger has no settings of its own, so only its identity and server
            // are passed.
            return new AlwaysActiveTriggerModel(trigger.Id, trigger.Version, trigger.ServerId);
        }

        internal static AlwaysActiveTriggerDto ConvertToAlwaysActiveTriggerDto(AlwaysActiveTriggerModel trigger)
        {
            return new AlwaysActiveTriggerDto(trigger.Id, trigger.Version);
        }

        internal static AccessControlTriggerDto ConvertToAccessControlTriggerDto(AccessControlTriggerModel trigger)
        {
            var triggerType = trigger.AccessControlTriggerType;
            // Door and access point are both optional. Each is converted only when it is set, and
            // a missing one stays null in the DTO.
            var door = trigger.Door != null ? ToDoorDto(trigger.Door) : null;
            var accessPoint = trigger.AccessPoint != null ? ToAccessPointDto(trigger.AccessPoint) : null;

            return new AccessControlTriggerDto(trigger.Id, trigger.Version, door, accessPoint, triggerType);
        }

        internal static AccessControlTriggerModel ConvertToAccessControlDoorTriggerModel(AccessControlTriggerDto trigger)
        {
            // Nested door and point DTOs pass through the To overloads, which require a database
            // id and version. A trigger that refers to a door or point lacking them cannot be
            // converted.
            return new AccessControlTriggerModel(trigger.Id, trigger.Version, trigger.ServerId)
            {
                AccessControlTriggerType = trigger.AccessControlTriggerType,
                Door = trigger.Door != null ? To(trigger.Door) : null,
                AccessPoint = trigger.AccessPoint != null ? To(trigger.AccessPoint) : null
            };
        }

        internal static HttpsTriggerDto ConvertToHttpsTriggerDto(HttpsTriggerModel trigger)
        {
            // Only the name and the hysteresis describe an HTTPS trigger, so those two values plus
            // its identity are all that cross over.
            return new HttpsTriggerDto(trigger.Id, trigger.Version, trigger.TriggerName, trigger.Hysteresis);
        }

        internal static HttpsTriggerModel ConvertToHttpsTriggerModel(HttpsTriggerDto trigger)
        {
            return new HttpsTriggerModel(trigger.Id, trigger.Version, trigger.ServerId)
            {
                TriggerName = trigger.TriggerName,
                Hysteresis = trigger.Hysteresis,
            };
        }

        internal static BodyWornActivatedLiveStreamTriggerDto ConvertToBodyWornActivatedLiveStreamTriggerDto(BodyWornLiveTriggerModel trigger)
        {
            // Like the always-active and manual-recording triggers, this type carries nothing
            // beyond its identity.
            return new BodyWornActivatedLiveStreamTriggerDto(trigger.Id, trigger.Version);
        }

        internal static BodyWornLiveTriggerModel ConvertToBodyWornLiveTriggerModel(BodyWornActivatedLiveStreamTriggerDto trigger)
        {
            return new BodyWornLiveTriggerModel(trigger.Id, trigger.Version, trigger.ServerId);
        }

        internal static MotionDetectionTriggerDto ConvertToMotionDetectionTriggerDto(MotionDetectionTriggerModel trigger)
        {
            // The model's Camera maps to CameraId and its Device to DeviceId.
            // ConvertToMotionDetectionTriggerModel does the reverse renaming.
            return new MotionDetectionTriggerDto(trigger.Id, trigger.Version)
            {
                CameraId = trigger.Camera,
                DeviceId = trigger.Device,
                Hysteresis = trigger.Hysteresis,
            };
        }

        internal static MotionDetectionTriggerModel ConvertToMotionDetectionTriggerModel(MotionDetectionTriggerDto trigger)
        {
            return new MotionDetectionTriggerModel(trigger.Id, trigger.Version, trigger.ServerId)
            {
                Camera = trigger.CameraId,
                Device = trigger.DeviceId,
                Hysteresis = trigger.Hysteresis
            };
        }

        internal static ObjectDetectionTriggerDto ConvertToObjectDetectionTriggerDto(ObjectDetectionTriggerModel trigger)
        {
            // Uses the same field mapping as the motion detection pair, but into the object
            // detection types.
            return new ObjectDetectionTriggerDto(trigger.Id, trigger.Version)
            {
                CameraId = trigger.Camera,
                DeviceId = trigger.Device,
                Hysteresis = trigger.Hysteresis,
            };
        }

        internal static ObjectDetectionTriggerModel ConvertToObjectDetectionTriggerModel(ObjectDetectionTriggerDto trigger)
        {
            return new ObjectDetectionTriggerModel(trigger.Id, trigger.Version, trigger.ServerId)
            {
                Camera = trigger.CameraId,
                Device = trigger.DeviceId,
                Hysteresis = trigger.Hysteresis
            };
        }

        // ToDto and To are deliberately different, due to the port that doesn't exist currently
        internal static IOTriggerDto ConvertToIOTriggerDto(IOTriggerModel trigger)
        {
            // PortId comes from the resolved Port. A model whose Port is still null sends its own
            // stored PortId.
            return new IOTriggerDto(trigger.Id, trigger.Version)
            {
                PortId = trigger.Port?.Id ?? trigger.PortId,
                TriggerState = (WindowsClientApi.DeviceHandling.IO.IOStateDto)trigger.TriggerState,
                Hysteresis = trigger.Hysteresis,
            };
        }

        internal static IOTriggerModel ConvertToIOTriggerModel(IOTriggerDto trigger)
        {
            // Only PortId is restored here. Port stays null from the constructor, so the model's
            // Description reports missing information until a Port is assigned. The cast turns the
            // DTO's state value back into the client's IOState type.
            return new IOTriggerModel(trigger.Id, trigger.Version, trigger.ServerId)
            {
                PortId = trigger.PortId,
                TriggerState = (WindowsClientApi.DeviceHandling.IO.IOState)trigger.TriggerState,
                Hysteresis = trigger.Hysteresis,
            };
        }

        internal static ManualRecordingTriggerDto ConvertToManualRecordingTriggerDto(ManualRecordingTriggerModel trigger)
        {
            // A manual recording trigger has no fields beyond its identity, in either direction.
            return new ManualRecordingTriggerDto(trigger.Id, trigger.Version);
        }

        internal static ManualRecordingTriggerModel ConvertToManualRecordingTriggerModel(ManualRecordingTriggerDto trigger)
        {
            return new ManualRecordingTriggerModel(trigger.Id, trigger.Version, trigger.ServerId);
        }

        internal static LiveViewTriggerModel ConvertToLiveViewTriggerModel(LiveViewTriggerDto trigger)
        {
            // A live view trigger carries only a camera id, held in Camera on the model and in
            // CameraId on the DTO.
            return new LiveViewTriggerModel(trigger.Id, trigger.Version, trigger.ServerId)
            {
                Camera = trigger.CameraId
            };
        }

        internal static LiveViewTriggerDto ConvertToLiveViewTriggerDto(LiveViewTriggerModel trigger)
        {
            return new LiveViewTriggerDto(trigger.Id, trigger.Version)
            {
                CameraId = trigger.Camera,
            };
        }

        internal static ComponentTriggerInstanceDto ConvertToComponentTriggerInstanceDto(ComponentTriggerModel trigger)
        {
            // Arguments are passed by position: id, version, hysteresis, component id, group id,
            // the model's TriggerId, then the parameter values.
            var dto = new ComponentTriggerInstanceDto(trigger.Id, trigger.Version, trigger.Hysteresis,
                                                        trigger.ComponentId, trigger.GroupId, trigger.TriggerId, trigger.ParameterValues);
            return dto;
        }

        internal static SystemTriggerDto ConvertToSystemTriggerDto(SystemTriggerModel trigger)
        {
            var dto = new SystemTriggerDto(trigger.Id, trigger.Version)
            {
                OnDiskFull = trigger.OnDiskFull,
            };

            // Camera ids are held as int?, and null entries are skipped. A model list of 3, null,
            // 7 therefore yields DTO ids 3 and 7. Each id is appended to the CameraIds collection
            // that the new DTO already holds.
            foreach (int? camera in trigger.CameraIds)
            {
                if (camera.HasValue)
                {
                    dto.CameraIds.Add(camera.Value);
                }
            }

            // OnSelectedAllCameras on the model and AllCamerasSelected on the DTO are the same
            // flag under different names.
            dto.AllCamerasSelected = trigger.OnSelectedAllCameras;
            dto.OnLostConnection = trigger.OnLostConnection;
            dto.OnNoContactWithDisk = trigger.OnNoContactWithDisk;
            dto.OnRecordingError = trigger.OnRecordingError;

            return dto;
        }

        internal static SystemTriggerModel ConvertToSystemTriggerModel(SystemTriggerDto trigger)
        {
            var newTrigger = new SystemTriggerModel(trigger.Id, trigger.Version, trigger.ServerId)
            {
                OnDiskFull = trigger.OnDiskFull,
            };

            // Applies the same null filtering as the other direction, adding each id into the new
            // model's CameraIds.
            foreach (int? camera in trigger.CameraIds)
            {
                if (camera.HasValue)
                {
                    newTrigger.CameraIds.Add(camera.Value);
                }
            }

            newTrigger.OnSelectedAllCameras = trigger.AllCamerasSelected;
            newTrigger.OnLostConnection = trigger.OnLostConnection;
            newTrigger.OnNoContactWithDisk = trigger.OnNoContactWithDisk;
            newTrigger.OnRecordingError = trigger.OnRecordingError;

            return newTrigger;
        }

        private static DeviceEventTriggerDto ConvertToDeviceEventDto(DeviceEventTriggerModel deviceEventTriggerModel)
        {
            // A null model gives a null DTO. The other per-type converters have no such check.
            if (deviceEventTriggerModel == null)
            {
                return null;
            }
            // Unlike the other DTOs, this constructor also takes the ServerId, as its first
            // argument. DeviceId is the device's Id, or null when no device is set.
            var dto = new DeviceEventTriggerDto(deviceEventTriggerModel.ServerId, deviceEventTriggerModel.Id, deviceEventTriggerModel.Version)
            {
                NiceName = deviceEventTriggerModel.NiceName,
                TopicFilter = deviceEventTriggerModel.TopicFilter,
                TopicDescription = deviceEventTriggerModel.TopicDescription,
                DeviceId = deviceEventTriggerModel.Device?.Id,
                Hysteresis = deviceEventTriggerModel.Hysteresis
            };

            // Each content filter is rebuilt as a ContentFilterDto from its property signature,
            // its value and its IsState flag, then added to the DTO's Filter collection.
            foreach (var contentFilter in deviceEventTriggerModel.Filter)
            {
                dto.Filter.Add(new WindowsClientApi.Services.RuleHandling.Events.ContentFilterDto(contentFilter.PropertySignature, contentFilter.Value, contentFilter.IsState));
            }

            return dto;
        }

        private static DeviceEventTriggerModel ConvertToDeviceEventTriggerModel(DeviceEventTriggerDto deviceEventTriggerDto)
        {
            // Filters go through ConvertToContentFilterModel on the DtoModelConverter in the
            // parent RuleHandling.Data namespace, which is a different class from this one. The
            // device is rebuilt as a MinimalDeviceDto that holds only the id, or is null when the
            // DTO has no DeviceId.
            var filters = deviceEventTriggerDto.Filter.Select(RuleHandling.Data.DtoModelConverter.ConvertToContentFilterModel).ToList();
            var device = deviceEventTriggerDto.DeviceId != null ? new WindowsClientApi.DeviceHandling.Devices.MinimalDeviceDto(deviceEventTriggerDto.DeviceId.Value) : null;

            return new DeviceEventTriggerModel(deviceEventTriggerDto.ServerId, deviceEventTriggerDto.Id,
                deviceEventTriggerDto.Version, device, deviceEventTriggerDto.Hysteresis,
                deviceEventTriggerDto.NiceName, deviceEventTriggerDto.TopicDescription,
                deviceEventTriggerDto.TopicFilter, filters
            );
        }

        private static ManualTriggerDto ConvertToManualTriggerDto(ManualTriggerModel manualTriggerModel)
        {
            // Both binding-update collections go through the button handling Converter and are
            // turned into lists; the camera updates are also listed before they are converted.
            var updatedMapBindings = Converter.ToButtonMapBindingUpdateDtos(manualTriggerModel.ButtonMapBindingUpdates).ToList();
            var updatedCameraBindings = Converter.ToButtonCameraBindingUpdateDtos(manualTriggerModel.ButtonCameraBindingUpdates.ToList()).ToList();

            // The IsCameraBindingsUpdated and IsMapBindingsUpdated flags are copied alongside the
            // two lists.
            return new ManualTriggerDto(manualTriggerModel.Id, manualTriggerModel.Version)
            {
                ButtonConfiguration = Converter.ToDto(manualTriggerModel.ButtonConfiguration),
                TriggerOnToggled = manualTriggerModel.TriggerOnToggled,
                ButtonCameraBindingUpdate = updatedCameraBindings.ToList(),
                ButtonMapBindingUpdate = updatedMapBindings.ToList(),
                IsCameraBindingsUpdated = manualTriggerModel.IsCameraBindingsUpdated,
                IsMapBindingsUpdated = manualTriggerModel.IsMapBindingsUpdated,
            };
        }

        private static ManualTriggerModel ConvertToManualTriggerModel(ManualTriggerDto manualTriggerDto)
        {
            // Sets the button configuration, the toggle flag and both binding-update lists through
            // the Converter's FromDto methods. The two binding-updated flags are not set here and
            // keep whatever value the model starts with.
            return new ManualTriggerModel(manualTriggerDto.Id, manualTriggerDto.Version, manualTriggerDto.ServerId)
            {
                ButtonConfiguration = Converter.FromDto(manualTriggerDto.ButtonConfiguration),
                TriggerOnToggled = manualTriggerDto.TriggerOnToggled,
                ButtonMapBindingUpdates = Converter.ConvertButtonMapBindingUpdatesFromDto(manualTriggerDto.ButtonMapBindingUpdate),
                ButtonCameraBindingUpdates = Converter.ConvertButtonCameraBindingUpdatesFromDto(manualTriggerDto.ButtonCameraBindingUpdate),
            };
        }
        #endregion
    }
}
