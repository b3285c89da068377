/*
 * Wraps one alarm DTO as a row of the alarm list. Display properties read straight from the
 * current DTO. Replacing the DTO through Alarm raises change notifications only for the properties
 * that depend on acknowledgement. The help topic and whether one exists are looked up once, from
 * the alarm type given at construction.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Application.Help;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private.UI
{
    public class AlarmLogItemViewModel : Notifier
    {
        private readonly string helpTopic;
        private readonly IHelpService helpService;
        private AlarmDto alarm;

        public AlarmLogItemViewModel(IAlarmHelpService alarmHelpService, IHelpService helpService, AlarmDto alarm, string serverName)
        {
            // A null alarm or server name is rejected before any field is set.
            Parameter.RequiresNotNull(alarm, nameof(alarm));
            Parameter.RequiresNotNull(serverName, nameof(serverName));
            this.helpService = helpService;
            this.alarm = alarm;

            ServerName = serverName;
            // Computed only here, so a later DTO with a different AlarmType keeps the original
            // topic.
            helpTopic = alarmHelpService.GetHelpTopic(alarm.AlarmType);
            HasHelpTopic = alarmHelpService.HasHelpTopic(alarm.AlarmType);
            ShowHelpTopicForAlarmCommand = new RelayCommand(ShowHelpTopic);
        }

        public ICommand ShowHelpTopicForAlarmCommand { get; }

        public DateTime LocalTimestamp => alarm.Timestamp.ToLocalTime();

        public string Title => alarm.Category;

        public string Description => alarm.Description;

        public string ComponentName => alarm.ComponentName;

        public string ServerName
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Unacknowledged alarms are shown in bold.
        /// </summary>
        public FontWeight AlarmFontWeight => alarm.Acknowledged ? FontWeights.Normal : FontWeights.Bold;

        public bool IsAcknowledged => alarm.Acknowledged;

        /// <summary>
        /// True when the alarm names at least one camera. GetAlarms uses the same test to decide
        /// whether a clicked row stands for itself.
        /// </summary>
        public bool HasRecordings => alarm.CameraIds.Any();

        public bool HasAlarmProcedure => alarm.AlarmProcedure != null;

        public bool HasHelpTopic { get; }

        internal AlarmDto Alarm
        {
            get => alarm;
            set
            {
                if (alarm != value)
                {
                    // Only a change in acknowledged state raises notifications, for IsAcknowledged
                    // and AlarmFontWeight. Title, Description and the other DTO-backed properties
                    // are not re-announced when the DTO is swapped.
                    bool raisePropertyChangeNecessary = alarm.Acknowledged != value.Acknowledged;
                    alarm = value;
                    if (raisePropertyChangeNecessary)
                    {
                        OnPropertiesChanged(nameof(IsAcknowledged));
                        OnPropertiesChanged(nameof(AlarmFontWeight));
                    }
                }
            }
        }

        private void ShowHelpTopic(object parameter)
        {
            helpService.ShowHelpTopic(helpTopic, null);
        }
    }
}
