namespace Client.Management.DeviceConfiguration.Private.FileFormat
{
    using System.Collections.Generic;
    using System.Linq;

    using Client.Management.DeviceConfiguration.Private.FileFormat.ActionRules;
    using Client.Management.DeviceConfiguration.Private.FileFormat.PtzPresets;
    using Client.Management.DeviceConfiguration.Private.FileFormat.StreamProfiles;
    using Client.Management.DeviceConfiguration.Private.FileFormat.VmdWindows;
    using Client.Management.DeviceManagement.List.DeviceList;

    using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
    using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
    using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;

    /// <summary>
    /// Writes the chosen parts of a device's configuration to a configuration file, with the device's model and
    /// firmware, and reads such a file back.
    /// </summary>
    internal class ConfigurationFileService : IConfigurationFileService
    {
        private readonly IConfigurationXmlParser configurationXmlParser;
        private readonly IConfigurationFileManager configurationFileManager;

        public ConfigurationFileService(IConfigurationXmlParser configurationXmlParser, IConfigurationFileManager configurationFileManager)
        {
            this.configurationXmlParser = configurationXmlParser;
            this.configurationFileManager = configurationFileManager;
        }

        public ConfigurationFile LoadConfiguration(string filePath)
        {
            return configurationXmlParser.ParseXml(configurationFileManager.LoadConfiguration(filePath));
        }

        public void SaveConfiguration(IDictionary<string, string> parameters, IList<ActionRuleDto> actionRules, IList<ScheduleDto> schedules, IList<StreamProfileDto> streamProfiles, bool applyStreamProfiles, IReadOnlyList<Vmd1WindowDto> vmd1Windows, IReadOnlyList<AcapVmdDto> acapVmdConfigs, bool applyVmd, DeviceViewModel device, string saveDirectory)
        {
            var file = new ConfigurationFile(
                device.Model,
                device.FirmwareVersion,
                parameters,
                actionRules.Select(ToActionRule).ToList(),
                schedules.Select(schedule => new Schedule(schedule.Id, schedule.Name, schedule.ScheduleDefinition)).ToList(),
                new StreamProfileResult(applyStreamProfiles, streamProfiles.Select(profile => new StreamProfile(profile.Name, profile.Description, profile.Parameters, profile.DefaultName, profile.IsDefault)).ToList()),
                new Vmd1WindowResult(applyVmd, vmd1Windows.Select(window => new Vmd1Window(window.Parameters)).ToList()),
                acapVmdConfigs.Select(config => new AcapVmdConfigResult(applyVmd, new AcapVmdConfig(config.VmdVersion, config.Configuration, AcapVmdConfigConverter.GetAcapVmdNames(config)))).ToList(),
                new PtzPresetResult(false, new List<PtzPreset>()));

            configurationFileManager.SaveConfiguration(configurationXmlParser.CreateXmlConfiguration(file), saveDirectory);
        }

        private static ActionRule ToActionRule(ActionRuleDto actionRule)
        {
            return new ActionRule(
                actionRule.Name,
                actionRule.IsEnabled,
                ToAction(actionRule.PrimaryAction),
                ToAction(actionRule.FailoverAction),
                ToEvent(actionRule.StartEvent),
                (actionRule.Conditions ?? new List<EventDto>()).Select(ToEvent).ToList(),
                actionRule.ScheduleIds ?? new List<string>(),
                actionRule.ActivationTimeout);
        }

        private static Action ToAction(ActionDto action)
        {
            return action == null ? null : new Action(action.Id, action.Name, action.TemplateType, action.Parameters);
        }

        private static Event ToEvent(EventDto @event)
        {
            return @event == null ? null : new Event(@event.TopicFilter, @event.MessageFilter);
        }
    }
}
