/*
 * Translates rule actions in both directions between the client's editable models and the DTOs
 * exchanged with the server. ConvertToActionDto and ConvertToActionModel switch on ActionType,
 * cast the action to its concrete type with as, and hand it to a converter for that type. Those
 * converters copy fields one by one and convert nested parts such as email recipients, doors and
 * alarm procedures. Models take their ServerId from the DTO, while DTOs are built from Id and
 * Version without a server id. Record actions are the one path that reads outside state: turning
 * one into a model looks its camera up in the camera cache service.
 */
using WindowsClientApi.AccessControl;
using WindowsClientApi.Common.Mail;
using System;
using Client.Application.Alarms;
using Telvonex.Core.Contracts;
using Client.Common;
using Client.Common.Cache.Cameras;
using Telvonex.ClientCommunication.Prism;
using WindowsClientApi;
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Streaming.MediaStreaming;
using AccessControlDoor = Client.Configuration.Rules.RuleHandling.Data.AccessControlDoor;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.MediaProfiles;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    /// <summary>
    /// Holds no fields, so every conversion depends only on its argument, except record actions,
    /// which also read the camera cache.
    /// </summary>
    internal static class DtoModelConverter
    {
        /// <summary>
        /// A null DTO returns null, so an alarm action without a procedure still has none after
        /// conversion. Otherwise the client-side procedure is built from Id, Version and ServerId,
        /// and FileName is then copied. ConvertToAlarmActionModel uses this method, while the
        /// outgoing direction uses Client.Application.Alarms.DtoModelConverter.ToAlarmProcedureDto.
        /// </summary>
        public static Client.Application.Alarms.AlarmProcedure ToAlarmProcedure(
            WindowsClientApi.Common.AlarmHandling.AlarmProcedureDto alarmProcedureDto
        )
        {
            if (alarmProcedureDto == null)
            {
                return null;
            }

            return new Client.Application.Alarms.AlarmProcedure(
                alarmProcedureDto.Id,
                alarmProcedureDto.Version,
                alarmProcedureDto.ServerId
            )
            {
                FileName = alarmProcedureDto.FileName,
            };
        }

        /// <summary>
        /// A null model returns null. Each of the fourteen ActionType cases casts with as, so the
        /// model's runtime type must match its ActionType; if it doesn't, the converter receives
        /// null. An ActionType with no case falls through to the ArgumentException below.
        /// </summary>
        internal static ActionDto ConvertToActionDto(ActionModel action)
        {
            if (action == null)
            {
                return null;
            }

            switch (action.ActionType)
            {
                case ActionType.CreateAndShowAlarm:
                    return ConvertToAlarmActionDto(action as AlarmActionModel);
                case ActionType.SendInfoAsEmail:
                    return ConvertToEmailActionDto(action as EmailActionModel);
                case ActionType.SetIOState:
                    return ConvertToIOActionDto(action as IOActionModel);
                case ActionType.StartRecording:
                    return ConvertToRecordActionDto(action as RecordActionModel);
                case ActionType.ShowLiveView:
                    return ConvertToLiveViewActionDto(action as LiveViewActionModel);
                case ActionType.MakeHttpCall:
                    return ConvertToHttpNotificationActionDto(action as HttpNotificationActionModel);
                case ActionType.ExecuteAccessControlAction:
                    return ConvertToAccessControlActionDto(action as AccessControlActionModel);
                case ActionType.SendMobileAppNotification:
                    return ConvertToMobileAppNotificationDto(action as MobileAppNotificationActionModel);
                case ActionType.ExecuteDeviceAction:
                    return ConvertToConfiguredComponentActionDto(action as ComponentActionModel);
                case ActionType.ActivateSirenAndLightProfile:
                    return ConvertToSirenAndLightActionDto(action as SirenAndLightActionModel);
                case ActionType.SetVirtualInputPortState:
                    return ConvertToVirtualIOActionDto(action as VirtualIOActionModel);
                case ActionType.TOGGLE_RULE_STATE:
                    return ConvertToTurnRulesOnOrOffActionDto(action as TurnRulesOnOrOffActionModel);
                case ActionType.Decoder:
                    return ConvertToDecoderActionDto(action as DecoderActionModel);
                case ActionType.CreateBookmark:
                    return ConvertToBookmarkActionDto(action as BookmarkActionModel);
            }

            // ArgumentException takes the message first and the parameter name second, so the
            // exception reads "ActionType" with the parameter name "action".
            throw new System.ArgumentException(nameof(action.ActionType), nameof(action));
        }

        /// <summary>
        /// Mirrors ConvertToActionDto with the same fourteen ActionType values, each routed to the
        /// reverse converter. A record DTO whose camera is not in the cache also comes back as null
        /// here, because ConvertToRecordActionModel returns null in that case.
        /// </summary>
        internal static ActionModel ConvertToActionModel(ActionDto action)
        {
            if (action == null)
            {
                return null;
            }

            switch (action.ActionType)
            {
                case ActionType.CreateAndShowAlarm:
                    return ConvertToAlarmActionModel(action as AlarmActionDto);
                case ActionType.SendInfoAsEmail:
                    return ConvertToEmailActionModel(action as EmailActionDto);
                case ActionType.SetIOState:
                    return ConvertToIOActionModel(action as IOActionDto);
                case ActionType.StartRecording:
                    return ConvertToRecordActionModel(action as RecordActionDto);
                case ActionType.ShowLiveView:
                    return ConvertToLiveViewActionModel(action as LiveViewActionDto);
                case ActionType.MakeHttpCall:
                    return ConvertToHttpNotificationActionModel(action as HttpNotificationActionDto);
                case ActionType.ExecuteAccessControlAction:
                    return ConvertToAccessControlActionModel(action as AccessControlActionDto);
                case ActionType.SendMobileAppNotification:
                    return ConvertToMobileAppNotificationModel(action as MobileAppNotificationActionDto);
                case ActionType.ExecuteDeviceAction:
                    return ConvertToComponentActionModel(action as ConfiguredComponentActionDto);
                case ActionType.ActivateSirenAndLightProfile:
                    return ConvertToSirenAndLightActionModel(action as SirenAndLightActionDto);
                case ActionType.SetVirtualInputPortState:
                    return ConvertToVirtualIOActionModel(action as VirtualIOActionDto);
                case ActionType.TOGGLE_RULE_STATE:
                    return ConvertToTurnRulesOnOrOffActionModel(action as TurnRulesOnOrOffActionDto);
                case ActionType.Decoder:
                    return ConvertToDecoderActionModel(action as DecoderActionDto);
                case ActionType.CreateBookmark:
                    return ConvertToBookmarkActionModel(action as BookmarkActionDto);
            }

            throw new System.ArgumentException(nameof(action.ActionType), nameof(action));
        }

        /// <summary>
        /// DeviceId is nullable on the model, and GetValueOrDefault sends 0 when no device is
        /// chosen. No server id is passed, so the DTO carries Id and Version alone.
        /// </summary>
        internal static ActionDto ConvertToSirenAndLightActionDto(SirenAndLightActionModel action)
        {
            return new SirenAndLightActionDto(
                action.Id,
                action.Version,
                action.DeviceId.GetValueOrDefault(),
                action.ProfileName,
                action.ActivateProfile,
                action.UseTriggerDuration
            );
        }

        /// <summary>
        /// Takes ServerId from the DTO and passes the other six values to the model constructor in
        /// the same order the DTO was built.
        /// </summary>
        internal static ActionModel ConvertToSirenAndLightActionModel(SirenAndLightActionDto action)
        {
            return new SirenAndLightActionModel(
                action.Id,
                action.Version,
                action.ServerId,
                action.DeviceId,
                action.ProfileName,
                action.ActivateProfile,
                action.UseTriggerDuration
            );
        }

        /// <summary>
        /// Follows the same rule as the siren action: a missing DeviceId is sent as default(int),
        /// which is 0.
        /// </summary>
        internal static ActionDto ConvertToVirtualIOActionDto(VirtualIOActionModel action)
        {
            return new VirtualIOActionDto(
                action.Id,
                action.Version,
                (action.DeviceId ?? default(int)),
                action.VirtualIOPort
            );
        }

        /// <summary>
        /// Builds the model with the DTO's ServerId, then copies the port and device id through the
        /// initializer.
        /// </summary>
        internal static ActionModel ConvertToVirtualIOActionModel(VirtualIOActionDto action)
        {
            return new VirtualIOActionModel(action.Id, action.Version, action.ServerId)
            {
                VirtualIOPort = action.VirtualIOPort,
                DeviceId = action.DeviceId
            };
        }

        /// <summary>
        /// Scalar fields go into the initializer. Each recipient is converted with
        /// ConvertToRecipientDto, and camera ids are added to SnapshotList, keeping the order of
        /// the model's lists. Both model lists are enumerated, so they must not be null.
        /// </summary>
        internal static EmailActionDto ConvertToEmailActionDto(EmailActionModel action)
        {
            EmailActionDto emailActionDto =
                new EmailActionDto(action.Id, action.Version)
                {
                    Subject = action.Subject,
                    Message = action.Message,
                    TimeBetweenEmail = action.TimeBetweenEmail,
                    DoAttachTriggerData = action.DoAttachTriggerData,
                };
            foreach (RecipientModel recipient in action.Recipients)
            {
                // Each recipient is converted individually because RecipientDto has no server id,
                // while RecipientModel has one.
                emailActionDto.Recipients.Add(ConvertToRecipientDto(recipient));
            }

            foreach (int cameraId in action.SnapshotFromCameras)
            {
                emailActionDto.SnapshotList.Add(cameraId);
            }

            return emailActionDto;
        }

        /// <summary>
        /// Reverses ConvertToEmailActionDto. SnapshotList fills SnapshotFromCameras, and every
        /// recipient keeps its own ServerId through ConvertToRecipientModel.
        /// </summary>
        internal static EmailActionModel ConvertToEmailActionModel(EmailActionDto dto)
        {
            EmailActionModel action = new EmailActionModel(dto.Id, dto.Version, dto.ServerId)
            {
                Subject = dto.Subject,
                Message = dto.Message,
                TimeBetweenEmail = dto.TimeBetweenEmail,
                DoAttachTriggerData = dto.DoAttachTriggerData
            };
            foreach (WindowsClientApi.Common.Mail.RecipientDto recipientDto in dto.Recipients)
            {
                action.Recipients.Add(ConvertToRecipientModel(recipientDto));
            }

            foreach (int camera in dto.SnapshotList)
            {
                action.SnapshotFromCameras.Add(camera);
            }

            return action;
        }

        /// <summary>
        /// Keeps the recipient DTO's ServerId. ConvertToRecipientDto, the opposite direction, does
        /// not pass it.
        /// </summary>
        internal static RecipientModel ConvertToRecipientModel(WindowsClientApi.Common.Mail.RecipientDto dto)
        {
            return new RecipientModel(dto.Id, dto.Version, dto.ServerId, dto.RecipientType, dto.Address);
        }

        /// <summary>
        /// Sends id, version, type and address only; the model's ServerId is not part of the DTO
        /// constructor.
        /// </summary>
        internal static RecipientDto ConvertToRecipientDto(RecipientModel recipient)
        {
            return new RecipientDto(recipient.Id, recipient.Version, recipient.RecipientType, recipient.Address);
        }

        /// <summary>
        /// The model's AlarmDescription goes to the DTO's Description. The procedure is converted
        /// by the alarm module's converter class of the same name, not by ToAlarmProcedure in this
        /// class.
        /// </summary>
        internal static AlarmActionDto ConvertToAlarmActionDto(AlarmActionModel action)
        {
            return new AlarmActionDto(action.Id, action.Version)
            {
                Title = action.Title,
                Description = action.AlarmDescription,
                NotificationDuration = action.NotificationDuration,
                AlarmProcedure = Client.Application.Alarms.DtoModelConverter.ToAlarmProcedureDto(
                    action.AlarmProcedure
                )
            };
        }

        /// <summary>
        /// The null-conditional access sends a null name and a null token when no PTZ preset is
        /// selected.
        /// </summary>
        internal static LiveViewActionDto ConvertToLiveViewActionDto(LiveViewActionModel action)
        {
            return new LiveViewActionDto(action.Id, action.Version)
            {
                CameraId = action.CameraId,
                UseTriggeredCamera = action.UseTriggeredCamera,
                ViewId = action.ViewId,
                BringToFront = action.BringToFront,
                PtzPresetName = action.SelectedPtzPreset?.Name,
                PtzPresetToken = action.SelectedPtzPreset?.Token,
                HotspotViewId = action.HotspotViewId,
            };
        }

        /// <summary>
        /// HasPasswordSet is filled from the model's IsDirtyPassword.
        /// ConvertToHttpNotificationActionModel instead fills the model's HasPasswordSet, so the
        /// two directions use different model properties for this flag.
        /// </summary>
        internal static HttpNotificationActionDto ConvertToHttpNotificationActionDto(HttpNotificationActionModel action)
        {
            return new HttpNotificationActionDto(action.Id, action.Version)
            {
                Url = action.Url,
                IsAuthenticationRequired = action.IsAuthenticationRequired,
                AuthenticationMethod = action.AuthenticationMethod,
                UserName = action.UserName,
                Password = action.Password,
                HasPasswordSet = action.IsDirtyPassword,
                MethodType = action.MethodType,
                Body = action.Body,
                ContentType = action.ContentType,
                IsMultiTriggeringEnabled = action.IsMultiTriggeringEnabled,
            };
        }

        /// <summary>
        /// A model without a door sends a null door. Otherwise ToDto copies Id, Version, Name and
        /// Token.
        /// </summary>
        internal static AccessControlActionDto ConvertToAccessControlActionDto(AccessControlActionModel action)
        {
            AccessControlDoorDto doorDto = action.Door != null ? ToDto(action.Door) : null;
            WindowsClientApi.Services.RuleHandling.Actions.AccessControlActionType accessControlActionType = action.AccessControlActionType;
            return new AccessControlActionDto(action.Id, action.Version, doorDto, accessControlActionType);
        }

        /// <summary>
        /// A non-null door is converted through To, which requires the DTO door to carry both Id
        /// and Version.
        /// </summary>
        internal static AccessControlActionModel ConvertToAccessControlActionModel(AccessControlActionDto action)
        {
            return new AccessControlActionModel(action.Id, action.Version, action.ServerId)
            {
                Door = action.Door != null ? To(action.Door) : null,
                AccessControlActionType = action.AccessControlActionType
            };
        }

        internal static BookmarkActionDto ConvertToBookmarkActionDto(BookmarkActionModel action)
        {
            return new BookmarkActionDto(action.Id, action.Version)
            {
                CameraId = action.CameraId,
                BookmarkName = action.BookmarkName,
                BookmarkDescription = action.BookmarkDescription,
            };
        }

        /// <summary>
        /// Copies the door's four values straight into the DTO constructor.
        /// </summary>
        internal static AccessControlDoorDto ToDto(AccessControlDoor door)
        {
            return new AccessControlDoorDto(door.Id, door.Version, door.Name, door.Token);
        }

        /// <summary>
        /// The DTO holds Id and Version as nullable values, while AccessControlDoor is built from
        /// plain values. Parameter.Requires checks that both are present before .Value reads them;
        /// on a missing value, .Value would throw InvalidOperationException.
        /// </summary>
        internal static AccessControlDoor To(AccessControlDoorDto dto)
        {
            Parameter.Requires(dto.Id.HasValue);
            Parameter.Requires(dto.Version.HasValue);
            return new AccessControlDoor(dto.Id.Value, dto.Version.Value, dto.Name, dto.Token);
        }

        /// <summary>
        /// Description maps back to AlarmDescription. A null procedure stays null, because
        /// ToAlarmProcedure returns null for null.
        /// </summary>
        internal static AlarmActionModel ConvertToAlarmActionModel(AlarmActionDto action)
        {
            return new AlarmActionModel(action.Id, action.Version, action.ServerId)
            {
                Title = action.Title,
                AlarmDescription = action.Description,
                NotificationDuration = action.NotificationDuration,
                AlarmProcedure = ToAlarmProcedure(action.AlarmProcedure)
            };
        }

        internal static LiveViewActionModel ConvertToLiveViewActionModel(LiveViewActionDto action)
        {
            // SelectedPtzPreset is always a new Preset, even when the DTO's name and token are
            // null. A model sent without a preset therefore comes back with a Preset whose Name
            // and Token are null, not with no preset.
            return new LiveViewActionModel(action.Id, action.Version, action.ServerId)
            {
                ViewId = action.ViewId,
                UseTriggeredCamera = action.UseTriggeredCamera,
                CameraId = action.CameraId,
                BringToFront = action.BringToFront,
                SelectedPtzPreset = new Client.Configuration.Cameras.ViewSettings.Preset(action.PtzPresetName, action.PtzPresetToken),
                HotspotViewId = action.HotspotViewId,
            };
        }
         
        /// <summary>
        /// Copies the same ten fields that ConvertToHttpNotificationActionDto sends, plus the DTO's
        /// ServerId through the constructor. Here HasPasswordSet is read from the DTO's
        /// HasPasswordSet.
        /// </summary>
        internal static HttpNotificationActionModel ConvertToHttpNotificationActionModel(HttpNotificationActionDto action)
        {
            return new HttpNotificationActionModel(action.Id, action.Version, action.ServerId)
            {
                Url = action.Url,
                IsAuthenticationRequired = action.IsAuthenticationRequired,
                AuthenticationMethod = action.AuthenticationMethod,
                UserName = action.UserName,
                Password = action.Password,
                HasPasswordSet = action.HasPasswordSet,
                MethodType = action.MethodType,
                Body = action.Body,
                ContentType = action.ContentType,
                IsMultiTriggeringEnabled = action.IsMultiTriggeringEnabled,
            };
        }

        /// <summary>
        /// Copies camera id, name and description, the same three fields ConvertToBookmarkActionDto
        /// sends.
        /// </summary>
        internal static BookmarkActionModel ConvertToBookmarkActionModel(BookmarkActionDto action)
        {
            return new BookmarkActionModel(action.Id, action.Version, action.ServerId)
            {
                CameraId = action.CameraId,
                BookmarkName = action.BookmarkName,
                BookmarkDescription = action.BookmarkDescription,
            };
        }

        /// <summary>
        /// Only the port's Id is sent. A null Port sends the stored PortId.
        /// </summary>
        internal static IOActionDto ConvertToIOActionDto(IOActionModel action)
        {
            // Unlike the record converter, this method has no null check, so the model must not be
            // null.
            IOActionDto actionDto =
                new IOActionDto(
                    action.Id,
                    action.Version
                );
            actionDto.PortId = action.Port != null ? action.Port.Id : action.PortId;
            // An explicit cast between two enums keeps the underlying numeric value. IOState and
            // IOStateDto members must therefore match by value, not by name.
            actionDto.NewState = (WindowsClientApi.DeviceHandling.IO.IOStateDto)action.NewState;
            actionDto.IsPulse = action.IsPulse;
            actionDto.IsTimedPulse = action.IsTimedPulse;
            actionDto.PulseLength = action.PulseLength;
            return actionDto;
        }

        /// <summary>
        /// A null DTO returns null. Only PortId is restored; Port is not set here. NewState is cast
        /// back by numeric value, just as the outgoing cast does.
        /// </summary>
        internal static IOActionModel ConvertToIOActionModel(IOActionDto action)
        {
            if (action == null)
            {
                return null;
            }

            return new IOActionModel(action.Id, action.Version, action.ServerId)
            {
                PortId = action.PortId,
                NewState = (WindowsClientApi.DeviceHandling.IO.IOState)action.NewState,
                IsPulse = action.IsPulse,
                IsTimedPulse = action.IsTimedPulse,
                PulseLength = action.PulseLength,
            };
        }

        /// <summary>
        /// A null model returns null. CameraId is nullable on the model and is read with .Value, so
        /// it must be set before conversion, or InvalidOperationException is thrown.
        /// </summary>
        internal static RecordActionDto ConvertToRecordActionDto(RecordActionModel action)
        {
            if (action == null)
            {
                return null;
            }

            // A zero pre-buffer is sent as null. For example, TimeSpan.Zero goes out as null,
            // while 5 seconds goes out as 5 seconds. ConvertToRecordActionModel turns null back
            // into TimeSpan.Zero, so both values survive a round trip.
            TimeSpan? preBuffer = action.PreBuffer != TimeSpan.Zero ? action.PreBuffer : (TimeSpan?)null;

            // The video profile argument is always null from this side; the requested quality
            // travels in QualityLevel. The remaining arguments follow it positionally, so their
            // order must match the RecordActionDto constructor.
            return new RecordActionDto(
                action.Id,
                action.Version,
                action.CameraId.Value,
                action.QualityLevel,
                videoProfile: null,
                preBuffer,
                action.PostBuffer,
                action.EventCategoryId,
                action.MaxDuration,
                action.CreateBookmarkOnRecord);
        }

        /// <summary>
        /// Copies the rule list, the follow-trigger flag, the delay and the target state into the
        /// DTO.
        /// </summary>
        internal static TurnRulesOnOrOffActionDto ConvertToTurnRulesOnOrOffActionDto(TurnRulesOnOrOffActionModel action)
        {
            return new TurnRulesOnOrOffActionDto(action.Id, action.Version)
            {
                Rules = action.Rules,
                ShouldFollowTrigger = action.ShouldFollowTrigger,
                DelayLength = action.DelayLength,
                State = action.State
            };
        }

        /// <summary>
        /// Passes DeviceId, ViewFrameId and ResumeTimeoutInSeconds to the constructor in that
        /// order.
        /// </summary>
        internal static DecoderActionDto ConvertToDecoderActionDto(DecoderActionModel action)
        {
            return new DecoderActionDto(action.Id, action.Version, action.DeviceId, action.ViewFrameId, action.ResumeTimeoutInSeconds);
        }

        /// <summary>
        /// A null DTO returns null. Otherwise the same three fields are copied back, and ServerId
        /// is taken from the DTO.
        /// </summary>
        internal static DecoderActionModel ConvertToDecoderActionModel(DecoderActionDto action)
        {
            if (action == null)
            {
                return null;
            }

            return new DecoderActionModel(action.Id, action.Version, action.ServerId)
            {
                DeviceId = action.DeviceId,
                ViewFrameId = action.ViewFrameId,
                ResumeTimeoutInSeconds = action.ResumeTimeoutInSeconds
            };
        }

        /// <summary>
        /// A null DTO returns null. Otherwise the four fields that
        /// ConvertToTurnRulesOnOrOffActionDto sends are copied back.
        /// </summary>
        internal static TurnRulesOnOrOffActionModel ConvertToTurnRulesOnOrOffActionModel(
            TurnRulesOnOrOffActionDto action
        )
        {
            if (action == null)
            {
                return null;
            }

            return new TurnRulesOnOrOffActionModel(action.Id, action.Version, action.ServerId)
            {
                Rules = action.Rules,
                ShouldFollowTrigger = action.ShouldFollowTrigger,
                DelayLength = action.DelayLength,
                State = action.State
            };
        }

        /// <summary>
        /// Needs the camera. ToCameraStreamConfiguration looks up the DTO's CameraId on the DTO's
        /// server, and if the cache has no such camera, the whole action converts to null. Only
        /// CameraName is taken from the looked-up configuration; every other field comes from the
        /// DTO.
        /// </summary>
        internal static RecordActionModel ConvertToRecordActionModel(
            RecordActionDto action
        )
        {
            if (action == null)
            {
                return null;
            }

            Telvonex.ClientCommunication.Servers.ServerId server = action.ServerId;
            // The DTO's VideoProfile must not be null, because ToCameraStreamConfiguration
            // requires it before looking up the camera.
            StreamConfigurationModel streamConfiguration = ToCameraStreamConfiguration(
                action.QualityLevel,
                action.VideoProfile,
                action.CameraId,
                server
            );

            // A null result here means the camera was not found in the cache, and the action is
            // dropped as null rather than built without a name.
            if (streamConfiguration == null)
            {
                return null;
            }
            return new RecordActionModel(action.Id, action.Version, server)
            {
                PreBuffer = action.PreBuffer ?? TimeSpan.Zero,
                PostBuffer = action.PostBuffer,
                CameraId = action.CameraId,
                CameraName = streamConfiguration.CameraName,
                QualityLevel = action.QualityLevel,
                EventCategoryId = action.EventCategoryId,
                MaxDuration = action.MaxDuration,
                CreateBookmarkOnRecord = action.CreateBookmarkOnRecord,
            };
        }

        /// <summary>
        /// Besides Id and Version, sends only the notification message and the associated camera
        /// id.
        /// </summary>
        private static MobileAppNotificationActionDto ConvertToMobileAppNotificationDto(MobileAppNotificationActionModel mobileAppNotificationActionModel)
        {
            return new MobileAppNotificationActionDto(
                mobileAppNotificationActionModel.Id,
                mobileAppNotificationActionModel.Version,
                mobileAppNotificationActionModel.NotificationMessage,
                mobileAppNotificationActionModel.AssociatedCameraId);
        }

        /// <summary>
        /// Builds the model with the DTO's ServerId, then copies the message and camera id through
        /// the initializer.
        /// </summary>
        private static MobileAppNotificationActionModel ConvertToMobileAppNotificationModel(MobileAppNotificationActionDto mobileAppNotificationActionDto)
        {
            return new MobileAppNotificationActionModel(
                mobileAppNotificationActionDto.Id,
                mobileAppNotificationActionDto.Version,
                mobileAppNotificationActionDto.ServerId)
            {
                NotificationMessage = mobileAppNotificationActionDto.NotificationMessage,
                AssociatedCameraId = mobileAppNotificationActionDto.AssociatedCameraId
            };
        }

        /// <summary>
        /// Requires a non-null video profile, then resolves ICameraCacheService through
        /// ServiceLocator. The camera is looked up by a CameraId built from the camera number and
        /// the server, so the same number on two servers refers to two different cameras. Returns
        /// null when the cache has no such camera.
        /// </summary>
        private static StreamConfigurationModel ToCameraStreamConfiguration(
            QualityLevel qualityLevel,
            VideoProfileDto videoProfile,
            int cameraId,
            Telvonex.ClientCommunication.Servers.ServerId server
        )
        {
            Parameter.RequiresNotNull(videoProfile);
            ICameraCacheService cameraCache = ServiceLocator.Get<ICameraCacheService>();
            Client.Common.Cameras.Data.CameraModel camera = cameraCache.FindCamera(new CameraId(cameraId, server));
            if (camera == null)
            {
                return null;
            }

            // Frame rate, compression, encoding and resolution come from the profile. Camera id,
            // name and enabled flag come from the cached camera. The resolution text is computed
            // only when the profile has a resolution; otherwise VideoResolution is null.
            return new StreamConfigurationModel(0, 0, server)
            {
                TargetFrameRate = videoProfile.FrameRate,
                VideoCompression = videoProfile.Compression,
                VideoEncoding = videoProfile.Encoding,
                VideoResolution = videoProfile.Resolution != null
                    ? Converter.ToImageResolution(videoProfile.Resolution).ResolutionText
                    : null,
                CameraId = camera.Id.Value,
                CameraName = camera.Name,
                IsCameraEnabled = camera.IsEnabled,
                QualityLevel = qualityLevel,
            };
        }

        /// <summary>
        /// Sends component id, component action id and ActionData positionally, after Id and
        /// Version.
        /// </summary>
        private static ConfiguredComponentActionDto ConvertToConfiguredComponentActionDto(ComponentActionModel componentActionModel)
        {
            return new ConfiguredComponentActionDto(
                componentActionModel.Id,
                componentActionModel.Version,
                componentActionModel.ComponentId,
                componentActionModel.ComponentActionId,
                componentActionModel.ActionData);
        }

        /// <summary>
        /// The fourth constructor argument is passed as null. ActionData is filled from
        /// ConfiguredComponentActionParameterValues, the DTO property that receives what
        /// ConvertToConfiguredComponentActionDto sends as ActionData.
        /// </summary>
        private static ComponentActionModel ConvertToComponentActionModel(ConfiguredComponentActionDto configuredComponentActionDto)
        {
            var actionModel = new ComponentActionModel(
                configuredComponentActionDto.Id,
                configuredComponentActionDto.Version,
                configuredComponentActionDto.ServerId,
                null)
            {
                ComponentId = configuredComponentActionDto.ComponentId,
                ComponentActionId = configuredComponentActionDto.ComponentActionId,
                ActionData = configuredComponentActionDto.ConfiguredComponentActionParameterValues
            };

            return actionModel;
        }
    }
}
