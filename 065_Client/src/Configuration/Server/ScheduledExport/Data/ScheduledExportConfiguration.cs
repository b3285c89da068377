/*
 * Flattens a scheduled export configuration object into a settable model. It copies the export
 * paths, network share credentials, playlist and signature options, container format and schedule
 * time. Weekday entries collapse to the days that are checked, and selected cameras collapse to
 * camera id pairs.
 */
using System;
using System.Collections.Generic;
using Client.Configuration.Cameras.Record.Data;
using AcsCore.Export;
using ScheduledExportConfigurationDO =
    Client.Configuration.Cameras.Record.Data.ScheduledExportConfigurationDO;

namespace Client.Configuration.Server.ScheduledExport.Data
{
    /// <summary>
    ///     Model containing information related to the scheduled export configuration
    /// </summary>
    public class ScheduledExportConfiguration
    {
        public ScheduledExportConfiguration(ScheduledExportConfigurationDO schedule)
        {
            IsEnabled = schedule.IsEnabled;
            ExportServerPath = schedule.ExportServerPath;
            IsExportingToNetwork = schedule.IsExportingToNetwork;
            ExportNetworkPath = schedule.ExportNetworkPath;
            IsPlaylistChecked = schedule.IncludePlaylist;
            IsDigitalSignatureChecked = schedule.IncludeDigitalSignature;
            NetworkShareUsername = schedule.NetworkShareUsername;
            NetworkSharePassword = schedule.NetworkSharePassword;
            // Use of a password is inferred from the signature password being non-null; Password
            // below carries that same value.
            IsUsePasswordChecked = !(schedule.DigitalSignaturePassword == null);
            MediaContainerFormat = schedule.MediaContainerFormat;
            Password = schedule.DigitalSignaturePassword;
            Time = schedule.ScheduleTime;
            // Only checked weekdays are kept, so a schedule with no checked days gives an empty
            // list.
            Days = new List<DayOfWeek>();
            foreach (var weekday in schedule.WeekdaySchedules)
            {
                if (weekday.IsChecked)
                {
                    Days.Add(weekday.DayOfWeek);
                }
            }
            IsAllCamerasSelected = schedule.IsAllCamerasSelected;
            // Created before the null check, so CameraIds is empty rather than null when no
            // cameras are selected; the early return skips only the camera loop.
            CameraIds = new List<Common.CameraId>();
            if (schedule.SelectedCameras == null)
            {
                return;
            }

            foreach (var camera in schedule.SelectedCameras)
            {
                // Each id pairs the camera's id with its server id.
                CameraIds.Add(new Common.CameraId(camera.Id, camera.ServerId));
            }
        }

        public bool IsEnabled { get; set; }

        public bool IsAllCamerasSelected { get; set; }

        public IList<Common.CameraId> CameraIds { get; set; }

        public string ExportServerPath { get; set; }

        public bool IsExportingToNetwork { get; set; }

        public string ExportNetworkPath { get; set; }

        public bool IsPlaylistChecked { get; set; }

        public bool IsDigitalSignatureChecked { get; set; }

        public string NetworkSharePassword { get; set; }

        public string NetworkShareUsername { get; set; }

        public bool IsUsePasswordChecked { get; set; }

        public MediaContainerFormat MediaContainerFormat { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Nullable, copied as is from the schedule time.
        /// </summary>
        public DateTime? Time { get; set; }

        public IList<DayOfWeek> Days { get; set; }
    }
}
