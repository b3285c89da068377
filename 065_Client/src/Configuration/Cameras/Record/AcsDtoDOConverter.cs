/*
 * Converts server DTOs to client models and back for camera recording storage, media profile
 * stream settings, recording states, scheduled exports and recording disks. Each method is a
 * static mapping with no shared state. The stream list builder flattens every camera's High,
 * Medium and Low profiles through CreateStreamConfigurationDO, which hands off to
 * ConvertToStreamConfigurationDO. The scheduled export pair is symmetric: a leading double
 * backslash decides network versus server path, and the schedule travels as one week time slot per
 * checked weekday, all sharing one start time. Disk capacities and sizes cross the boundary as
 * invariant-culture number strings, parsed on the way in and formatted on the way out.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.MediaProfiles;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Storage.Management.Data;
using Client.Recordings.Export;
using WindowsClientApi.Common;
using WindowsClientApi.Services.Schedules.Dtos;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using ServerId = Telvonex.ClientCommunication.Servers.ServerId;
using TimeSlotTypeDto = WindowsClientApi.Services.Schedules.Dtos.TimeSlotTypeDto;

namespace Client.Configuration.Cameras.Record
{
    internal static class AcsDtoDOConverter
    {
        /// <summary>
        /// Copies the DTO fields one to one and resolves Storage by matching dto.StorageId against
        /// the given list. If no storage has that id, Storage is left null, because FirstOrDefault
        /// returns the default for a reference type.
        /// </summary>
        internal static CameraRecordingStorageModel ToModel(CameraRecordingStorageDto dto, IReadOnlyList<StorageModel> storages)
        {
            return new CameraRecordingStorageModel
            {
                ServerId = new ServerId(dto.ServerId),
                KeepTime = dto.KeepTime,
                HasFailoverRecordingCapability = dto.HasFailoverRecording,
                IsFailoverRecordingEnabled = dto.IsFailoverRecordingEnabled,
                IsFallbackRecordingEnabled = dto.IsFallbackRecordingEnabled,
                IsDownloadEdgeStorageRecordingEnabled = dto.IsDownloadEdgeStorageRecordingEnabled,
                IsPlaybackEdgeStorageRecordingEnabled = dto.IsPlaybackEdgeStorageRecordingEnabled,
                EdgeStorageDownloadScheduleId = dto.EdgeStorageDownloadScheduleId,
                Version = dto.Version,
                IsStorageTelvonexRecorder = dto.IsStorageTelvonexRecorder,
                CameraId = dto.CameraId,
                Storage = storages.FirstOrDefault(s => s.Id == dto.StorageId)
            };
        }

        /// <summary>
        /// Returns null, not an empty list, when the input is null; an empty input yields an empty
        /// list. Each camera adds zero to three entries in High, Medium, Low order and skips absent
        /// profiles. For example, a camera with only High and Low profiles adds two entries, High
        /// then Low.
        /// </summary>
        internal static IReadOnlyList<StreamConfigurationModel> ConvertToStreamConfigurationDoList(
            IEnumerable<CameraMediaProfilesDto> cameraMediaProfiles, ServerId serverId)
        {
            if (cameraMediaProfiles == null)
            {
                return null;
            }

            List<StreamConfigurationModel> list = new List<StreamConfigurationModel>();

            foreach (CameraMediaProfilesDto dto in cameraMediaProfiles)
            {
                if (dto.HighProfile != null)
                {
                    list.Add(CreateStreamConfigurationDO(serverId, dto, dto.HighProfile, QualityLevel.High));
                }

                if (dto.MediumProfile != null)
                {
                    list.Add(CreateStreamConfigurationDO(serverId, dto, dto.MediumProfile, QualityLevel.Medium));
                }

                if (dto.LowProfile != null)
                {
                    list.Add(CreateStreamConfigurationDO(serverId, dto, dto.LowProfile, QualityLevel.Low));
                }
            }

            return list;
        }

        /// <summary>
        /// Returns null for a missing profile, so a caller may pass an absent quality level
        /// straight through. VideoProfile itself is read without a check and must be present.
        /// VideoResolution stays null when the profile has no resolution.
        /// </summary>
        internal static StreamConfigurationModel ConvertToStreamConfigurationDO(
            int cameraId,
            string cameraName,
            bool isCameraEnabled,
            CameraMediaProfileDto mediaProfile,
            QualityLevel qualityLevel,
            ServerId serverId)
        {
            if (mediaProfile == null)
            {
                return null;
            }

            return new StreamConfigurationModel(mediaProfile.MediaProfileId, mediaProfile.MediaProfileVersion, serverId)
            {
                VideoEncoding = mediaProfile.VideoProfile.Encoding,
                TargetFrameRate = mediaProfile.VideoProfile.FrameRate,
                VideoResolution = mediaProfile.VideoProfile.Resolution != null ? mediaProfile.VideoProfile.Resolution.ToImageResolution().ResolutionText : null,
                VideoCompression = mediaProfile.VideoProfile.Compression,
                ZipStream = mediaProfile.VideoProfile.ZipStreamStrength,
                QualityLevel = qualityLevel,
                CameraId = cameraId,
                CameraName = cameraName,
                IsCameraEnabled = isCameraEnabled
            };
        }

        /// <summary>
        /// Throws ArgumentNullException for a null DTO; otherwise it copies the five recording
        /// states field by field.
        /// </summary>
        internal static RecordingStates ConvertToRecordingStates(RecordingStatesDto dto)
        {
            if (dto == null) throw new System.ArgumentNullException(nameof(dto));
            return new RecordingStates
            {
                ManualRecordingState = dto.ManualRecordingState,
                ContinuousRecordingState = dto.ContinuousRecordingState,
                MotionRecordingState = dto.MotionRecordingState,
                ObjectDetectionRecordingState = dto.ObjectDetectionRecordingState,
                ActionRuleRecordingState = dto.ActionRuleRecordingState
            };
        }

        /// <summary>
        /// A null input gives an empty collection, unlike ConvertToCameraDtoList, which returns
        /// null for null. Cameras are converted one at a time by the shared Client.Common.Cameras
        /// converter and keep their input order.
        /// </summary>
        internal static ObservableCollection<MinimalCameraViewModel> ConvertToCameraDOList(IList<MinimalCameraDto> cameras)
        {
            if (cameras == null)
            {
                return new ObservableCollection<MinimalCameraViewModel>();
            }

            ObservableCollection<MinimalCameraViewModel> list = new ObservableCollection<MinimalCameraViewModel>();
            foreach (MinimalCameraDto dto in cameras)
            {
                list.Add(Client.Common.Cameras.DtoDOConverter.ConvertToCameraViewModel(dto));
            }

            return list;
        }

        /// <summary>
        /// Inverse of ConvertToCameraDOList; null stays null, and the result is a new list in the
        /// same order.
        /// </summary>
        internal static IList<MinimalCameraDto> ConvertToCameraDtoList(ObservableCollection<MinimalCameraViewModel> cameras)
        {
            if (cameras == null)
            {
                return null;
            }

            return cameras.Select(Client.Common.Cameras.DtoDOConverter.ConvertToCameraDto).ToList();
        }

        /// <summary>
        /// Extension method that throws ArgumentNullException for a null DTO. The path, the
        /// schedule time and the weekday flags are derived below rather than copied.
        /// </summary>
        internal static ScheduledExportConfigurationDO ConvertToScheduledExportConfigurationDO(this ScheduledExportConfigurationDto dto)
        {
            if (dto == null) throw new System.ArgumentNullException(nameof(dto));

            ScheduledExportConfigurationDO scheduledExportDO = new ScheduledExportConfigurationDO
            {
                Id = dto.Id,
                Version = dto.Version,
                SelectedCameras = ConvertToCameraDOList(dto.SelectedCameras),
                IsEnabled = dto.IsEnabled,
                IsAllCamerasSelected = dto.IsAllCamerasSelected
            };

            // Detect if the export is to a network path (starts with \\)
            if (dto.ExportDirectoryPath != null && dto.ExportDirectoryPath.StartsWith(@"\\", System.StringComparison.Ordinal))
            {
                // The test uses an ordinal comparison. A null path fails the test and falls to the
                // else branch, so ExportServerPath receives null. A path such as D:\Exports also
                // counts as a server path.
                scheduledExportDO.IsExportingToNetwork = true;
                scheduledExportDO.ExportNetworkPath = dto.ExportDirectoryPath;
            }
            else
            {
                // Local server path
                scheduledExportDO.IsExportingToNetwork = false;
                // Only one of ExportNetworkPath and ExportServerPath is assigned; the other keeps
                // whatever the new DO starts with.
                scheduledExportDO.ExportServerPath = dto.ExportDirectoryPath;
            }

            scheduledExportDO.IncludePlaylist = dto.IncludePlaylist;
            scheduledExportDO.IncludeDigitalSignature = dto.IncludeDigitalSignature;
            scheduledExportDO.DigitalSignaturePassword = dto.DigitalSignaturePassword;
            scheduledExportDO.NetworkSharePassword = dto.NetworkSharePassword;
            scheduledExportDO.NetworkShareUsername = dto.NetworkShareUsername;
            // The container format goes through the export converter instead of a direct
            // assignment because the DTO and model use different types.
            scheduledExportDO.MediaContainerFormat = Client.Recordings.Export.Converter.ToMediaContainerFormat(dto.MediaContainerFormat);

            //Only support one time of export schedule now
            if (dto.Schedule?.TimeSlots != null && dto.Schedule.TimeSlots.Any() && dto.Schedule.TimeSlots[0].TimeRanges.Any())
            {
                // Only the first time range of the first slot supplies the time, and seconds are
                // dropped. The date part is fixed at 1 January of year 1 because only the time of
                // day matters. For example, a StartTime of 22:30:15 becomes ScheduleTime 22:30.
                // The guard checks only the first slot's ranges; ranges in other slots are
                // ignored.
                TimeRangeDto timeRange = dto.Schedule.TimeSlots[0].TimeRanges[0];
                scheduledExportDO.ScheduleTime = new System.DateTime(1, 1, 1, timeRange.StartTime.Hours, timeRange.StartTime.Minutes, 0);
                // Cast throws InvalidCastException if any slot is not a WeekTimeSlotDto. Each
                // slot's DayOfWeek, taken as an int, indexes WeekdaySchedules, so an entry must
                // exist at every such index. Days are only ever set to checked here, never
                // cleared.
                foreach (var weekTimeSlot in dto.Schedule.TimeSlots.Cast<WeekTimeSlotDto>())
                {
                    scheduledExportDO.WeekdaySchedules[(int)weekTimeSlot.DayOfWeek].IsChecked = true;
                }
            }

            return scheduledExportDO;
        }

        /// <summary>
        /// Inverse of the method above; throws ArgumentNullException for a null model.
        /// </summary>
        internal static ScheduledExportConfigurationDto ConvertToScheduledExportConfigurationDto(this ScheduledExportConfigurationDO scheduledExportDO)
        {
            if (scheduledExportDO == null) throw new System.ArgumentNullException(nameof(scheduledExportDO));
            
            ScheduledExportConfigurationDto scheduledExportDto = new ScheduledExportConfigurationDto();
            
            // When all cameras are selected, an empty list is sent and IsAllCamerasSelected
            // carries the meaning; the model's own selection is not sent.
            if (!scheduledExportDO.IsAllCamerasSelected)
            {
                scheduledExportDto.SelectedCameras = ConvertToCameraDtoList(scheduledExportDO.SelectedCameras);
            }
            else
            {
                scheduledExportDto.SelectedCameras = new System.Collections.Generic.List<WindowsClientApi.Video.Cameras.MinimalCameraDto>();
            }

            scheduledExportDto.Id = scheduledExportDO.Id;
            scheduledExportDto.Version = scheduledExportDO.Version;
            scheduledExportDto.IsEnabled = scheduledExportDO.IsEnabled;
            scheduledExportDto.IsAllCamerasSelected = scheduledExportDO.IsAllCamerasSelected;

            // Only the path that matches IsExportingToNetwork is written into the single
            // ExportDirectoryPath; the other path is not sent.
            if (scheduledExportDO.IsExportingToNetwork)
            {
                scheduledExportDto.ExportDirectoryPath = scheduledExportDO.ExportNetworkPath;
            }
            else
            {
                scheduledExportDto.ExportDirectoryPath = scheduledExportDO.ExportServerPath;
            }

            scheduledExportDto.NetworkSharePassword = scheduledExportDO.NetworkSharePassword;
            scheduledExportDto.NetworkShareUsername = scheduledExportDO.NetworkShareUsername;
            scheduledExportDto.IncludePlaylist = scheduledExportDO.IncludePlaylist;
            scheduledExportDto.IncludeDigitalSignature = scheduledExportDO.IncludeDigitalSignature;
            scheduledExportDto.DigitalSignaturePassword = scheduledExportDO.DigitalSignaturePassword;
            scheduledExportDto.MediaContainerFormat = Client.Recordings.Export.Converter.ToMediaContainerFormatDto(scheduledExportDO.MediaContainerFormat);

            List<TimeSlotDto> timeSlots = new List<TimeSlotDto>();

            // Without a ScheduleTime no slots are built, but a schedule with an empty slot list is
            // still attached below.
            if (scheduledExportDO.ScheduleTime.HasValue)
            {
                int hours = scheduledExportDO.ScheduleTime.Value.Hour;
                int minutes = scheduledExportDO.ScheduleTime.Value.Minute;

                foreach (WeekdayScheduleDO dayDo in scheduledExportDO.WeekdaySchedules)
                {
                    if (dayDo.IsChecked)
                    {
                        System.TimeSpan time = new System.TimeSpan(hours, minutes, 0);
                        // Each checked day becomes a slot with a zero-length range whose start
                        // equals its end. For example, 22:30 with Monday and Friday checked gives
                        // two slots, each with a 22:30–22:30 range. The reader above takes
                        // StartTime from the first slot, so the round trip keeps the time.
                        timeSlots.Add(new WeekTimeSlotDto(0, dayDo.DayOfWeek, new List<TimeRangeDto> { new TimeRangeDto(0, time, time) }));
                    }
                }
            }

            // The slots are wrapped in a Periodic schedule, and the remaining constructor
            // arguments are fixed constants.
            scheduledExportDto.Schedule = new ServerInternalScheduleDto(0, null, TimeSlotTypeDto.Periodic, timeSlots, false);

            return scheduledExportDto;
        }

        /// <summary>
        /// Takes the limit from cameraRecordingStorageModel.Storage, which must be non-null.
        /// ToModel leaves Storage null when no storage matches, so such a model cannot be passed
        /// here. Size and oldest timestamp come from the DTO.
        /// </summary>
        internal static CameraStorageInfoModel ConvertToCameraStorageInfoModel(CameraStorageInfoDto dto,
            CameraRecordingStorageModel cameraRecordingStorageModel)
        {
            return new CameraStorageInfoModel
            {
                CameraId = dto.CameraId,
                OldestRecordingTimestamp = dto.OldestRecordingTimestamp,
                RecordingsSizeBytes = dto.RecordingsSize,
                StorageRecordingsLimitBytes = cameraRecordingStorageModel.Storage.RecordingsLimit
            };
        }

        /// <summary>
        /// The capacities and sizes come as invariant-culture number strings. The server name is
        /// looked up by the disk's server id; without server information it stays null.
        /// </summary>
        internal static IReadOnlyList<RecordingDiskModel> ConvertToRecordingDiskModels(IEnumerable<RecordingDiskDto> disks, IEnumerable<ServerInformation> serverInformations = null)
        {
            // Int64.Parse throws on null or non-numeric text, so one malformed disk fails the
            // whole conversion. ToList runs the projection right away, so the error surfaces here
            // and not later during enumeration. Each server lookup builds a ServerId from the disk
            // and compares it with Equals.
            return disks.Select(d => new RecordingDiskModel(d.Id, d.Version, new ServerId(d.ServerId),
                System.Int64.Parse(d.TotalCapacity, System.Globalization.CultureInfo.InvariantCulture),
                System.Int64.Parse(d.FreeCapacity, System.Globalization.CultureInfo.InvariantCulture),
                d.Status, (uint)d.MaxUsePercent, d.RecordingDirectory,
                System.Int64.Parse(d.RecordingsSize, System.Globalization.CultureInfo.InvariantCulture),
                d.HasFiles, d.RootDirectory, d.VolumeLabel, d.UserName, d.Password,
                serverInformations?.FirstOrDefault(s => s.ServerId.Equals(new ServerId(d.ServerId)))?.Name)
            {
                // IsRemoved is not a constructor parameter, so it is set in the object
                // initializer.
                IsRemoved = d.IsRemoved
            }).ToList();
        }

        /// <summary>
        /// Formats the numbers with the invariant culture so they parse back through
        /// ConvertToRecordingDiskModels. MaxUsePercent returns to int, and the server name is not
        /// part of the DTO.
        /// </summary>
        internal static RecordingDiskDto ConvertToDto(this RecordingDiskModel disk)
        {
            return new RecordingDiskDto(disk.Id, disk.Version)
            {
                TotalCapacity = disk.Capacity.ToString(System.Globalization.CultureInfo.InvariantCulture),
                FreeCapacity = disk.Free.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Status = disk.Status,
                IsRemoved = disk.IsRemoved,
                MaxUsePercent = (int)disk.MaxUsePercent,
                RecordingDirectory = disk.RecordingDirectory,
                RecordingsSize = disk.RecordingsSize.ToString(System.Globalization.CultureInfo.InvariantCulture),
                HasFiles = disk.HasFiles,
                RootDirectory = disk.RootDirectory,
                VolumeLabel = disk.VolumeLabel,
                UserName = disk.UserName,
                Password = disk.Password
            };
        }

        /// <summary>
        /// Pulls the camera id, name and enabled flag from the parent profiles DTO so that the
        /// public converter can take them as separate arguments.
        /// </summary>
        private static StreamConfigurationModel CreateStreamConfigurationDO(ServerId serverId, CameraMediaProfilesDto mediaProfiles, CameraMediaProfileDto mediaProfile, QualityLevel qualityLevel)
        {
            return ConvertToStreamConfigurationDO(mediaProfiles.CameraId, mediaProfiles.CameraName, mediaProfiles.IsCameraEnabled, mediaProfile, qualityLevel, serverId);
        }
    }
}
