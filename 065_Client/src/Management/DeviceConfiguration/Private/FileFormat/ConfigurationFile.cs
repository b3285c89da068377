namespace Client.Management.DeviceConfiguration.Private.FileFormat
{
    using System.Collections.Generic;
    using Client.Management.DeviceConfiguration.Private.FileFormat.ActionRules;
    using Client.Management.DeviceConfiguration.Private.FileFormat.PtzPresets;
    using Client.Management.DeviceConfiguration.Private.FileFormat.StreamProfiles;
    using Client.Management.DeviceConfiguration.Private.FileFormat.VmdWindows;

    /// <summary>
    /// The content of a device configuration file: the device it was saved from and the parts of its
    /// configuration the user chose to save.
    /// </summary>
    internal class ConfigurationFile
    {
        public ConfigurationFile(
            string model,
            string firmwareVersion,
            IDictionary<string, string> parameters,
            IList<ActionRule> actionRules,
            IList<Schedule> schedules,
            StreamProfileResult streamProfiles,
            Vmd1WindowResult vmd1Windows,
            IList<AcapVmdConfigResult> acapVmdConfigs,
            PtzPresetResult ptzPresets)
        {
            Model = model;
            FirmwareVersion = firmwareVersion;
            Parameters = parameters;
            ActionRules = actionRules;
            Schedules = schedules;
            StreamProfiles = streamProfiles;
            Vmd1Windows = vmd1Windows;
            AcapVmdConfigs = acapVmdConfigs;
            PtzPresets = ptzPresets;
        }

        /// <summary>
        /// The model of the device the file was saved from.
        /// </summary>
        public string Model { get; private set; }

        public string FirmwareVersion { get; private set; }

        /// <summary>
        /// Parameter values by parameter name.
        /// </summary>
        public IDictionary<string, string> Parameters { get; private set; }

        public IList<ActionRule> ActionRules { get; private set; }

        public IList<Schedule> Schedules { get; private set; }

        public StreamProfileResult StreamProfiles { get; private set; }

        public Vmd1WindowResult Vmd1Windows { get; private set; }

        public IList<AcapVmdConfigResult> AcapVmdConfigs { get; private set; }

        public PtzPresetResult PtzPresets { get; private set; }
    }
}
