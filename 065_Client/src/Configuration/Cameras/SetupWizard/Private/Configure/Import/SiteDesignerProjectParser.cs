/*
 * Turns Site Designer project data into a SiteDesignerProject. ParseFileAsync expects a file whose
 * text is base64 of UTF-8 JSON, while ParseResponseAsync takes the JSON directly. Both deserialize
 * with Json.NET and pass the result to ConvertToSiteDesignerProjectAsync, which builds the
 * schedule dictionary and then the camera list. Camera settings arrive as strings and are parsed,
 * falling back first to the project-wide default and then to a fixed value. The schedule ids kept
 * as dictionary keys are the same ids stored as values in each camera's RecordingTypes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Newtonsoft.Json;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Schedule;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.CameraInstallation;
using Client.Configuration.Cameras.SetupWizard.Private.Configure.Import.SiteDesigner;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import
{
    /// <summary>
    /// Parses Site Designer project data into a <see cref="SiteDesignerProject"/>.
    /// </summary>
    public static class SiteDesignerProjectParser
    {
        /// <summary>
        /// Only the part of the version string before the first dot is compared with this number.
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// Convert.FromBase64String throws FormatException if the file text is not valid base64.
        /// </summary>
        public static async Task<SiteDesignerProject> ParseFileAsync(string filePath)
        {
            string content = File.ReadAllText(filePath);
            byte[] bytes = Convert.FromBase64String(content);
            string json = Encoding.UTF8.GetString(bytes);
            SiteDesignerData data = JsonConvert.DeserializeObject<SiteDesignerData>(json);

            return await ConvertToSiteDesignerProjectAsync(data);
        }

        public static async Task<SiteDesignerProject> ParseResponseAsync(string response)
        {
            SiteDesignerData data = JsonConvert.DeserializeObject<SiteDesignerData>(response);

            return await ConvertToSiteDesignerProjectAsync(data);
        }

        private static async Task<SiteDesignerProject> ConvertToSiteDesignerProjectAsync(SiteDesignerData siteDesignerData)
        {
            // A JSON document with no "data" member gives a null project rather than an exception.
            if (siteDesignerData.Project == null)
            {
                return null;
            }

            SiteDesignerProject project = new SiteDesignerProject
            {
                ProjectName = siteDesignerData.Project.ProjectName,
                Schedules = GetSchedules(siteDesignerData.Project.Schedules)
            };

            project.SiteDesignerCameras = await ConvertToSiteDesignerCamerasAsync(siteDesignerData.Project);

            return project;
        }

        private static Task<IEnumerable<SiteDesignerCamera>> ConvertToSiteDesignerCamerasAsync(SiteDesignerDataProject project)
        {
            // Runs before any camera is built, so a version mismatch throws VersionException out
            // of the whole conversion.
            CheckVersion(project.Version);

            // The filter is a case-sensitive substring test on the item type. The query is lazy,
            // so cameras are parsed only when the caller enumerates the result, and each
            // enumeration creates new SiteDesignerCamera objects.
            IEnumerable<SiteDesignerCamera> cameras = project.Cameras
                .Where(cam => cam.ItemType.Contains("camera"))
                .Select(camera => new SiteDesignerCamera
                {
                    Name = camera.CameraName ?? string.Empty,
                    Model = camera.Model ?? string.Empty,
                    Description = camera.Description ?? string.Empty,
                    RetentionTime = GetRetentionTime(camera, project),
                    FrameRate = GetValue(camera.FrameRate, project.DefaultFrameRate),
                    Compression = GetValue(camera.Compression, project.DefaultCompression),
                    UseAudio = GetUseAudio(camera, project),
                    Resolution = GetResolution(camera),
                    RecordingTypes = GetRecordingTypes(camera, project)
                });

            // Wraps the still-unrun query in a completed task.
            return Task.FromResult(cameras);
        }

        private static void CheckVersion(string versionString)
        {
            if (versionString == null)
            {
                Log.Debug("Not able to get Site Designer Project modelVersion.");
                throw new VersionException(null);
            }

            // For example, "1.4.2" and "1" both give "1", while "v1" fails the parse below.
            string majorString = versionString.Split('.')[0];
            int major;
            if (!int.TryParse(majorString, out major))
            {
                throw new VersionException(null);
            }

            if (major == Version)
            {
                return;
            }

            // A newer major version passes false to VersionException, an older one passes true,
            // and a missing or unparseable version passes null.
            if (major > Version)
            {
                Log.Info(Client.Properties.Resources.SiteDesignerProjectParser_does_not_match_version_in_ACS_, versionString, Version);
                throw new VersionException(false);
            }

            if (major < Version)
            {
                Log.Info(Client.Properties.Resources.SiteDesignerProjectParser_does_not_match_version_in_ACS_, versionString, Version);
                throw new VersionException(true);
            }
        }

        private static NumericImageResolutionDto GetResolution(SiteDesignerDevice camera)
        {
            int width, height;
            // Both sizes must parse and no project default exists. For example, width "1920" with
            // an empty height gives a null resolution.
            if (!int.TryParse(camera.ResolutionWidth, out width) || !int.TryParse(camera.ResolutionHeight, out height))
            {
                return null;
            }

            return new NumericImageResolutionDto(width, height);
        }

        private static bool GetUseAudio(SiteDesignerDevice camera, SiteDesignerDataProject project)
        {
            bool useAudio;
            // The camera value is tried first, then the project default. bool.TryParse accepts
            // "true" or "False" in any case but not "1". For example, camera "yes" with project
            // "True" gives true.
            if (!bool.TryParse(camera.UseAudio, out useAudio) && !bool.TryParse(project.DefaultUseAudio, out useAudio))
            {
                return false;
            }

            return useAudio;
        }

        /// <summary>
        /// Used for frame rate and compression. For example, camera "abc" with project "30" gives
        /// 30, and if both fail to parse the result is null.
        /// </summary>
        private static int? GetValue(string cameraValue, string projectValue)
        {
            int value;
            if (!int.TryParse(cameraValue, out value) && !int.TryParse(projectValue, out value))
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Maps each recording type to a schedule id, where a null value means the type applies all
        /// the time.
        /// </summary>
        private static IDictionary<RecordingType, string> GetRecordingTypes(SiteDesignerDevice camera, SiteDesignerDataProject project)
        {
            var recordingTypes = new Dictionary<RecordingType, string>();

            // Cameras without recordingSchedules get one entry, derived by OldGetRecordingType,
            // with a null schedule.
            if (camera.RecordingSchedules == null)
            {
                recordingTypes.Add(OldGetRecordingType(camera, project), null);
                return recordingTypes;
            }

            foreach (SiteDesignerRecordingSchedule schedule in camera.RecordingSchedules)
            {
                RecordingType recordingType;
                switch (schedule.Action)
                {
                    case SiteDesignerRecordingAction.Motion:
                        recordingType = RecordingType.Motion;
                        break;
                    case SiteDesignerRecordingAction.Continuous:
                        recordingType = RecordingType.Continuous;
                        break;
                    // Actions other than Motion or Continuous add nothing.
                    default:
                        continue;
                }

                // An "always" id stores null and an "off" id stores nothing; any other id is
                // stored as is. Dictionary.Add throws ArgumentException if two kept schedules have
                // the same action.
                if (IsAlways(schedule.Id))
                {
                    recordingTypes.Add(recordingType, null);
                }
                else if (!IsOff(schedule.Id))
                {
                    recordingTypes.Add(recordingType, schedule.Id);
                }
            }

            return recordingTypes;
        }

        private static bool IsAlways(string scheduleId)
        {
            // Compared without regard to case against the resource text. A null id gives false.
            return string.Equals(scheduleId, Client.Properties.Resources.SiteDesignerProjectParser_always, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsOff(string scheduleId)
        {
            return string.Equals(scheduleId, Client.Properties.Resources.SiteDesignerProjectParser_off, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A retention time of zero days means no recording. A camera retention time that parses to
        /// a non-zero value skips the project default. For example, camera "" with project "0"
        /// gives None, while camera "5" with project "0" goes on to the percentage check.
        /// </summary>
        private static RecordingType OldGetRecordingType(SiteDesignerDevice camera, SiteDesignerDataProject project)
        {
            int retentionTime;
            if (int.TryParse(camera.RetentionTime, out retentionTime))
            {
                if (retentionTime == 0)
                {
                    return RecordingType.None;
                }
            }
            else if (int.TryParse(project.DefaultRetentionTime, out retentionTime) && retentionTime == 0)
            {
                return RecordingType.None;
            }

            int percentage;
            if (!int.TryParse(camera.DayRecordingPercentage, out percentage) && !int.TryParse(project.DefaultDayRecordingPercentage, out percentage))
            {
                return RecordingType.Motion;
            }

            // For example, 0 gives None, 100 gives Continuous, and 50 gives Motion; if neither
            // percentage parses, the result is Motion.
            switch (percentage)
            {
                case 0:
                    return RecordingType.None;
                case 100:
                    return RecordingType.Continuous;
                default:
                    return RecordingType.Motion;
            }
        }

        private static IDictionary<string, ScheduleConfigurationDto> GetSchedules(IEnumerable<SiteDesignerSchedule> fromSchedules)
        {
            var schedules = new Dictionary<string, ScheduleConfigurationDto>();
            if (fromSchedules == null)
            {
                // The result is empty rather than null when the project has no schedules.
                return schedules;
            }

            foreach (SiteDesignerSchedule schedule in fromSchedules)
            {
                // A blank name falls back to the formatted resource string that contains the
                // schedule id.
                var configuration = new ScheduleConfigurationDto(null, null)
                {
                    Name = string.IsNullOrWhiteSpace(schedule.Name)
                        ? string.Format(CultureInfo.InvariantCulture, Client.Properties.Resources.SiteDesignerProjectParser_Schedule_0_, schedule.Id)
                        : schedule.Name,
                    RecurrenceType = RecurrenceTypeDto.Weekly,
                    ScheduleType = ScheduleTypeDto.Recording
                };

                // "always" and "off" get no entry, which matches GetRecordingTypes storing null
                // for "always" and dropping "off".
                if (schedule.SiteDesignerScheduleData == null || schedule.Id == null || IsAlways(schedule.Id) || IsOff(schedule.Id))
                {
                    continue;
                }

                SiteDesignerScheduleData data = schedule.SiteDesignerScheduleData;
                // Days are listed Monday to Sunday, so the timeslot list follows that order.
                var days = new[]
                {
                    Tuple.Create(data.Monday, DayOfWeek.Monday),
                    Tuple.Create(data.Tuesday, DayOfWeek.Tuesday),
                    Tuple.Create(data.Wednesday, DayOfWeek.Wednesday),
                    Tuple.Create(data.Thursday, DayOfWeek.Thursday),
                    Tuple.Create(data.Friday, DayOfWeek.Friday),
                    Tuple.Create(data.Saturday, DayOfWeek.Saturday),
                    Tuple.Create(data.Sunday, DayOfWeek.Sunday)
                };

                var timeslots = new List<TimeslotDto>();
                foreach (var day in days)
                {
                    // Each interval of a day becomes one weekly timeslot on that weekday.
                    timeslots.AddRange(day.Item1.Select(slot => GetTimeSlot(slot, day.Item2)));
                }

                configuration.Timeslots = timeslots;
                // Add throws ArgumentException if two schedules share an id.
                schedules.Add(schedule.Id, configuration);
            }

            return schedules;
        }

        private static TimeslotRepeatWeeklyDto GetTimeSlot(SiteDesignerScheduleInterval interval, DayOfWeek weekDay)
        {
            string start = interval.Start;
            string end = interval.End;
            // An interval missing its start or end gives a null timeslot.
            if (start == null || end == null)
            {
                return null;
            }

            // "HH:MM" is split at the first colon into hours and minutes.
            int startSeparator = start.IndexOf(":", StringComparison.Ordinal);
            int endSeparator = end.IndexOf(":", StringComparison.Ordinal);
            long startHour, startMinute, endHour, endMinute;
            if (!long.TryParse(start.Substring(0, startSeparator), out startHour) ||
                !long.TryParse(start.Substring(startSeparator + 1), out startMinute) ||
                !long.TryParse(end.Substring(0, endSeparator), out endHour) ||
                !long.TryParse(end.Substring(endSeparator + 1), out endMinute))
            {
                return null;
            }

            // For example, 08:30 to 17:15 gives (1035 − 510) × 60 = 31500 seconds. For 22:00 to
            // 06:00 the value is negative, so it is clamped to 0 below.
            long durationSeconds = (endHour * 60 + endMinute - startHour * 60 - startMinute) * 60;
            if (durationSeconds < 0)
            {
                durationSeconds = 0;
            }

            // The duration is passed as a string in invariant culture.
            return new TimeslotRepeatWeeklyDto(null, null, (int)startHour, (int)startMinute, 0, weekDay,
                durationSeconds.ToString(CultureInfo.InvariantCulture));
        }

        private static TimeSpan GetRetentionTime(SiteDesignerDevice camera, SiteDesignerDataProject project)
        {
            int days;
            // For example, camera "" with project "30" gives 30 days. Unparseable values, and
            // values of zero or less, give 90 days. So a zero that OldGetRecordingType treats as
            // "no recording" still yields 90 days here.
            if (!int.TryParse(camera.RetentionTime, out days) && !int.TryParse(project.DefaultRetentionTime, out days))
            {
                return TimeSpan.FromDays(90);
            }

            return TimeSpan.FromDays(days <= 0 ? 90 : days);
        }
    }
}
