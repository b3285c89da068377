/*
 * Translates recording configuration between the DTOs exchanged with the server and the client's
 * data objects, in both directions. It covers storage settings with their disks and per-camera
 * storage, camera recording rule settings, stream configurations built from media profiles,
 * recording states, minimal camera lists and the scheduled export configuration. All methods are
 * static and keep no state of their own; the only outside lookups are the camera cache reached
 * through the service locator and the shared camera and rule converters. A camera's storage entry
 * is linked to its disk by matching its disk configuration id against the disk list of the same
 * settings DTO. Disk sizes travel as invariant-culture strings and are parsed back into 64-bit
 * integers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache;
using Client.Common.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.RuleHandling.Data;
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Schedule;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Streaming.MediaStreaming.Obsolete;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.Record.Private.Converters
{
    internal static class AcsDtoDOConverter
    {
        /// <summary>
        /// Unlike the reverse conversion there is no null check, so settingsDO and its Disks and
        /// Cameras collections must be non-null. Each disk and camera goes through the overloads
        /// below, in collection order.
        /// </summary>
        internal static RecordingStorageSettingsDto ConvertToDto(RecordingStorageSettingsDO settingsDO)
        {
            var settingsDto = new RecordingStorageSettingsDto();

            foreach (var disk in settingsDO.Disks)
            {
                settingsDto.Disks.Add(ConvertToDto(disk));
            }
            foreach (var camera in settingsDO.Cameras)
            {
                settingsDto.Cameras.Add(ConvertToDto(camera));
            }

            // The outgoing DTO carries no server disk list; only ConvertToDO reads ServerDisks,
            // from the server's reply.
            settingsDto.ServerDisks = null;
            settingsDto.IsFailoverRecordingEnabled = settingsDO.IsFailoverRecordingEnabled;

            return settingsDto;
        }

        /// <summary>
        /// Returns null for null input, but Cameras, Disks and ServerDisks are enumerated without
        /// checks, so a non-null DTO must supply all three lists, even if empty. A camera's Disk is
        /// built by its own ConvertToDO(diskDto) call, so it is a separate object from the matching
        /// entry added to settingsDO.Disks, even when both come from the same DTO.
        /// </summary>
        internal static RecordingStorageSettingsDO ConvertToDO(RecordingStorageSettingsDto settingsDto)
        {
            if (settingsDto == null)
            {
                return null;
            }

            var settingsDO = new RecordingStorageSettingsDO();

            // Converting cameras before disks is harmless, because the camera converter resolves
            // disks from the DTO list and not from settingsDO.Disks.
            foreach (var camera in settingsDto.Cameras)
            {
                settingsDO.Cameras.Add(ConvertToDO(camera, settingsDto.Disks));
            }
            foreach (var disk in settingsDto.Disks)
            {
                settingsDO.Disks.Add(ConvertToDO(disk));
            }
            foreach (var serverDisk in settingsDto.ServerDisks)
            {
                settingsDO.ServerDisks.Add(ConvertToDO(serverDisk));
            }
            settingsDO.IsFailoverRecordingEnabled = settingsDto.IsFailoverRecordingEnabled;

            return settingsDO;
        }

        /// <summary>
        /// Capacity, Free and RecordingsSize are formatted with the invariant culture, so the text
        /// does not depend on the client's regional settings and parses back with Int64.Parse in
        /// ConvertToDO. Only Id and Version go to the constructor; no server id is set here.
        /// </summary>
        internal static RecordingDiskDto ConvertToDto(RecordingDiskDO diskDO)
        {
            var diskDto = new RecordingDiskDto(diskDO.Id, diskDO.Version)
            {
                AddedDiskNumber = diskDO.AddedDiskNumber,
                TotalCapacity = diskDO.Capacity.ToString(CultureInfo.InvariantCulture),
                FreeCapacity = diskDO.Free.ToString(CultureInfo.InvariantCulture),
                IsAdded = diskDO.IsAdded,
                Status = diskDO.Status,
                IsRemoved = diskDO.IsRemoved,
                MaxUsePercent = diskDO.MaxUsePercent,
                RecordingDirectory = diskDO.RecordingDirectory,
                RecordingsSize = diskDO.RecordingsSize.ToString(CultureInfo.InvariantCulture),
                HasFiles = diskDO.HasFiles,
                RootDirectory = diskDO.RootDirectory,
                VolumeLabel = diskDO.VolumeLabel,
                UserName = diskDO.UserName,
                Password = diskDO.Password
            };

            return diskDto;
        }

        /// <summary>
        /// Int64.Parse throws on a null, non-numeric or out-of-range size string, so one malformed
        /// disk entry fails the whole settings conversion. For example, "500107862016" parses to
        /// 500107862016 bytes under any client culture.
        /// </summary>
        internal static RecordingDiskDO ConvertToDO(RecordingDiskDto diskDto)
        {
            var diskDO = new RecordingDiskDO(diskDto.Id, diskDto.Version, diskDto.ServerId)
            {
                AddedDiskNumber = diskDto.AddedDiskNumber,
                Capacity = Int64.Parse(diskDto.TotalCapacity, CultureInfo.InvariantCulture),
                Free = Int64.Parse(diskDto.FreeCapacity, CultureInfo.InvariantCulture),
                IsAdded = diskDto.IsAdded,
                Status = diskDto.Status,
                IsRemoved = diskDto.IsRemoved,
                MaxUsePercent = diskDto.MaxUsePercent,
                RecordingDirectory = diskDto.RecordingDirectory,
                RecordingsSize = Int64.Parse(diskDto.RecordingsSize, CultureInfo.InvariantCulture),
                HasFiles = diskDto.HasFiles,
                RootDirectory = diskDto.RootDirectory,
                VolumeLabel = diskDto.VolumeLabel,
                UserName = diskDto.UserName,
                Password = diskDto.Password
            };

            return diskDO;
        }

        /// <summary>
        /// Camera is sent as null, so only the storage fields of the entry go back to the server,
        /// not the camera itself.
        /// </summary>
        internal static CameraRecordingStorageDto ConvertToDto(CameraRecordingStorageDO cameraDO)
        {
            var cameraDto = new CameraRecordingStorageDto(cameraDO.Id, cameraDO.Version)
            {
                Camera = null,
                KeepTime = cameraDO.KeepTime,
                HasFailoverRecording = cameraDO.HasFailoverRecording,
                IsFailoverRecordingEnabled = cameraDO.IsFailoverRecordingEnabled
            };

            // A camera whose disk was not found at load keeps the default disk fields.
            if (cameraDO.Disk != null)
            {
                // The camera refers to its disk only by id and added number; the disk's full data
                // goes in the settings' Disks list.
                cameraDto.AddedDiskNumber = cameraDO.Disk.AddedDiskNumber;
                cameraDto.DiskConfigurationId = cameraDO.Disk.Id;
            }

            return cameraDto;
        }

        /// <summary>
        /// Finds the disk by a linear search over diskDtos for the first Id equal to
        /// DiskConfigurationId and stops there. With disk ids 1, 3, 3 and DiskConfigurationId 3,
        /// only the first disk with id 3 is converted; with no match Disk stays null, which
        /// ConvertToDto allows for. diskDtos must not be null.
        /// </summary>
        internal static CameraRecordingStorageDO ConvertToDO(CameraRecordingStorageDto cameraDto, IList<RecordingDiskDto> diskDtos)
        {
            var cameraDO = new CameraRecordingStorageDO(cameraDto.Id, cameraDto.Version, cameraDto.ServerId)
            {
                Camera = Client.Common.Cameras.DtoDOConverter.ConvertToCameraViewModel(cameraDto.Camera),
                Disk = null
            };

            foreach (var diskDto in diskDtos)
            {
                if (diskDto.Id == cameraDto.DiskConfigurationId)
                {
                    cameraDO.Disk = ConvertToDO(diskDto);
                    break;
                }
            }

            cameraDO.KeepTime = cameraDto.KeepTime;
            cameraDO.HasFailoverRecording = cameraDto.HasFailoverRecording;
            cameraDO.IsFailoverRecordingEnabled = cameraDto.IsFailoverRecordingEnabled;

            return cameraDO;
        }

        /// <summary>
        /// Returns null in two different cases, a null DTO or a camera missing from the cache for
        /// that server, and callers cannot tell them apart. The three rule settings are converted
        /// only after the camera is found.
        /// </summary>
        internal static CameraRecordDO ConvertToCameraRecordingSettingsDO(CameraRecordingSettingsDto settingsDto)
        {
            if (settingsDto == null)
            {
                return null;
            }

            var cameraRecordingSettings = new CameraRecordDO();

            // The camera comes from the client's cache and not from the DTO, so the result shares
            // the cached camera object.
            cameraRecordingSettings.Camera = FindCameraInCache(settingsDto.ServerId, settingsDto.CameraId);

            if (cameraRecordingSettings.Camera == null)
            {
                return null;
            }

            cameraRecordingSettings.ContinuousRecordSetting = Client.Configuration.Rules.RuleHandling.Data.DtoDOConverter.ConvertToRuleDO(settingsDto.Continuous);
            cameraRecordingSettings.ManualRecordSetting = Client.Configuration.Rules.RuleHandling.Data.DtoDOConverter.ConvertToRuleDO(settingsDto.Manual);
            cameraRecordingSettings.MotionDetectionRecordSetting = Client.Configuration.Rules.RuleHandling.Data.DtoDOConverter.ConvertToRuleDO(settingsDto.MotionDetection);
            cameraRecordingSettings.IsConfigurable = settingsDto.IsCameraConfigurable;
            return cameraRecordingSettings;
        }

        /// <summary>
        /// Converts one obsolete profile per item, in input order. A null item yields a null entry
        /// in the collection, because ConvertToStreamConfigurationDO returns null for it.
        /// </summary>
        internal static ObservableCollection<StreamConfigurationDO> ConvertToStreamConfigurationDOList(IEnumerable<MediaProfileDtoObsolete> dto)
        {
            if (dto == null)
            {
                return null;
            }

            var list = new ObservableCollection<StreamConfigurationDO>();
            foreach (var mediaConfig in dto)
            {
                list.Add(ConvertToStreamConfigurationDO(mediaConfig));
            }

            return list;
        }

        /// <summary>
        /// Yields up to three entries per camera, always in the order High, Medium, Low, and skips
        /// any missing profile. For example, a camera with only High and Low profiles adds two
        /// entries, and no Medium entry.
        /// </summary>
        internal static ObservableCollection<StreamConfigurationDO> ConvertToStreamConfigurationDoList(IEnumerable<CameraMediaProfilesDto> cameraMediaProfiles, ServerId serverId)
        {
            if (cameraMediaProfiles == null)
            {
                return null;
            }
            
            var list = new ObservableCollection<StreamConfigurationDO>();
            foreach (var cameraMediaProfilesDto in cameraMediaProfiles)
            {
                if (cameraMediaProfilesDto.HighProfile != null)
                {
                    list.Add(CreateStreamConfigurationDO(serverId, cameraMediaProfilesDto, cameraMediaProfilesDto.HighProfile, QualityLevel.High));
                }
                if (cameraMediaProfilesDto.MediumProfile != null)
                {
                    list.Add(CreateStreamConfigurationDO(serverId, cameraMediaProfilesDto, cameraMediaProfilesDto.MediumProfile, QualityLevel.Medium));
                }
                if (cameraMediaProfilesDto.LowProfile != null)
                {
                    list.Add(CreateStreamConfigurationDO(serverId, cameraMediaProfilesDto, cameraMediaProfilesDto.LowProfile, QualityLevel.Low));
                }
            }
            
            return list;
        }

        /// <summary>
        /// Returns null for a null profile, but mediaProfile.VideoProfile and its Resolution must
        /// be present. The resolution is stored as the string produced by its ToString.
        /// </summary>
        internal static StreamConfigurationDO ConvertToStreamConfigurationDO(int cameraId, string cameraName, bool isCameraEnabled,
            CameraMediaProfileDto mediaProfile, bool isDefaultRecordingConfiguration, QualityLevel qualityLevel, ServerId serverId)
        {
            if (mediaProfile == null)
            {
                return null;
            }

            var mediaConfig = new StreamConfigurationDO(mediaProfile.MediaProfileId, mediaProfile.MediaProfileVersion, serverId)
            {
                VideoFormat = ConvertToVideoFormatDto(mediaProfile.VideoProfile.Encoding),
                TargetFrameRate = mediaProfile.VideoProfile.FrameRate,
                VideoResolution = mediaProfile.VideoProfile.Resolution.ToString(),
                VideoCompression = mediaProfile.VideoProfile.Compression,
                IsDefaultRecordingConfiguration = isDefaultRecordingConfiguration,
                QualityLevel = qualityLevel,
                CameraId = cameraId,
                CameraName = cameraName,
                IsCameraEnabled = isCameraEnabled
            };
            return mediaConfig;
        }

        /// <summary>
        /// Jpeg maps to Mjpeg and Mjpeg maps to Motion_Jpeg, so the names of the two enums do not
        /// line up one to one. Every encoding value not listed, H264 or otherwise, falls to H264.
        /// </summary>
        internal static VideoFormatDto ConvertToVideoFormatDto(VideoEncodingDto videoEncoding)
        {
            switch (videoEncoding)
            {
                case VideoEncodingDto.Mpeg4:
                    return VideoFormatDto.Mpeg4;
                case VideoEncodingDto.Jpeg:
                    return VideoFormatDto.Mjpeg;
                case VideoEncodingDto.Mjpeg:
                    return VideoFormatDto.Motion_Jpeg;
                default:
                    return VideoFormatDto.H264;
            }
        }

        /// <summary>
        /// The camera fields are filled only when the profile has a camera; otherwise CameraId,
        /// CameraName and IsCameraEnabled keep the defaults of StreamConfigurationDO. No quality
        /// level is set on this path.
        /// </summary>
        internal static StreamConfigurationDO ConvertToStreamConfigurationDO(MediaProfileDtoObsolete mediaConfig)
        {
            if (mediaConfig == null)
            {
                return null;
            }

            var retObj = new StreamConfigurationDO(mediaConfig.Id, mediaConfig.Version, mediaConfig.ServerId)
            {
                VideoFormat = mediaConfig.VideoFormat,
                TargetFrameRate = mediaConfig.TargetFrameRate,
                VideoResolution = mediaConfig.VideoResolution,
                VideoCompression = mediaConfig.VideoCompression,
                IsDefaultRecordingConfiguration = mediaConfig.IsDefaultRecordingConfiguration
            };
            if (mediaConfig.Camera != null)
            {
                retObj.CameraId = mediaConfig.Camera.Id.Value;
                retObj.CameraName = mediaConfig.Camera.Name;
                retObj.IsCameraEnabled = mediaConfig.Camera.IsEnabled;
            }
            return retObj;
        }

        /// <summary>
        /// Keeps at most one configuration per quality level, the first one found, and orders them
        /// High, Medium, Low whatever the input order. For example, input [Low A, High B, Low C]
        /// gives [High B, Low A]. Entries with any other quality level are dropped.
        /// </summary>
        internal static ObservableCollection<StreamConfigurationDO> GetUniqueList(ObservableCollection<StreamConfigurationDO> streamConfigurations)
        {
            if (streamConfigurations == null)
            {
                return null;
            }

            var list = new ObservableCollection<StreamConfigurationDO>();
            AddIfNotNull(list, streamConfigurations.FirstOrDefault(config => config.QualityLevel == QualityLevel.High));
            AddIfNotNull(list, streamConfigurations.FirstOrDefault(config => config.QualityLevel == QualityLevel.Medium));
            AddIfNotNull(list, streamConfigurations.FirstOrDefault(config => config.QualityLevel == QualityLevel.Low));
            return list;
        }

        /// <summary>
        /// Lets GetUniqueList skip a level for which FirstOrDefault found nothing.
        /// </summary>
        private static void AddIfNotNull(ObservableCollection<StreamConfigurationDO> list, StreamConfigurationDO configuration)
        {
            if (configuration != null)
            {
                list.Add(configuration);
            }
        }

        /// <summary>
        /// Resolves the cache service on each call and returns the first cached camera of that
        /// server with a matching id, or null if there is none.
        /// </summary>
        private static CameraDO FindCameraInCache(ServerId serverId, int cameraId)
        {
            ICacheService cacheService = ServiceLocator.Get<ICacheService>();
            var cameraCache = cacheService.GetCache<ICameraCache>(serverId);

            return cameraCache.List.FirstOrDefault(camera => cameraId == camera.Id);
        }

        /// <summary>
        /// The profile is flagged as default only when the camera's DefaultRecordingQuality equals
        /// this level. Because the three levels differ, at most one of a camera's entries is
        /// flagged.
        /// </summary>
        private static StreamConfigurationDO CreateStreamConfigurationDO(ServerId serverId, CameraMediaProfilesDto mediaProfiles,
            CameraMediaProfileDto mediaProfile, QualityLevel qualityLevel)
        {
            return ConvertToStreamConfigurationDO(mediaProfiles.CameraId, mediaProfiles.CameraName, mediaProfiles.IsCameraEnabled,
                mediaProfile, mediaProfiles.DefaultRecordingQuality == qualityLevel, qualityLevel, serverId);
        }

        /// <summary>
        /// Unlike most converters here, which return null, a null argument throws.
        /// </summary>
        internal static RecordingStatesDO ConvertToRecordingStates(RecordingStatesDto dto)
        {
            if (dto == null)
                throw new ArgumentNullException("dto");

            var result = new RecordingStatesDO
            {
                ManualRecordingState = dto.ManualRecordingState,
                ContinuousRecordingState = dto.ContinuousRecordingState,
                MotionRecordingState = dto.MotionRecordingState
            };

            return result;
        }

        /// <summary>
        /// A null list gives an empty collection rather than null, whereas ConvertToCameraDtoList
        /// returns null for null.
        /// </summary>
        internal static ObservableCollection<MinimalCameraViewModel> ConvertToCameraDOList(IList<MinimalCameraDto> cameras)
        {
            var list = new ObservableCollection<MinimalCameraViewModel>();
            if (cameras != null)
            {
                foreach (MinimalCameraDto camera in cameras)
                {
                    list.Add(Client.Common.Cameras.DtoDOConverter.ConvertToCameraViewModel(camera));
                }
            }

            return list;
        }

        internal static IList<MinimalCameraDto> ConvertToCameraDtoList(ObservableCollection<MinimalCameraViewModel> cameras)
        {
            return cameras == null ? null : cameras.Select(Client.Common.Cameras.DtoDOConverter.ConvertToCameraDto).ToList();
        }

        /// <summary>
        /// Throws on null. The export path decides which of two DO paths is filled, and only the
        /// first timeslot's time is kept.
        /// </summary>
        internal static ScheduledExportConfigurationDO ConvertToScheduledExportConfigurationDO(ScheduledExportConfigurationDto dto)
        {
            if (dto == null)
            {
                throw new ArgumentNullException("dto");
            }

            var result = new ScheduledExportConfigurationDO
            {
                Id = dto.Id,
                Version = dto.Version,
                SelectedCameras = ConvertToCameraDOList(dto.SelectedCameras),
                IsEnabled = dto.IsEnabled,
                IsAllCamerasSelected = dto.IsAllCamerasSelected
            };

            // A path starting with two backslashes, such as \\fileserver\exports, is treated as a
            // network share. Any other path, including null, becomes the server path.
            if (dto.ExportDirectoryPath != null && dto.ExportDirectoryPath.StartsWith(@"\\", StringComparison.Ordinal))
            {
                result.IsExportingToNetwork = true;
                result.ExportNetworkPath = dto.ExportDirectoryPath;
            }
            else
            {
                result.IsExportingToNetwork = false;
                result.ExportServerPath = dto.ExportDirectoryPath;
            }

            result.IncludePlaylist = dto.IncludePlaylist;
            result.IncludeDigitalSignature = dto.IncludeDigitalSignature;
            result.LastCompletedExport = dto.LastCompletedExport;
            result.DigitalSignaturePassword = dto.DigitalSignaturePassword;

            // Only using one schedule
            if (dto.Schedule != null && dto.Schedule.Timeslots != null && dto.Schedule.Timeslots.Count > 0)
            {
                // The date part is year 1, 1 January, because only the hour and minute of the
                // schedule are used; seconds are set to zero. The DateTime constructor throws if
                // the hour or minute is outside its valid range.
                TimeslotDto timeslot = dto.Schedule.Timeslots[0];
                result.ScheduleTime = new DateTime(1, 1, 1, timeslot.Hour, timeslot.Minute, 0);

                // Every weekly timeslot checks its weekday, while times other than the first are
                // ignored. Casting Weekday to int and using it as an index assumes
                // WeekdaySchedules holds one entry per weekday, ordered by that enum's numeric
                // values.
                foreach (TimeslotDto t in dto.Schedule.Timeslots)
                {
                    if (t is TimeslotRepeatWeeklyDto weekly)
                    {
                        result.WeekdaySchedules[(int)weekly.Weekday].IsChecked = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Throws on null. The schedule is always created with the Time type, even when no schedule
        /// time is set.
        /// </summary>
        internal static ScheduledExportConfigurationDto ConvertToScheduledExportConfigurationDto(ScheduledExportConfigurationDO scheduledExportDO)
        {
            if (scheduledExportDO == null)
            {
                throw new ArgumentNullException("scheduledExportDO");
            }

            var scheduledExportDto = new ScheduledExportConfigurationDto();
            // When all cameras are selected, an empty list is sent instead of the current
            // selection, and IsAllCamerasSelected carries the meaning.
            if (!scheduledExportDO.IsAllCamerasSelected)
            {
                scheduledExportDto.SelectedCameras = ConvertToCameraDtoList(scheduledExportDO.SelectedCameras);
            }
            else
            {
                scheduledExportDto.SelectedCameras = new List<MinimalCameraDto>();
            }
            scheduledExportDto.Id = scheduledExportDO.Id;
            scheduledExportDto.Version = scheduledExportDO.Version;
            scheduledExportDto.IsEnabled = scheduledExportDO.IsEnabled;
            scheduledExportDto.IsAllCamerasSelected = scheduledExportDO.IsAllCamerasSelected;

            // Only the path matching the network flag is sent; the other stored path is dropped.
            if (scheduledExportDO.IsExportingToNetwork)
            {
                scheduledExportDto.ExportDirectoryPath = scheduledExportDO.ExportNetworkPath;
            }
            else
            {
                scheduledExportDto.ExportDirectoryPath = scheduledExportDO.ExportServerPath;
            }
            scheduledExportDto.IncludePlaylist = scheduledExportDO.IncludePlaylist;
            scheduledExportDto.IncludeDigitalSignature = scheduledExportDO.IncludeDigitalSignature;
            scheduledExportDto.LastCompletedExport = scheduledExportDO.LastCompletedExport;
            scheduledExportDto.DigitalSignaturePassword = scheduledExportDO.DigitalSignaturePassword;

            scheduledExportDto.Schedule = new ScheduleConfigurationDto(null, null)
            {
                ScheduleType = ScheduleTypeDto.Time
            };

            // Without a schedule time, the DTO goes out with a Time schedule and no timeslots.
            if (!scheduledExportDO.ScheduleTime.HasValue)
            {
                return scheduledExportDto;
            }

            int hour = scheduledExportDO.ScheduleTime.Value.Hour;
            int minute = scheduledExportDO.ScheduleTime.Value.Minute;

            // Adds one weekly timeslot per checked weekday, all at the same hour and minute. For
            // example, 08:30 with Monday and Friday checked gives two timeslots, and
            // ConvertToScheduledExportConfigurationDO reads back 08:30 and both days.
            foreach (WeekdayScheduleDO weekdaySchedule in scheduledExportDO.WeekdaySchedules)
            {
                if (weekdaySchedule.IsChecked)
                {
                    scheduledExportDto.Schedule.Timeslots.Add(new TimeslotRepeatWeeklyDto(
                        null, null, hour, minute, 0, weekdaySchedule.DayOfWeek, "0"));
                }
            }

            return scheduledExportDto;
        }
    }
}
