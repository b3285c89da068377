using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Client.Common;
using Client.Common.Cameras.Data;
using AcsCore.Export;

namespace Client.Configuration.Cameras.Record.Data
{
    /// <summary>
    /// A scheduled export of recordings: which cameras, when (one time of day on the checked
    /// weekdays), where to (a server path or a network share) and in which form.
    /// </summary>
    public class ScheduledExportConfigurationDO : DatabaseModel
    {
        public ScheduledExportConfigurationDO()
        {
            // One entry per weekday, indexed by the value of DayOfWeek.
            WeekdaySchedules = new ObservableCollection<WeekdayScheduleDO>(
                Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().OrderBy(day => (int)day).Select(day => new WeekdayScheduleDO
                {
                    DayOfWeek = day,
                    LocalizedName = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(day)
                }));
            SelectedCameras = new ObservableCollection<MinimalCameraViewModel>();
        }

        public bool IsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsAllCamerasSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ObservableCollection<MinimalCameraViewModel> SelectedCameras
        {
            get => Get<ObservableCollection<MinimalCameraViewModel>>();
            set => Set(value);
        }

        public ObservableCollection<WeekdayScheduleDO> WeekdaySchedules
        {
            get => Get<ObservableCollection<WeekdayScheduleDO>>();
            private set => Set(value);
        }

        /// <summary>
        /// Only the time of day is used; the date part is a placeholder.
        /// </summary>
        public DateTime? ScheduleTime
        {
            get => Get<DateTime?>();
            set => Set(value);
        }

        public bool IsExportingToNetwork
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string ExportServerPath
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ExportNetworkPath
        {
            get => Get<string>();
            set => Set(value);
        }

        public string NetworkShareUsername
        {
            get => Get<string>();
            set => Set(value);
        }

        public string NetworkSharePassword
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IncludePlaylist
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IncludeDigitalSignature
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string DigitalSignaturePassword
        {
            get => Get<string>();
            set => Set(value);
        }

        public MediaContainerFormat MediaContainerFormat
        {
            get => Get<MediaContainerFormat>();
            set => Set(value);
        }

        public DateTime? LastCompletedExport
        {
            get => Get<DateTime?>();
            set => Set(value);
        }
    }
}
