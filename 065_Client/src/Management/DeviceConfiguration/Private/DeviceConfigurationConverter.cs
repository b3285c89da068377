namespace Client.Management.DeviceConfiguration.Private
{
    using System.Collections.Generic;
    using System.Linq;

    using Client.Management.DeviceConfiguration.Private.FileFormat;
    using Client.Management.DeviceConfiguration.Private.FileFormat.ActionRules;
    using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard;

    using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
    using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
    using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;

    /// <summary>
    /// Turns a loaded configuration file into the configuration a value source offers: a part the file does not hold
    /// counts as not supported by the source.
    /// </summary>
    internal static class DeviceConfigurationConverter
    {
        public static Configuration Convert(ConfigurationFile file)
        {
            var acapVmdConfigs = (file.AcapVmdConfigs ?? new List<FileFormat.VmdWindows.AcapVmdConfigResult>()).Where(result => result.HasResult).ToList();
            var hasVmd1Windows = file.Vmd1Windows?.HasResult ?? false;

            return new Configuration(
                file.Parameters ?? new Dictionary<string, string>(),
                file.ActionRules != null,
                (file.ActionRules ?? new List<ActionRule>()).Select(ToDto).ToList(),
                (file.Schedules ?? new List<Schedule>()).Select(schedule => new ScheduleDto(schedule.Id, schedule.Name, schedule.ScheduleDefinition)).ToList(),
                file.StreamProfiles?.ApplyStreamProfiles ?? false,
                (file.StreamProfiles?.StreamProfiles ?? new List<FileFormat.StreamProfiles.StreamProfile>())
                    .Select(profile => new StreamProfileDto(profile.Name, profile.Description, profile.Parameters, profile.DefaultName, profile.IsDefault)).ToList(),
                hasVmd1Windows || acapVmdConfigs.Any(),
                hasVmd1Windows ? file.Vmd1Windows.Windows.Select(window => new Vmd1WindowDto(window.Parameters)).ToList() : new List<Vmd1WindowDto>(),
                acapVmdConfigs.Select(result => new AcapVmdDto(result.Config.VmdVersion, result.Config.Config)).ToList());
        }

        private static ActionRuleDto ToDto(ActionRule actionRule)
        {
            return new ActionRuleDto(
                actionRule.Name,
                actionRule.IsEnabled,
                ToDto(actionRule.PrimaryAction),
                ToDto(actionRule.FailoverAction),
                ToDto(actionRule.StartEvent),
                (actionRule.Conditions ?? new List<Event>()).Select(ToDto).ToList(),
                actionRule.ScheduleIds,
                actionRule.ActivationTimeout);
        }

        private static ActionDto ToDto(Action action)
        {
            return action == null ? null : new ActionDto(action.Id, action.Name, action.TemplateType, action.Parameters);
        }

        private static EventDto ToDto(Event @event)
        {
            return @event == null ? null : new EventDto(@event.TopicFilter, @event.MessageFilter);
        }
    }
}
