/*
 * Turns a Site Designer project into a SiteDesignerProject with its cameras and schedules; the
 * project may be a base64-encoded file or a raw JSON response. Both entry points deserialize into
 * the SiteDesignerData contract types and then share one conversion path. Schedules are converted
 * first, then the project's model version is checked, and only then are camera devices mapped.
 * Each camera setting comes from the device when it parses, otherwise from the project default,
 * otherwise from a fixed fallback. The class keeps no state; it shares only the constants for the
 * reserved schedule ids and the supported major version.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Private.Data;
using Client.Properties;
using Newtonsoft.Json;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Schedule;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.CameraInstallation;

using SiteDesignerVideoEncoding = Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.SiteDesignerVideoEncoding;
using SiteDesignerRecordingAction = Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.SiteDesignerRecordingAction;

namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Private
{
    public static class SiteDesignerProjectParser
    {
        /// <summary>
        /// Reserved schedule ids for always-on and off. They are compared case-insensitively and
        /// never become custom schedules.
        /// </summary>
        private const string AlwaysId = "always";
        private const string OffId = "off";
        /// <summary>
        /// Supported major model version; CheckVersion compares only the part before the first dot
        /// against it.
        /// </summary>
        private const int Version = 1;

        public static async Task<SiteDesignerProject> ParseFileAsync(string filePath)
        {
            // The file holds base64 text whose decoded bytes are UTF-8 JSON. A file that is not
            // valid base64 makes Convert.FromBase64String throw a FormatException before any JSON
            // is read.
            var encodedProject = File.ReadAllText(filePath);
            var encodedBytes = Convert.FromBase64String(encodedProject);
            var projectString = Encoding.UTF8.GetString(encodedBytes);
            var siteDesignerData = JsonConvert.DeserializeObject<SiteDesignerData>(projectString);
            return await ConvertToSiteDesignerProjectAsync(siteDesignerData);
        }

        public static async Task<SiteDesignerProject> ParseResponseAsync(string response)
        {
            // Unlike ParseFileAsync, the response is taken as plain JSON with no base64 layer.
            var siteDesignerData = JsonConvert.DeserializeObject<SiteDesignerData>(response);
            return await ConvertToSiteDesignerProjectAsync(siteDesignerData);
        }

        private static async Task<SiteDesignerProject> ConvertToSiteDesignerProjectAsync(
            SiteDesignerData siteDesignerData)
        {
            // A payload without a data object yields null instead of a project, so callers must
            // handle a null result.
            if (siteDesignerData.Project == null)
            {
                return null;
            }

            // Initializer members run in order, so GetSchedules finishes before the camera
            // conversion, and a VersionException from CheckVersion is thrown only after the
            // schedules were built.
            return new SiteDesignerProject
            {
                ProjectName = siteDesignerData.Project.ProjectName,
                Schedules = GetSchedules(siteDesignerData.Project.Schedules),
                SiteDesignerCameras = await ConvertToSiteDesignerCamerasAsync(siteDesignerData.Project)
            };
        }

        private static Task<IEnumerable<SiteDesignerCamera>> ConvertToSiteDesignerCamerasAsync(
            SiteDesignerDataProject project)
        {
            // This runs eagerly, so an unsupported version fails here before any camera is mapped.
            CheckVersion(project.Version);
            // Keeps only devices whose type contains the lowercase text camera, matched ordinally,
            // so a type written with a capital C is dropped.
            var cameras = project.Cameras.Where(cam => cam.ItemType.Contains("camera"));

            // Select is deferred: the cameras are converted each time the returned sequence is
            // enumerated, not when this method returns. The wrapping Task is already completed.
            var siteDesignerCameras = cameras.Select(camera => new SiteDesignerCamera
            {
                Name = camera.CameraName ?? String.Empty,
                Model = camera.Model ?? String.Empty,
                Description = camera.Description ?? String.Empty,

                RetentionTime = GetRetentionTime(camera, project),
                FrameRate = GetValue(camera.FrameRate, project.DefaultFrameRate),
                Compression = GetValue(camera.Compression, project.DefaultCompression),
                UseAudio = GetUseAudio(camera, project),
                Resolution = GetResolution(camera),

                VideoEncoding = GetVideoEncoding(camera.VideoEncoding),
                RecordingTypes = GetRecordingTypes(camera, project)
            });
            return Task.FromResult(siteDesignerCameras);
        }

        private static void CheckVersion(string versionString)
        {
            // A missing modelVersion is logged and rejected with a VersionException whose
            // direction flag is null.
            if (versionString == null)
            {
                Log.Debug("Not able to get Site Designer Project modelVersion.");
                throw new VersionException(null);
            }
            // Only the major part counts. For example, "1.7" gives 1 and passes, "2.0" throws
            // VersionException(false), "0.9" throws VersionException(true), and "x.1" throws
            // VersionException(null).
            var majorVersion = versionString.Split('.')[0];
            if (!Int32.TryParse(majorVersion, out var major))
            {
                throw new VersionException(null);
            }
            if (major == Version)
            {
                return;
            }
            if (major > Version)
            {
                Log.Info(Resources.SiteDesignerProjectParser_does_not_match_version_in_ACS_, versionString, Version);
                throw new VersionException(false);
            }
            if (major < Version)
            {
                Log.Info(Resources.SiteDesignerProjectParser_does_not_match_version_in_ACS_, versionString, Version);
                throw new VersionException(true);
            }
        }

        private static VideoEncodingDto GetVideoEncoding(SiteDesignerVideoEncoding encoding)
        {
            // Any value other than H264 or H265 falls back to H264.
            switch (encoding)
            {
                case SiteDesignerVideoEncoding.H264:
                    return VideoEncodingDto.H264;
                case SiteDesignerVideoEncoding.H265:
                    return VideoEncodingDto.H265;
                default:
                    return VideoEncodingDto.H264;
            }
        }

        private static NumericImageResolutionDto GetResolution(SiteDesignerDevice camera)
        {
            // Both dimensions must parse as integers; if either fails, no resolution is set at
            // all, even when the other one was valid.
            if(!Int32.TryParse(camera.ResolutionWidth, out var width) ||
               !Int32.TryParse(camera.ResolutionHeight, out var height))
            {
                return null;
            }

            return new NumericImageResolutionDto(width, height);
        }

        private static bool GetUseAudio(
            SiteDesignerDevice camera,
            SiteDesignerDataProject project)
        {
            // The camera value wins whenever it parses, even when it is false and the project
            // default is true. Audio is off only when neither value parses. Boolean.TryParse
            // accepts True or False in any letter case.
            if (!Boolean.TryParse(camera.UseAudio, out var result) &&
                !Boolean.TryParse(project.DefaultUseAudio, out result))
            {
                return false;
            }

            return result;
        }

        private static int? GetValue(
            string cameraValue,
            string projectValue)
        {
            // Uses the same camera-then-project order as GetUseAudio, but returns null when
            // neither string is an integer, for example camera "" and project "abc".
            if(!Int32.TryParse(cameraValue, out var result) &&
               !Int32.TryParse(projectValue, out result))
            {
                return null;
            }

            return result;
        }

        private static IDictionary<RecordingType, string> GetRecordingTypes(
            SiteDesignerDevice camera,
            SiteDesignerDataProject project)
        {
            var recordingTypes = new Dictionary<RecordingType, string>();
            // Old version with old propertys
            if (camera.RecordingSchedules == null)
            {
                // A device without recordingSchedules yields exactly one entry: the legacy type
                // with no schedule id, which may be RecordingType.None.
                var recordingType = OldGetRecordingType(camera, project);
                recordingTypes.Add(recordingType, null);
                return recordingTypes;
            }

            // Each entry maps a recording type to a schedule id, or to null for always-on. Off
            // entries are skipped, and actions other than Motion and Continuous are ignored.
            // Dictionary.Add throws ArgumentException when two entries that are not off share an
            // action, such as two Motion schedules.
            foreach (var schedule in camera.RecordingSchedules)
            {
                switch (schedule.Action)
                {
                    case SiteDesignerRecordingAction.Motion:
                        if (String.Equals(schedule.Id, AlwaysId, StringComparison.OrdinalIgnoreCase))
                        {
                            recordingTypes.Add(RecordingType.Motion, null);
                            // Both continue and break move on to the next schedule here, because
                            // the switch is the last statement in the loop body.
                            continue;
                        }

                        if (String.Equals(schedule.Id, OffId, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        recordingTypes.Add(RecordingType.Motion, schedule.Id);
                        break;

                    case SiteDesignerRecordingAction.Continuous:
                        if (String.Equals(schedule.Id, AlwaysId, StringComparison.OrdinalIgnoreCase))
                        {
                            recordingTypes.Add(RecordingType.Continuous, null);
                            continue;
                        }

                        if (String.Equals(schedule.Id, OffId, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        recordingTypes.Add(RecordingType.Continuous, schedule.Id);
                        break;
                }
            }

            return recordingTypes;
        }

        private static RecordingType OldGetRecordingType(
            SiteDesignerDevice camera,
            SiteDesignerDataProject project)
        {
            // Retention time decides first. The camera value is used when it parses, and the
            // project default is read only when it does not; a zero from whichever value was used
            // means no recording.
            if (Int32.TryParse(camera.RetentionTime, out var retentionTime))
            {
                if (retentionTime == 0)
                {
                    return RecordingType.None;
                }
            }
            else if (Int32.TryParse(project.DefaultRetentionTime, out retentionTime))
            {
                if (retentionTime == 0)
                {
                    return RecordingType.None;
                }
            }

            // The day percentage decides next, camera before project: 0 gives None, 100 gives
            // Continuous, and any other number or no number gives Motion. For example, retention
            // "30" with percentage "100" gives Continuous, and camera retention "" with project
            // default "0" gives None.
            if (!Int32.TryParse(camera.DayRecordingPercentage, out var dayRecordingPercentage) &&
                !Int32.TryParse(project.DefaultDayRecordingPercentage, out dayRecordingPercentage))
            {
                return RecordingType.Motion;
            }

            switch (dayRecordingPercentage)
            {
                case 0:
                    return RecordingType.None;
                    
                case 100:
                    return RecordingType.Continuous;

                default:
                    return RecordingType.Motion;
            }
        }

        private static IDictionary<string, ScheduleConfigurationDto> GetSchedules(
            IEnumerable<SiteDesignerSchedule> fromSchedules)
        {
            // A null input gives an empty dictionary, keyed by schedule id.
            var schedules = new Dictionary<string, ScheduleConfigurationDto>();
            if (fromSchedules == null)
            {
                return schedules;
            }

            foreach (var schedule in fromSchedules)
            {
                // The DTO is built before the skip check below, so a skipped schedule still gets a
                // name computed and is then discarded. A blank name is replaced by the formatted
                // resource text containing the id.
                var acsSchedule = new ScheduleConfigurationDto(null, null)
                {
                    Name = string.IsNullOrWhiteSpace(schedule.Name)
                        ? string.Format(CultureInfo.InvariantCulture,
                            Resources.SiteDesignerProjectParser_Schedule_0_,
                            schedule.Id)
                        : schedule.Name,
                    RecurrenceType = RecurrenceTypeDto.Undefined,
                    ScheduleType = ScheduleTypeDto.Custom
                };

                // Schedules without data or an id are not stored, and neither are the reserved
                // always and off ids; GetRecordingTypes maps those ids to null or drops them.
                if (schedule.SiteDesignerScheduleData == null ||
                    schedule.Id == null ||
                    String.Equals(schedule.Id, AlwaysId, StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(schedule.Id, OffId, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Slots are collected day by day from Monday to Sunday. GetTimeSlot returns null
                // for a malformed interval, and such nulls are added to the list unchanged.
                var timeSlots = new List<TimeslotDto>();
                
                timeSlots.AddRange(schedule.SiteDesignerScheduleData.Monday
                    .Select(slot => GetTimeSlot(slot, DayOfWeek.Monday)));

                timeSlots.AddRange(schedule.SiteDesignerScheduleData.Tuesday
                    .Select(slot => GetTimeSlot(slot, DayOfWeek.Tuesday)));

                timeSlots.AddRange(schedule.SiteDesignerScheduleData.Wednesday
                    .Select(slot => GetTimeSlot(slot, DayOfWeek.Wednesday)));

                timeSlots.AddRange(schedule.SiteDesignerScheduleData.Thursday
                    .Select(slot => GetTimeSlot(slot, DayOfWeek.Thursday)));

                timeSlots.AddRange(schedule.SiteDesignerScheduleData.Friday
                    .Select(slot => GetTimeSlot(slot, DayOfWeek.Friday)));

                timeSlots.AddRange(schedule.SiteDesignerScheduleData.Saturday
                    .Select(slot => GetTimeSlot(slot, DayOfWeek.Saturday)));

                timeSlots.AddRange(schedule.SiteDesignerScheduleData.Sunday
                    .Select(slot => GetTimeSlot(slot, DayOfWeek.Sunday)));

                acsSchedule.Timeslots = timeSlots;
                // Add throws ArgumentException when two stored schedules share the same id.
                schedules.Add(schedule.Id, acsSchedule);
            }

            return schedules;
        }

        private static TimeslotRepeatWeeklyDto GetTimeSlot(
            SiteDesignerScheduleInterval interval,
            DayOfWeek weekDay)
        {
            var start = interval.Start;
            var end = interval.End;
            if (start == null || end == null)
            {
                return null;
            }

            // Times are split at the first colon. So "08:30" gives hour 8 and minute 30, but
            // "08:30:00" leaves "30:00" as the minute text, which fails to parse and makes the
            // slot null.
            var index = start.IndexOf(":", StringComparison.Ordinal);
            var endIndex = end.IndexOf(":", StringComparison.Ordinal);
            if (index < 0 || endIndex < 0)
            {
                return null;
            }

            if (!Int64.TryParse(start.Substring(0, index), out var startHour) ||
                !Int64.TryParse(start.Substring(index + 1), out var startMinute) ||
                !Int64.TryParse(end.Substring(0, endIndex), out var endHour) ||
                !Int64.TryParse(end.Substring(endIndex + 1), out var endMinute))
            {
                return null;
            }

            // The length is in seconds: start "08:30" and end "17:15" give (1035 - 510) * 60 =
            // 31500. An end earlier than the start is clamped to 0 rather than wrapping past
            // midnight.
            var diff = (endHour * 60 + endMinute
                            - startHour * 60 - startMinute)
                       * 60;

            if (diff < 0)
            {
                diff = 0;
            }

            // The hour and minute are parsed as long and cast to int, and the duration is passed
            // as invariant-culture text.
            return new TimeslotRepeatWeeklyDto(null, null, (int)startHour, (int)startMinute, 0, weekDay, diff.ToString(CultureInfo.InvariantCulture));
        }

        private static TimeSpan GetRetentionTime(
            SiteDesignerDevice camera,
            SiteDesignerDataProject project)
        {
            // Days used when neither value parses or when the parsed value is zero or negative;
            // camera "" with project "0" gives 90 days here, while OldGetRecordingType treats the
            // same zero as no recording.
            const int defaultValue = 90;
            if (!Int32.TryParse(camera.RetentionTime, out var time) &&
                !Int32.TryParse(project.DefaultRetentionTime, out time))
            {
                // if there is no retention time set on camera or project then use default for retention time
                return TimeSpan.FromDays(defaultValue);
            }

            return TimeSpan.FromDays(time <= 0 ? defaultValue : time);
        }
    }
}
