/*
 * Converts rule actions between the client's dependency-object models (the DO classes) and the
 * DTOs used for server communication, in both directions. ConvertToActionDto and ConvertToActionDO
 * dispatch on ActionType to one converter per action kind. Each converter copies scalar fields and
 * converts nested objects such as recipients, alarm procedures, access-control doors and camera
 * stream settings. The class holds no state of its own. The only outside dependency is the camera
 * cache, fetched through ServiceLocator when a record action is rebuilt; if the camera is not
 * cached, that conversion yields null.
 */
using Client.Common;
using System;
using System.Diagnostics.CodeAnalysis;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Application.Alarms;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.UI.Controls;
using Client.Configuration.Cameras.Record.Data;
using WindowsClientApi.AccessControl;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.Mail;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    /// <summary>
    /// This class contains methods used for converting DTOs to DOs and vice versa.
    /// </summary>
    internal static class DtoDOConverter
    {
        /// <summary>
        /// Converts a Dto to a DO.
        /// </summary>
        /// <param name="alarmProcedureDto"> Alarm Procedure Dto.</param>
        /// <returns> Alarm Procedure DO.</returns>
        public static AlarmProcedureDO ToAlarmProcedureDO(AlarmProcedureDto alarmProcedureDto)
        {
            // A missing procedure stays null. AlarmActionDO.Description chooses its text by
            // whether AlarmProcedure is null, so null has to survive the conversion.
            if (alarmProcedureDto == null)
            {
                return null;
            }

            // Only Id, Version, ServerId and FileName are carried over into the new DO.
            return new AlarmProcedureDO(alarmProcedureDto.Id, alarmProcedureDto.Version, alarmProcedureDto.ServerId) { FileName = alarmProcedureDto.FileName };
        }

        #region Convert known types

        [SuppressMessage(
            "Microsoft.Maintainability", 
            "CA1502:AvoidExcessiveComplexity", 
            Justification = "We want to minimize the number of methods working with what really is the same problem.")]
        internal static ActionDto ConvertToActionDto(ActionDO action)
        {
            if (action == null)
            {
                return null;
            }

            // ActionType must match the runtime subclass, because each branch casts with `as` and
            // passes the result straight to the typed converter.
            switch (action.ActionType)
            {
                case ActionType.Alarm:
                    return ConvertToAlarmActionDto(action as AlarmActionDO);
                case ActionType.Email:
                    return ConvertToEmailActionDto(action as EmailActionDO);
                case ActionType.IO:
                    return ConvertToIOActionDto(action as IOActionDO);
                case ActionType.Record:
                    return ConvertToRecordActionDto(action as RecordActionDO);
                case ActionType.LiveView:
                    return ConvertToLiveViewActionDto(action as LiveViewActionDO);
                case ActionType.HttpNotification:
                    return ConvertToHttpNotificationActionDto(action as HttpNotificationActionDO);
                case ActionType.AccessControl:
                    return ConvertToAccessControlActionDto(action as AccessControlActionDO);
                default:
                    // Any ActionType outside these seven cases is rejected. The message argument
                    // is "ActionType" and the parameter name is "action".
                    throw new ArgumentException("ActionType", "action");
            }
        }

        [SuppressMessage(
            "Microsoft.Maintainability", 
            "CA1502:AvoidExcessiveComplexity",
            Justification = "We want to minimize the number of methods working with what really is the same problem.")]
        internal static ActionDO ConvertToActionDO(ActionDto action)
        {
            if (action == null)
            {
                return null;
            }

            // Not every branch returns an object for non-null input: the Record branch returns
            // null when its camera cannot be found in the cache.
            switch (action.ActionType)
            {
                case ActionType.Alarm:
                    return ConvertToAlarmActionDO(action as AlarmActionDto);
                case ActionType.Email:
                    return ConvertToEmailActionDO(action as EmailActionDto);
                case ActionType.IO:
                    return ConvertToIOActionDO(action as IOActionDto);
                case ActionType.Record:
                    return ConvertToRecordActionDO(action as RecordActionDto);
                case ActionType.LiveView:
                    return ConvertToLiveViewActionDO(action as LiveViewActionDto);
                case ActionType.HttpNotification:
                    return ConvertToHttpNotificationActionDO(action as HttpNotificationActionDto);
                case ActionType.AccessControl:
                    return ConvertToAccessControlActionDO(action as AccessControlActionDto);
                default:
                    throw new ArgumentException("ActionType", "action");
            }
        }

        internal static EmailActionDto ConvertToEmailActionDto(EmailActionDO action)
        {
            // The DTO constructor takes only Id and Version, so the DO's ServerId is not sent.
            // Subject, Message and TimeBetweenEmail are copied unchanged.
            var emailActionDto = new EmailActionDto(action.Id, action.Version)
            {
                Subject = action.Subject,
                Message = action.Message,
                TimeBetweenEmail = action.TimeBetweenEmail
            };
            // Each recipient is converted one by one, in the same order as the DO's collection.
            foreach (var recipientDO in action.Recipients)
            {
                emailActionDto.Recipients.Add(ConvertToRecipientDto(recipientDO));
            }

            // Snapshot cameras are plain int ids, so they are copied as they are, with no
            // conversion.
            foreach (var camera in action.SnapshotFromCameras)
            {
                emailActionDto.SnapshotList.Add(camera);
            }

            return emailActionDto;
        }

        internal static EmailActionDO ConvertToEmailActionDO(EmailActionDto dto)
        {
            // The EmailActionDO constructor creates empty Recipients and SnapshotFromCameras
            // collections, which the loops below fill.
            var emailActionDo = new EmailActionDO(dto.Id, dto.Version, dto.ServerId)
            {
                Subject = dto.Subject,
                Message = dto.Message,
                TimeBetweenEmail = dto.TimeBetweenEmail
            };
            foreach (var recipientDto in dto.Recipients)
            {
                emailActionDo.Recipients.Add(ConvertToRecipientDO(recipientDto));
            }

            foreach (var snapshot in dto.SnapshotList)
            {
                emailActionDo.SnapshotFromCameras.Add(snapshot);
            }

            return emailActionDo;
        }

        internal static RecipientDO ConvertToRecipientDO(RecipientDto dto)
        {
            // The DO takes its ServerId from the DTO. The reverse converter below builds the DTO
            // without one.
            return new RecipientDO(dto.Id, dto.Version, dto.ServerId, dto.RecipientType, dto.Address);
        }

        internal static RecipientDto ConvertToRecipientDto(RecipientDO recipient)
        {
            // RecipientType and Address are the only payload; the DO's ServerId is not part of the
            // DTO.
            return new RecipientDto(recipient.Id, recipient.Version, recipient.RecipientType, recipient.Address);
        }

        internal static AlarmActionDto ConvertToAlarmActionDto(AlarmActionDO action)
        {
            // The fully qualified name is needed because this class is also called DtoDOConverter,
            // so the simple name would resolve to this class. The DO's AlarmDescription becomes
            // the DTO's Description.
            return new AlarmActionDto(action.Id, action.Version)
            {
                Title = action.Title,
                Description = action.AlarmDescription,
                AlarmProcedure = Client.Application.Alarms.DtoDOConverter.ToAlarmProcedureDto(action.AlarmProcedure)
            };
        }

        internal static LiveViewActionDto ConvertToLiveViewActionDto(LiveViewActionDO action)
        {
            // The DO's SelectedPtzPreset is sent as the DTO's PtzPreset. ConvertToLiveViewActionDO
            // maps it back the other way.
            return new LiveViewActionDto(action.Id, action.Version)
            {
                CameraId = action.CameraId,
                ViewId = action.ViewId,
                BringToFront = action.BringToFront,
                PtzPreset = action.SelectedPtzPreset
            };
        }

        internal static HttpNotificationActionDto ConvertToHttpNotificationActionDto(HttpNotificationActionDO action)
        {
            // The DTO's HasPasswordSet is filled from the DO's IsDirtyPassword flag, not from the
            // DO's own HasPasswordSet. The Password string is copied as it is.
            return new HttpNotificationActionDto(action.Id, action.Version)
            {
                Url = action.Url,
                IsAuthenticationRequired = action.IsAuthenticationRequired,
                UserName = action.UserName,
                Password = action.Password,
                HasPasswordSet = action.IsDirtyPassword,
                MethodType = action.MethodType,
                Body = action.Body,
                ContentType = action.ContentType
            };
        }

        internal static AccessControlActionDto ConvertToAccessControlActionDto(AccessControlActionDO action)
        {
            // A null door stays null. Otherwise the door is converted by the ToDto extension
            // below.
            AccessControlDoorDto doorDto = action.Door != null ? action.Door.ToDto() : null;
            var accessControlActionType = action.AccessControlActionType;
            return new AccessControlActionDto(action.Id, action.Version, doorDto, accessControlActionType);
        }

        internal static AccessControlActionDO ConvertToAccessControlActionDO(AccessControlActionDto action)
        {
            // Door goes through the To extension, which requires the DTO door to have both Id and
            // Version.
            return new AccessControlActionDO(action.Id, action.Version, action.ServerId)
                {
                    Door = action.Door != null ? action.Door.To() : null,
                    AccessControlActionType = action.AccessControlActionType
                };
        }

        internal static AccessControlDoorDto ToDto(this AccessControlDoor door)
        {
            return new AccessControlDoorDto(door.Id, door.Version, door.Name, door.Token);
        }

        internal static AccessControlDoor To(this AccessControlDoorDto dto)
        {
            // Id and Version must be non-null here because AccessControlDoor is built from their
            // .Value.
            Telvonex.Core.Contracts.Parameter.Requires(dto.Id != null);
            Telvonex.Core.Contracts.Parameter.Requires(dto.Version != null);
            return new AccessControlDoor(dto.Id.Value, dto.Version.Value, dto.Name, dto.Token);
        }

        internal static AlarmActionDO ConvertToAlarmActionDO(AlarmActionDto action)
        {
            // Goes through ToAlarmProcedureDO at the top of this class, which maps a null
            // procedure to null. The DTO's Description becomes the DO's AlarmDescription.
            return new AlarmActionDO(action.Id, action.Version, action.ServerId)
            {
                Title = action.Title,
                AlarmDescription = action.Description,
                AlarmProcedure = ToAlarmProcedureDO(action.AlarmProcedure)
            };
        }

        internal static LiveViewActionDO ConvertToLiveViewActionDO(LiveViewActionDto action)
        {
            return new LiveViewActionDO(action.Id, action.Version, action.ServerId)
            {
                ViewId = action.ViewId,
                CameraId = action.CameraId,
                BringToFront = action.BringToFront,
                SelectedPtzPreset = action.PtzPreset
            };
        }

        internal static HttpNotificationActionDO ConvertToHttpNotificationActionDO(HttpNotificationActionDto action)
        {
            // HasPasswordSet comes from the DTO. IsDirtyPassword is not set, so it keeps its
            // default of false until the password is edited.
            return new HttpNotificationActionDO(action.Id, action.Version, action.ServerId)
            {
                Url = action.Url,
                IsAuthenticationRequired = action.IsAuthenticationRequired,
                UserName = action.UserName,
                Password = action.Password,
                HasPasswordSet = action.HasPasswordSet,
                MethodType = action.MethodType,
                Body = action.Body,
                ContentType = action.ContentType
            };
        }

        internal static IOActionDto ConvertToIOActionDto(IOActionDO action)
        {
            // Only the port id is sent, not the Port object; with no Port the DO's own PortId is
            // sent.
            var ioActionDto = new IOActionDto(action.Id, action.Version)
            {
                PortId = action.Port != null ? action.Port.Id : action.PortId,
                NewState = action.NewState,
                IsPulse = action.IsPulse,
                IsTimedPulse = action.IsTimedPulse,
                PulseLength = action.PulseLength
            };

            return ioActionDto;
        }

        internal static IOActionDO ConvertToIOActionDO(IOActionDto action)
        {
            // A null DTO yields null, the same as in the dispatching ConvertToActionDO.
            if (action == null)
            {
                return null;
            }

            // Only PortId is restored here. Port stays null as the constructor leaves it, and
            // IOActionDO.Description returns its missing-information text until a Port is
            // assigned.
            return new IOActionDO(action.Id, action.Version, action.ServerId)
            {
                PortId = action.PortId,
                NewState = action.NewState,
                IsPulse = action.IsPulse,
                IsTimedPulse = action.IsTimedPulse,
                PulseLength = action.PulseLength
            };
        }

        internal static RecordActionDto ConvertToRecordActionDto(RecordActionDO action)
        {
            if (action == null)
            {
                return null;
            }
            // A zero pre-buffer is sent as null. For example, TimeSpan.Zero becomes null and comes
            // back as Zero in ConvertToRecordActionDO, while 5 seconds is sent as 5 seconds.
            var preBufferTimeSpan = action.PreBuffer == TimeSpan.Zero ? null : (TimeSpan?)action.PreBuffer;
            // CameraStreamConfiguration must be set. Camera id and quality level are read from it,
            // and its format, frame rate, resolution and compression are packed into a video
            // profile.
            return new RecordActionDto(
                action.Id,
                action.Version,
                action.CameraStreamConfiguration.CameraId,
                action.CameraStreamConfiguration.QualityLevel,
                action.CameraStreamConfiguration.ToVideoProfileDto(),
                preBufferTimeSpan, 
                action.PostBuffer);
        }

        internal static RecordActionDO ConvertToRecordActionDO(RecordActionDto action)
        {
            if (action == null)
            {
                return null;
            }
            var serverId = action.ServerId;
            // Rebuilds the stream configuration from the cached camera of the DTO's server.
            var cameraStream = ToCameraStreamConfiguration(action.QualityLevel, action.VideoProfile, action.CameraId, serverId);
            // If the camera is not in the cache, the whole action is dropped as null rather than
            // built without a stream configuration.
            if (cameraStream == null)
            {
                return null;
            }
            var recordActionDO = new RecordActionDO(action.Id, action.Version, serverId)
            {
                PreBuffer = action.PreBuffer ?? TimeSpan.Zero,
                PostBuffer = action.PostBuffer,
                CameraStreamConfiguration = cameraStream
            };
            return recordActionDO;
        }

        private static StreamConfigurationDO ToCameraStreamConfiguration(QualityLevel qualityLevel, VideoProfileDto videoProfile, int cameraId, Telvonex.ClientCommunication.Servers.ServerId server)
        {
            // Caches are kept per server, so the camera is looked up only among that server's
            // cameras.
            var cacheService = ServiceLocator.Get<ICacheService>();
            var cameraCache = cacheService.GetCache<ICameraCache>(server);
            // The lookup key pairs the numeric camera id with the server, since the same number
            // can exist on different servers.
            var cameraDO = cameraCache.FindById(new CameraId(cameraId, server));
            if (cameraDO == null)
            {
                return null;
            }

            // The rebuilt configuration gets id 0 and version 0, and is never marked as the
            // default recording configuration. Camera name and enabled state come from the cached
            // camera, and the resolution is stored as the profile's string form.
            return new StreamConfigurationDO(0, 0, server)
            {
                IsDefaultRecordingConfiguration = false,
                TargetFrameRate = videoProfile.FrameRate,
                VideoCompression = videoProfile.Compression,
                VideoFormat = videoProfile.Encoding.ToVideoFormatDto(),
                VideoResolution = videoProfile.Resolution.ToString(),
                CameraId = cameraDO.Id.Value,
                CameraName = cameraDO.Name,
                IsCameraEnabled = cameraDO.IsEnabled,
                QualityLevel = qualityLevel
            };
        }

        /// <summary>
        /// The DO keeps the older VideoFormatDto (Mjpeg, Mpeg4 and H264 keep their names in VideoEncodingDto; any
        /// other maps to H264) and goes through the stream model's conversion.
        /// </summary>
        private static VideoProfileDto ToVideoProfileDto(this StreamConfigurationDO source)
        {
            // Round trip example: a DO with VideoFormat Mpeg4 is sent as VideoEncodingDto.Mpeg4.
            // On the way back, ToVideoFormatDto turns it into Mpeg4 again, so Mjpeg, Mpeg4 and
            // H264 keep their values across both directions.
            return MediaConverter.ToVideoProfileDto(new StreamConfigurationModel
            {
                VideoEncoding = source.VideoFormat == WindowsClientApi.Streaming.MediaStreaming.Obsolete.VideoFormatDto.Mjpeg ? VideoEncodingDto.Mjpeg
                    : source.VideoFormat == WindowsClientApi.Streaming.MediaStreaming.Obsolete.VideoFormatDto.Mpeg4 ? VideoEncodingDto.Mpeg4 : VideoEncodingDto.H264,
                TargetFrameRate = source.TargetFrameRate,
                VideoResolution = source.VideoResolution,
                VideoCompression = source.VideoCompression
            });
        }

        /// <summary>
        /// Any encoding not listed, including ones added later, maps to H264.
        /// </summary>
        private static WindowsClientApi.Streaming.MediaStreaming.Obsolete.VideoFormatDto ToVideoFormatDto(this VideoEncodingDto videoEncoding)
        {
            // Example: Mjpeg maps to Mjpeg, while H264 and any other value reach the default
            // branch and map to H264.
            switch (videoEncoding)
            {
                case VideoEncodingDto.Mpeg4:
                    return WindowsClientApi.Streaming.MediaStreaming.Obsolete.VideoFormatDto.Mpeg4;
                case VideoEncodingDto.Mjpeg:
                    return WindowsClientApi.Streaming.MediaStreaming.Obsolete.VideoFormatDto.Mjpeg;
                default:
                    return WindowsClientApi.Streaming.MediaStreaming.Obsolete.VideoFormatDto.H264;
            }
        }
        #endregion
    }
}
