/*
 * Turns a Site Designer project, given as a JSON file path or a JSON string, into a
 * SiteDesignerProject holding its name, recording schedules keyed by schedule id, floor-plan maps
 * and a flat list of cameras and other devices. Both entry points deserialize into
 * SiteDesignerData and share one conversion path. That path builds schedules and maps first, then
 * the device list, which is where the model version is checked, so a version mismatch throws after
 * that work and nothing is returned. Every text setting is parsed leniently: unparseable values
 * become null, false or a default rather than errors.
 */
using Client.Configuration.Cameras.SetupWizard.Private.Configure.Import.SiteDesigner;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ACS = WindowsClientApi.Streaming.MediaStreaming.ZipStreamProfileName;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data;
using Newtonsoft.Json;
using WindowsClientApi.Services.Schedules.Dtos;
using ScheduleDto = WindowsClientApi.Services.Schedules.Dtos.ScheduleDto;
using WindowsClientApi.Services.SiteDesigner;
using WindowsClientApi.Streaming.MediaStreaming;
using Telvonex.Core.Logging;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    public static class SiteDesignerProjectParser
    {
        /// <summary>
        /// Only the major part of the project's version string is compared against this number.
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// The whole file is read as text before deserializing, so file errors surface from
        /// File.ReadAllText before any conversion runs.
        /// </summary>
        public static async Task<SiteDesignerProject> ParseFileAsync(string filePath)
        {
            var response = File.ReadAllText(filePath);
            var data = JsonConvert.DeserializeObject<SiteDesignerData>(response);
            return await ConvertToSiteDesignerProjectAsync(data);
        }

        public static async Task<SiteDesignerProject> ParseResponseAsync(string response)
        {
            var data = JsonConvert.DeserializeObject<SiteDesignerData>(response);
            return await ConvertToSiteDesignerProjectAsync(data);
        }

        /// <summary>
        /// A JSON document of "null", or one without a Settings object, yields a null project
        /// rather than an exception. Object initializer members run in order, so ProjectName,
        /// schedules and maps are built before ConvertToSiteDesignerDevicesAsync can throw a
        /// VersionException.
        /// </summary>
        private static async Task<SiteDesignerProject> ConvertToSiteDesignerProjectAsync(SiteDesignerData? siteDesignerData)
        {
            if (siteDesignerData?.Settings == null)
            {
                return null;
            }

            return new SiteDesignerProject
            {
                ProjectName = siteDesignerData.Settings.ProjectName,
                Schedules = GetSchedules(siteDesignerData.Settings.Schedules),
                Maps = GetMaps(siteDesignerData.Settings.Maps),
                SiteDesignerDevices = await ConvertToSiteDesignerDevicesAsync(siteDesignerData)
            };
        }

        /// <summary>
        /// Devices are appended in a fixed order: standalone cameras, door stations, cameras under
        /// main units, analog cameras under encoders, then speakers, PACS, radars, decoders and
        /// environmental sensors. Only the Cameras and EnvironmentalSensors collections are
        /// null-checked here.
        /// </summary>
        private static Task<IEnumerable<SiteDesignerDevice>> ConvertToSiteDesignerDevicesAsync(SiteDesignerData data)
        {
            // Throws VersionException for a missing, unparseable or different major version, which
            // ends the whole parse.
            CheckVersion(data.Version);

            var siteDesignerDevices = new List<SiteDesignerDevice>();
            var items = data.Settings.Items;

            if (items.Cameras != null)
            {
                siteDesignerDevices.AddRange(items.Cameras.Select(camera => ToSiteDesignerCamera(camera.ModelName, camera)));
            }

            siteDesignerDevices.AddRange(
                items.DoorStations.Select(camera => ToSiteDesignerCamera(camera.ModelName, camera)));

            // SelectMany flattens each main unit's FCameras, so a main unit with three cameras
            // adds three entries and the unit itself adds none.
            siteDesignerDevices.AddRange(
                items.MainUnits.SelectMany(
                    mainUnit => mainUnit.FCameras,
                    (mainUnit, camera) => ToSiteDesignerCamera(camera.ModelName, camera)));

            // Analog cameras take the encoder's ModelName, not their own, because the result
            // selector passes encoder.ModelName.
            siteDesignerDevices.AddRange(
                items.Encoders.SelectMany(
                    encoder => encoder.AnalogCameras,
                    (encoder, camera) => ToSiteDesignerCamera(encoder.ModelName, camera)));

            //Devices
            siteDesignerDevices.AddRange(items.Speakers.Select(ToSiteDesignerDevice));
            siteDesignerDevices.AddRange(items.Pacs.Select(ToSiteDesignerDevice));
            siteDesignerDevices.AddRange(items.Radars.Select(ToSiteDesignerDevice));
            siteDesignerDevices.AddRange(items.Decoders.Select(ToSiteDesignerDevice));
            if (items.EnvironmentalSensors != null)
            {
                siteDesignerDevices.AddRange(items.EnvironmentalSensors.Select(ToSiteDesignerDevice));
            }

            // All mapping is synchronous; the Task only matches the async signature of the caller.
            return Task.FromResult(siteDesignerDevices.AsEnumerable());
        }

        /// <summary>
        /// Only the first network setting and its first IPv4 address are used; when any level is
        /// missing the address, DHCP flag, mask and router stay null.
        /// </summary>
        private static SiteDesignerDevice ToSiteDesignerDevice(SiteDesignerGeneralDevice device)
        {
            var networkSetting = device.NetworkSettings?.FirstOrDefault();
            return new SiteDesignerDevice
            {
                Id = device.Id,
                Name = device.Name,
                IpAddress = networkSetting?.IPv4?.Addresses?.FirstOrDefault(),
                Model = device.ModelName,
                UseDhcp = networkSetting?.UseDhcp,
                SubnetMask = networkSetting?.IPv4?.SubnetMask,
                DefaultRouter = networkSetting?.IPv4?.DefaultRouter,
                Description = device.Description
            };
        }

        /// <summary>
        /// Network fields follow the same first-entry rule as ToSiteDesignerDevice. Every recording
        /// field is read through null-conditional access, so a camera with no Recording block still
        /// maps, with null numbers, false audio flags, the Forensic profile and a 90-day retention.
        /// </summary>
        private static SiteDesignerCamera ToSiteDesignerCamera(string modelName, SiteDesignerGeneralCamera camera)
        {
            var networkSetting = camera.NetworkSettings?.FirstOrDefault();
            return new SiteDesignerCamera
            {
                Id = camera.Id,
                Name = camera.Name,
                IpAddress = networkSetting?.IPv4?.Addresses?.FirstOrDefault(),
                Model = modelName,
                UseDhcp = networkSetting?.UseDhcp,
                SubnetMask = networkSetting?.IPv4?.SubnetMask,
                DefaultRouter = networkSetting?.IPv4?.DefaultRouter,
                Description = camera.Description,
                ZipStrength = GetIntValue(camera.Recording?.ZipStreamSettings?.ZipStrength),
                ZipstreamProfile = GetZipstreamProfile(camera.Recording?.ZipStreamSettings?.Profile),
                LiveViewAudioEnabled = GetUseAudio(camera.Recording?.AudioSettings?.LiveViewAudioEnabled),
                RecordingAudioEnabled = GetUseAudio(camera.Recording?.AudioSettings?.RecordingAudioEnabled),
                RetentionTime = GetRetentionTime(camera.Recording?.StorageSettings?.KeepForDays),

                ContinuousCompression = GetIntValue(camera.Recording?.Continuous?.Compression),
                ContinuousFrameRate = GetIntValue(camera.Recording?.Continuous?.FrameRate),
                ContinuousResolution = GetResolution(camera.Recording?.Continuous?.Resolution?.Horizontal, camera.Recording?.Continuous?.Resolution?.Vertical),
                ContinuousVideoEncoding = GetVideoEncoding(camera.Recording?.Continuous?.VideoEncoding),
                ContinuousScheduleId = camera.Recording?.Continuous?.ScheduleId,
                ContinuousEstimatedBandwidth = GetIntValue(camera.Recording?.Continuous?.EstimatedBandwidth),
                ContinuousEstimatedStorage = GetIntValue(camera.Recording?.Continuous?.EstimatedStorage),
                ContinuousAverageBitrateEnabled = GetBoolValue(camera.Recording?.Continuous?.AverageBitrateEnabled),

                MotionCompression = GetIntValue(camera.Recording?.Motion?.Compression),
                MotionFrameRate = GetIntValue(camera.Recording?.Motion?.FrameRate),
                MotionResolution = GetResolution(camera.Recording?.Motion?.Resolution?.Horizontal, camera.Recording?.Motion?.Resolution?.Vertical),
                MotionVideoEncoding = GetVideoEncoding(camera.Recording?.Motion?.VideoEncoding),
                MotionScheduleId = camera.Recording?.Motion?.ScheduleId,
                MotionEstimatedBandwidth = GetIntValue(camera.Recording?.Motion?.EstimatedBandwidth),
                MotionEstimatedStorage = GetIntValue(camera.Recording?.Motion?.EstimatedStorage),
                MotionAverageBitrateEnabled = GetBoolValue(camera.Recording?.Motion?.AverageBitrateEnabled)
            };
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "classic" gives Classic, "storage" gives Storage,
        /// and null, "Classic" or any other text falls back to Forensic.
        /// </summary>
        private static ACS GetZipstreamProfile(string? profile)
        {
            return profile switch
            {
                "classic" => ACS.Classic,
                "storage" => ACS.Storage,
                _ => ACS.Forensic
            };
        }

        /// <summary>
        /// Example: "1.4" splits to "1", parses to 1 and returns. "2.0" gives 2 and throws
        /// VersionException(false); "0.9" gives 0 and throws VersionException(true).
        /// </summary>
        private static void CheckVersion(string versionString)
        {
            if (versionString == null)
            {
                Log.Debug("Not able to get Site Designer Project modelVersion.");
                throw new VersionException();
            }

            // Split always returns at least one element, so indexing [0] is safe; an empty or
            // non-numeric major part such as "v1" fails TryParse.
            if (!int.TryParse(versionString.Split('.')[0], out var versionInt))
            {
                throw new VersionException();
            }

            if (versionInt == Version)
            {
                return;
            }

            if (versionInt < Version)
            {
                Log.Info(Properties.Resources.SiteDesignerProjectParser_does_not_match_version_in_ACS_, versionString, Version);
                throw new VersionException(true);
            }

            if (versionInt > Version)
            {
                Log.Info(Properties.Resources.SiteDesignerProjectParser_does_not_match_version_in_ACS_, versionString, Version);
                throw new VersionException(false);
            }
        }

        /// <summary>
        /// Only these four exact spellings map to an encoding; anything else, including null or
        /// "h264", leaves the encoding null.
        /// </summary>
        private static VideoEncodingDto? GetVideoEncoding(string encoding)
        {
            return encoding switch
            {
                "MJPEG" => VideoEncodingDto.Mjpeg,
                "H.264" => VideoEncodingDto.H264,
                "H.265" => VideoEncodingDto.H265,
                "AV1" => VideoEncodingDto.Av1,
                _ => null
            };
        }

        /// <summary>
        /// Both dimensions must parse: "1920" and "1080" give 1920x1080, while a missing or
        /// non-numeric value on either side gives null.
        /// </summary>
        private static NumericImageResolutionDto? GetResolution(string horizontal, string vertical)
        {
            if (!int.TryParse(horizontal, out var horizontalInt) ||
                !int.TryParse(vertical, out var verticalInt))
            {
                return null;
            }

            return new NumericImageResolutionDto(horizontalInt, verticalInt);
        }

        /// <summary>
        /// bool.TryParse ignores case, so "True" and "false" work; null or other text counts as
        /// disabled.
        /// </summary>
        private static bool GetUseAudio(string useAudio)
        {
            return bool.TryParse(useAudio, out var useAudioBool) && useAudioBool;
        }
        
        /// <summary>
        /// The camera value wins, with the project value as a fallback. Every call in this class
        /// passes only the camera value, so unparseable text there yields null.
        /// </summary>
        private static int? GetIntValue(string cameraValue, string projectValue = null)
        {
            if (int.TryParse(cameraValue, out int parsedValue))
            {
                return parsedValue;
            }

            if (int.TryParse(projectValue, out parsedValue))
            {
                return parsedValue;
            }

            return null;
        }

        /// <summary>
        /// Same precedence as GetIntValue, returning null when neither string is "true" or "false"
        /// in any letter case.
        /// </summary>
        private static bool? GetBoolValue(string cameraValue, string projectValue = null)
        {
            if (bool.TryParse(cameraValue, out var parsed))
            {
                return parsed;
            }

            if (bool.TryParse(projectValue, out parsed))
            {
                return parsed;
            }

            return null;
        }

        /// <summary>
        /// Schedules lacking data or an id are skipped. Dictionary.Add throws ArgumentException if
        /// two schedules share an id, which aborts the parse.
        /// </summary>
        private static Dictionary<string, ScheduleDto> GetSchedules(IEnumerable<SiteDesignerSchedule> fromSchedules)
        {
            var siteDesignerSchedules = new Dictionary<string, ScheduleDto>();

            if (fromSchedules == null)
            {
                return siteDesignerSchedules;
            }

            foreach (var schedule in fromSchedules)
            {
                if (schedule.SiteDesignerScheduleData == null || schedule.Id == null)
                {
                    continue;
                }

                // A blank name is replaced by a resource format string filled with the id, using
                // invariant culture so the result does not vary with the user's locale.
                var scheduleName = string.IsNullOrWhiteSpace(schedule.Name)
                    ? string.Format(CultureInfo.InvariantCulture, Properties.Resources.SiteDesignerProjectParser_Schedule_0_, schedule.Id)
                    : schedule.Name;

                // Each day's intervals are converted and invalid ones dropped; days left with no
                // ranges are then removed, so the list can hold fewer than seven entries.
                var timeSlotDtos =
                    new List<WeekTimeSlotDto>
                    {
                        new(0, DayOfWeek.Monday, schedule.SiteDesignerScheduleData.Monday.Select(GetTimeRange).Where(tr => tr != null).ToList()),
                        new(0, DayOfWeek.Tuesday, schedule.SiteDesignerScheduleData.Tuesday.Select(GetTimeRange).Where(tr => tr != null).ToList()),
                        new(0, DayOfWeek.Wednesday, schedule.SiteDesignerScheduleData.Wednesday.Select(GetTimeRange).Where(tr => tr != null).ToList()),
                        new(0, DayOfWeek.Thursday, schedule.SiteDesignerScheduleData.Thursday.Select(GetTimeRange).Where(tr => tr != null).ToList()),
                        new(0, DayOfWeek.Friday, schedule.SiteDesignerScheduleData.Friday.Select(GetTimeRange).Where(tr => tr != null).ToList()),
                        new(0, DayOfWeek.Saturday, schedule.SiteDesignerScheduleData.Saturday.Select(GetTimeRange).Where(tr => tr != null).ToList()),
                        new(0, DayOfWeek.Sunday, schedule.SiteDesignerScheduleData.Sunday.Select(GetTimeRange).Where(tr => tr != null).ToList())
                    }.Where(ts => ts.TimeRanges.Any())
                     .ToList();

                ScheduleDto scheduleDto;

                // All returns true on an empty sequence, so a schedule whose ranges were all
                // invalid or absent is also treated as an always schedule.
                if (IsAlwaysSchedule(timeSlotDtos))
                {
                    // An always schedule is created without a name, unlike the main schedule
                    // below.
                    scheduleDto = new AlwaysScheduleDto(0, null, TimeSlotTypeDto.Recording, timeSlotDtos, false);
                }
                else
                {
                    scheduleDto = new MainScheduleDto(0, scheduleName, TimeSlotTypeDto.Recording, timeSlotDtos, false, new List<OverrideScheduleDto>());
                }

                siteDesignerSchedules.Add(schedule.Id, scheduleDto);
            }

            return siteDesignerSchedules;
        }

        /// <summary>
        /// Every remaining range must run from 00:00 to 24:00; one range such as 08:00–17:00 on any
        /// day makes the schedule a main schedule.
        /// </summary>
        private static bool IsAlwaysSchedule(List<WeekTimeSlotDto> timeSlotDtos)
        {
            var alwaysScheduleStartTime = TimeSpan.Zero;
            var alwaysScheduleEndTime = TimeSpan.FromHours(24);

            return timeSlotDtos
                .SelectMany(ts => ts.TimeRanges)
                .All(tr => tr.StartTime == alwaysScheduleStartTime && tr.EndTime == alwaysScheduleEndTime);
        }

        private static IEnumerable<SiteDesignerMapDto> GetMaps(IEnumerable<SiteDesignerMap> maps)
        {
            var siteDesignerMaps = new List<SiteDesignerMapDto>();

            if (maps == null)
            {
                return siteDesignerMaps;
            }

            foreach (var map in maps)
            {
                // Only the first image of each map is considered; maps with no images are skipped.
                var siteDesignerMap = map?.Images?.FirstOrDefault();

                if (siteDesignerMap is not { } mapImage)
                {
                    continue;
                }
            
                var isImageDefined = !string.IsNullOrEmpty(mapImage.Image) || !string.IsNullOrEmpty(mapImage.ImageLink);
                
                // mapImage being non-null implies map was non-null, which the null-forgiving
                // operator relies on. Only maps of type "FloorPlan" are kept.
                if (map!.Type != "FloorPlan")
                {
                    continue;
                }

                // An image needs inline data or a link plus positive width and height.
                if (!isImageDefined || mapImage.Height <= 0 || mapImage.Width <= 0)
                {
                    continue;
                }

                // Both bound corners must exist with latitude and longitude above zero; a corner
                // at or below zero on either axis drops the whole map.
                if (mapImage.ImageBounds?.TopLeft == null || mapImage.ImageBounds.TopLeft.Latitude <= 0 ||
                    mapImage.ImageBounds.TopLeft.Longitude <= 0 || mapImage.ImageBounds.BottomRight == null ||
                    mapImage.ImageBounds.BottomRight.Latitude <= 0 || mapImage.ImageBounds.BottomRight.Longitude <= 0)
                {
                    continue;
                }

                var siteDesignerMapItemsDto = new List<SiteDesignerMapItemDto>();
                if (map.MapItems != null)
                {
                    // Items without a location, or with a latitude or longitude at or below zero,
                    // are dropped individually rather than rejecting the map.
                    siteDesignerMapItemsDto = map.MapItems.Where(i => i?.Location != null && i.Location.Latitude > 0 && i.Location.Longitude > 0)
                        .Select(i => new SiteDesignerMapItemDto(i.ItemId, i.Color, i.Location.Latitude, i.Location.Longitude)).ToList();
                }
                       

                // The Uri constructor throws UriFormatException for a link it cannot parse as an
                // absolute URI, which ends the whole parse.
                var siteDesignerMapDto = new SiteDesignerMapDto(map.Name, mapImage.Image, mapImage.ImageLink == null ? null : new Uri(mapImage.ImageLink), mapImage.Width, mapImage.Height, mapImage.ImageBounds.TopLeft.Latitude, mapImage.ImageBounds.TopLeft.Longitude,
                    mapImage.ImageBounds.BottomRight.Latitude, mapImage.ImageBounds.BottomRight.Longitude, siteDesignerMapItemsDto);

                siteDesignerMaps.Add(siteDesignerMapDto);
            }

            return siteDesignerMaps;
        }

        /// <summary>
        /// Expects "H:MM" text split at the first colon. Example: "08:30" has the colon at index 2,
        /// giving hour 8 and minutes 30, so 8h30m. "24:00" gives a 24-hour span, which
        /// IsAlwaysSchedule relies on.
        /// </summary>
        private static TimeRangeDto GetTimeRange(SiteDesignerScheduleInterval interval)
        {
            var intervalStart = interval.Start;
            var intervalEnd = interval.End;
            // A missing start or end makes the interval invalid; GetSchedules filters these nulls
            // out.
            if (intervalStart == null || intervalEnd == null)
            {
                return null;
            }

            var separatorIndex = intervalStart.IndexOf(':', StringComparison.Ordinal);
            var endSeparatorIndex = intervalEnd.IndexOf(':', StringComparison.Ordinal);
            if (separatorIndex < 0 || endSeparatorIndex < 0)
            {
                return null;
            }

            if (!long.TryParse(intervalStart.Substring(0, separatorIndex), out var startHour) ||
                !long.TryParse(intervalStart.Substring(separatorIndex + 1), out var startMinutes) ||
                !long.TryParse(intervalEnd.Substring(0, endSeparatorIndex), out var endHour) ||
                !long.TryParse(intervalEnd.Substring(endSeparatorIndex + 1), out var endMinutes))
            {
                return null;
            }

            // The TimeSpan constructor does not cap minutes at 59, so "10:90" becomes 11h30m.
            var startTimeSpan = new TimeSpan((int)startHour, (int)startMinutes, 0);
            var endTimeSpan = new TimeSpan((int)endHour, (int)endMinutes, 0);

            return new TimeRangeDto(0, startTimeSpan, endTimeSpan);
        }

        /// <summary>
        /// Example: "30" gives 30 days, while "0", "-5", null or non-numeric text all give 90 days.
        /// </summary>
        private static TimeSpan GetRetentionTime(string keepForDays)
        {
            if (int.TryParse(keepForDays, out var keepForDaysInt))
            {
                return TimeSpan.FromDays(keepForDaysInt <= 0 ? 90 : keepForDaysInt);
            }

            return TimeSpan.FromDays(90);
        }
    }
}
