/*
 * Translates camera data between server DTOs and the client's models and view models.
 * ConvertToCameraDOList passes each CameraDto to ConvertToCameraDo. That method builds
 * capabilities, presets, live view settings, the video view and transforms through the private
 * helpers, and hands device, network, privilege, recording and feature data to other converters.
 * The only reverse conversion is from MinimalCameraViewModel to MinimalCameraDto. Every member is
 * static and no state is kept.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Client.Common.Cameras.Data;
using Client.Common.Extensions;
using Client.Configuration.Cameras.CameraConfiguration;
using Client.Configuration.Cameras.ViewSettings;
using Client.Configuration.Server.UserPermission.Data;
using Client.Management.AssignIP.Data;
using Client.Views.Settings.LiveViewSettings;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using WindowsClientApi.Common;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.VideoSourceHandling.Ptz;

namespace Client.Common.Cameras
{
    static class DtoDOConverter
    {
        /// <summary>
        /// A null DTO gives null rather than an exception.
        /// </summary>
        public static MinimalCameraViewModel ConvertToCameraViewModel(MinimalCameraDto? camera)
        {
            if (camera == null) return null;

            return new MinimalCameraViewModel(
                camera.Id,
                camera.Version,
                camera.ServerId,
                camera.Name
            );
        }

        /// <summary>
        /// Keeps input order with one model per DTO. A null list fails at the foreach, and an
        /// exception on any element aborts the whole list.
        /// </summary>
        public static ObservableCollection<CameraModel> ConvertToCameraDOList(IList<CameraDto> cameraDtoList)
        {
            var result = new ObservableCollection<CameraModel>();

            foreach (var cameraDto in cameraDtoList)
            {
                result.Add(ConvertToCameraDo(cameraDto));
            }

            return result;
        }

        /// <summary>
        /// Two flags are renamed on the way: IsPtzAutotrackingSupported becomes HasPtzAutotracking
        /// and SupportsRemovableOverlay becomes SupportsRemovableOverlays. TiltOrientation,
        /// SupportsDewarp, LensParameters, TransformTable and SupportsLicencePlate are not set
        /// here, so they keep whatever the constructor leaves.
        /// </summary>
        public static CameraCapabilities ConvertToCameraCapabilitiesDO(CameraCapabilitiesDto dto)
        {
            Parameter.RequiresNotNull(dto);

            // Each transform DTO goes through ToVideoTransform, so one unsupported transform type
            // throws and no capabilities object is returned.
            return new CameraCapabilities()
            {
                HasPtz = dto.HasPtz,
                HasAreaZoom = dto.HasAreaZoom,
                HasPtzMoveToCenter = dto.HasPtzMoveToCenter,
                HasTraverse = dto.HasTraverse,
                HasFocus = dto.HasFocus,
                HasMotionDetection = dto.HasMotionDetection,
                HasAudio = dto.HasAudio,
                SupportsImageConfiguration = dto.SupportsImageConfiguration,
                SupportsSnapshot = dto.SupportsSnapshot,
                VideoTransforms = dto.VideoTransforms.Select(ToVideoTransform).ToList(),
                HasPtzAutotracking = dto.IsPtzAutotrackingSupported,
                OverrideColor = dto.OverrideColor,
                RemovableOverlayEnabledDtos = dto.RemovableOverlayEnabledDtos,
                SupportsRemovableOverlays = dto.SupportsRemovableOverlay
            };
        }

        /// <summary>
        /// Requires a set Id. Only Id and Name are sent; the view model's Version and ServerId are
        /// dropped.
        /// </summary>
        public static MinimalCameraDto ConvertToCameraDto(MinimalCameraViewModel camera)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.Requires(camera.Id.HasValue);

            return new MinimalCameraDto(camera.Id.Value, camera.Name);
        }

        /// <summary>
        /// Fields are first staged on a temporary model. The model returned is a second instance
        /// with the same id, version and server id, filled by passing the staged one to Update.
        /// </summary>
        private static CameraModel ConvertToCameraDo(CameraDto cameraDto)
        {
            Parameter.RequiresNotNull(cameraDto);
            Parameter.RequiresNotNull(cameraDto.Device);

            var userPrivileges = Configuration.Server.UserPermission.Data.DtoDOConverter.ConvertToTotalUserCameraPrivilegesDO(cameraDto.UserPrivileges);

            var cameraModel = new CameraModel(cameraDto.Id, cameraDto.Version, cameraDto.ServerId)
            {
                Name = cameraDto.Name,
                Description = cameraDto.Description,
                IsEnabled = cameraDto.IsEnabled,
                VideoView = ToVideoView(cameraDto.VideoView),
                Index = cameraDto.Index,
                Capabilities = ConvertToCameraCapabilitiesDO(cameraDto.Capabilities),
                Device = Data.DtoDOConverter.ConvertToDeviceModel(cameraDto.Device),
                UserPrivileges = userPrivileges
            };

            // A missing PTZ preset list becomes empty. For example, null PtzPresets skips ToArray,
            // ToPresets returns null, and ?? supplies a new list. Missing digital presets on the
            // next line stay null.
            cameraModel.PtzPresets = ToPresets(cameraDto.PtzPresets?.ToArray())?.ToList() ?? new List<Preset>();
            cameraModel.DigitalPtzPresets = ToDigitalPresets(cameraDto.DigitalPtzPresets?.ToArray())?.ToList();
            cameraModel.PtzPresetMaxLength = cameraDto.PtzPresetMaxLength;
            cameraModel.LiveViewSettings = ConvertToLiveViewSettings(cameraDto.LiveViewSettings);
            cameraModel.CameraMediaProfilesDtos = cameraDto.CameraMediaProfilesDtos;
            cameraModel.IsManualRecordingRuleEnabled = cameraDto.IsManualRecordingEnabled;
            cameraModel.CreateBookmarkOnRecord = cameraDto.CreateBookmarkOnRecord;
            cameraModel.HasWhitelistedHttpsCertificate = cameraDto.HasWhitelistedHttpsCertificate;

            // Runs after the initializer so that Device already holds the converted device model.
            cameraModel.Device.NetworkSettings = Management.AssignIP.Data.DtoDOConverter.ConvertToNetworkSettings(
                        cameraDto.Device.NetworkSettings);
            cameraModel.DisplayAddressString = cameraDto.Device.DeviceConnection.MainAddress;
            cameraModel.RecordingStates = Configuration.Cameras.Record.AcsDtoDOConverter.ConvertToRecordingStates(cameraDto.RecordingStates);
            cameraModel.SpeakerSupport = cameraDto.SpeakerSupport;
            cameraModel.CameraFeatures = LiveView.CameraFeatures.DtoDoConverter.ConvertToCameraFeatureGroup(cameraDto.CameraFeatures);

            // The bare nullable speaker id is paired with the camera's own ServerId. When it is
            // absent, SpeakerDeviceId is left untouched.
            if (cameraDto.SpeakerDeviceId != null)
            {
                cameraModel.SpeakerDeviceId = new IdDto(cameraDto.ServerId, cameraDto.SpeakerDeviceId.Value);
            }

            var result = new CameraModel(cameraDto.Id, cameraDto.Version, cameraDto.ServerId);
            result.Update(cameraModel, null, true);
            return result;
        }

        /// <summary>
        /// Null in gives null out.
        /// </summary>
        private static LiveViewSettings? ConvertToLiveViewSettings(LiveViewSettingsDto? liveViewSettingsDto)
        {
            if (liveViewSettingsDto == null)
                return null;
            return new LiveViewSettings
            {
                Version = liveViewSettingsDto.Version,
                BufferDuration = liveViewSettingsDto.BufferDuration,
                ShowAutotrackingObjects = liveViewSettingsDto.ShowAutotrackingObjects,
                ShowAutotrackingZones = liveViewSettingsDto.ShowAutotrackingZones
            };
        }

        /// <summary>
        /// Sorts by name with the current culture's comparer, so the order can change with the UI
        /// culture. Under an English culture "Alpha", "entrance", "Zoom" keep that order, where an
        /// ordinal sort would put "Zoom" before "entrance". Null input stays null.
        /// </summary>
        private static IReadOnlyList<Preset>? ToPresets(IReadOnlyList<PtzPresetRecordDto>? ptzPresets)
        {
            return ptzPresets?.Select(ToPreset).OrderBy(p => p.Name, StringComparer.CurrentCulture)
                             .ToArray();
        }

        private static Preset ToPreset(PtzPresetRecordDto preset)
        {
            return new Preset(preset.Name, preset.Token);
        }

        /// <summary>
        /// Uses the same null handling and culture-sensitive name order as ToPresets.
        /// </summary>
        private static IReadOnlyList<DigitalPreset>? ToDigitalPresets(IReadOnlyList<DigitalPtzPresetDto>? digitalPtzPresets)
        {
            return digitalPtzPresets?.Select(ToDigitalPreset).OrderBy(p => p.Name, StringComparer.CurrentCulture)
                             .ToArray();
        }

        private static DigitalPreset ToDigitalPreset(DigitalPtzPresetDto preset)
        {
            return new DigitalPreset(preset.Id, preset.Name, preset.Pan, preset.Tilt, preset.Zoom);
        }

        /// <summary>
        /// Returns null for a missing view, so CameraModel.VideoView can be null.
        /// </summary>
        private static VideoView ToVideoView(VideoViewDto? videoView)
        {
            if (videoView == null)
                return null;

            return new VideoView(videoView.Token, videoView.Name);
        }

        /// <summary>
        /// Only dewarp and stitching DTOs map to a transform; any other subtype throws
        /// ArgumentOutOfRangeException. A null argument matches neither type pattern, so it also
        /// reaches the discard arm and throws.
        /// </summary>
        [return: NotNull]
        private static VideoTransform ToVideoTransform([NotNull] VideoTransformDto videoTransform) => videoTransform switch
        {
            VideoDewarpTransformDto d => new VideoDewarpTransform(d),
            VideoStitchingTransformDto s => new VideoStitchingTransform(s),
            _ => throw new ArgumentOutOfRangeException(nameof(videoTransform))
        };
    }
}
