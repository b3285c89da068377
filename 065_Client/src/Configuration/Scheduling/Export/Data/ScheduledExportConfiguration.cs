using System;
using System.Collections.Generic;
using AcsCore;
using AcsCore.Export;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.Record.Data;


namespace Client.Configuration.Scheduling.Export.Data
{
    /// <summary>
    /// Scheduled export configuration
    /// </summary>
    public class ScheduledExportConfiguration
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ScheduledExportConfiguration(ScheduledExportConfigurationDO schedule)
        {
            IsEnabled = schedule.IsEnabled;

            // All values are copied once from the source schedule; later edits to either object do
            // not affect the other.
            ExportServerPath = schedule.ExportServerPath;
            IsExportingToNetwork = schedule.IsExportingToNetwork;
            ExportNetworkPath = schedule.ExportNetworkPath;
            IsPlaylistChecked = schedule.IncludePlaylist;
            IsDigitalSignatureChecked = schedule.IncludeDigitalSignature;

            NetworkShareUsername = schedule.NetworkShareUsername;
            NetworkSharePassword = schedule.NetworkSharePassword;

            // A password is treated as in use whenever one is set, even if it is empty.
            IsUsePasswordChecked = schedule.DigitalSignaturePassword != null;
            MediaContainerFormat = schedule.MediaContainerFormat; 

            Password = schedule.DigitalSignaturePassword;
            Time = schedule.ScheduleTime;
            Days = new List<DayOfWeek>();
            // Only checked weekdays are kept, so an empty list means no day is scheduled.
            foreach (WeekdayScheduleDO weekdaySchedule in schedule.WeekdaySchedules)
            {
                if (weekdaySchedule.IsChecked)
                {
                    Days.Add(weekdaySchedule.DayOfWeek);
                }
            }
            IsAllCamerasSelected = schedule.IsAllCamerasSelected;
            CameraIds = new List<CameraId>();
            // With no selected cameras the id list stays empty but not null; IsAllCamerasSelected
            // is already set above.
            if (schedule.SelectedCameras == null)
            {
                return;
            }
            foreach (MinimalCameraViewModel cameraViewModel in schedule.SelectedCameras)
            {
                // Each id pairs the camera id with its server id, as the same camera id can exist
                // on several servers.
                CameraIds.Add(new CameraId(cameraViewModel.Id, cameraViewModel.ServerId));
            }
        }

        /// <summary>
        /// Is enabled
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Is all cameras selected
        /// </summary>
        public bool IsAllCamerasSelected { get; set; }

        /// <summary>
        /// List of camera ids  
        /// </summary>
        public IList<CameraId> CameraIds { get; set; }

        /// <summary>
        /// Export server path
        /// </summary>
        public string ExportServerPath { get; set; }

        /// <summary>
        /// Determines whether it is exporting to network path
        /// </summary>
        public bool IsExportingToNetwork { get; set; }

        /// <summary>
        /// Network path
        /// </summary>
        public string ExportNetworkPath { get; set; }

        /// <summary>
        /// Determines whether playlist attachment is checked
        /// </summary>
        public bool IsPlaylistChecked { get; set; }

        /// <summary>
        /// Determines whether digital signature is checked
        /// </summary>
        public bool IsDigitalSignatureChecked { get; set; }

        /// <summary>
        /// Network share password
        /// </summary>
        public string NetworkSharePassword { get; set; }

        /// <summary>
        /// Network share username
        /// </summary>
        public string NetworkShareUsername { get; set; }

        /// <summary>
        /// Is check password
        /// </summary>
        public bool IsUsePasswordChecked { get; set; }

        /// <summary>
        /// Media container format used by exports.
        /// </summary>
        public MediaContainerFormat MediaContainerFormat { get; set; }

        /// <summary>
        /// Digital signature password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Start time
        /// </summary>
        public DateTime? Time { get; set; }

        /// <summary>
        /// List of week schedules
        /// </summary>
        public IList<DayOfWeek> Days { get; set; }
    }
}
