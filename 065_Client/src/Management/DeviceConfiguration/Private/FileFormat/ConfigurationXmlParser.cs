namespace Client.Management.DeviceConfiguration.Private.FileFormat
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Client.Management.DeviceConfiguration.Private.FileFormat.ActionRules;
    using Client.Management.DeviceConfiguration.Private.FileFormat.PtzPresets;
    using Client.Management.DeviceConfiguration.Private.FileFormat.StreamProfiles;
    using Client.Management.DeviceConfiguration.Private.FileFormat.VmdWindows;

    /// <summary>
    /// A configuration file: the device's model and firmware, its parameters by name, then the lists of the
    /// parts' own parsers. A part the file does not apply is left out.
    /// </summary>
    internal class ConfigurationXmlParser : IConfigurationXmlParser
    {
        private const string RootElement = "DeviceConfiguration";
        private const string ModelElement = "Model";
        private const string FirmwareVersionElement = "FirmwareVersion";
        private const string ParameterListElement = "ParameterList";
        private const string ParameterElement = "Parameter";
        private const string NameElement = "Name";
        private const string ValueElement = "Value";

        public ConfigurationFile ParseXml(XElement xmlContent)
        {
            IDictionary<string, string> parameters = new Dictionary<string, string>();
            XElement parameterList = xmlContent.Element(ParameterListElement);
            if (parameterList is not null)
            {
                foreach (XElement parameter in parameterList.Elements(ParameterElement))
                {
                    parameters[parameter.GetElementValue<string>(NameElement)] = parameter.GetElementValue<string>(ValueElement);
                }
            }

            return new ConfigurationFile(
                xmlContent.GetElementValue<string>(ModelElement),
                xmlContent.GetElementValue<string>(FirmwareVersionElement),
                parameters,
                ActionRuleXmlParser.ParseActionRules(xmlContent),
                ActionRuleXmlParser.ParseSchedules(xmlContent),
                StreamProfileXmlParser.ParseStreamProfiles(xmlContent),
                Vmd1WindowXmlParser.ParseVmd1Windows(xmlContent),
                AcapVmdConfigXmlParser.ParseAcapVmdConfig(xmlContent),
                PtzPresetXmlParser.ParsePtzPresets(xmlContent));
        }

        public XDocument CreateXmlConfiguration(ConfigurationFile configurationFile)
        {
            var root = new XElement(
                RootElement,
                new XElement(ModelElement, configurationFile.Model),
                new XElement(FirmwareVersionElement, configurationFile.FirmwareVersion),
                new XElement(
                    ParameterListElement,
                    configurationFile.Parameters.Select(parameter => new XElement(ParameterElement, new XElement(NameElement, parameter.Key), new XElement(ValueElement, parameter.Value)))),
                ActionRuleXmlParser.CreateXmlActionList(configurationFile.ActionRules),
                ActionRuleXmlParser.CreateXmlScheduleList(configurationFile.Schedules));

            if (configurationFile.StreamProfiles.ApplyStreamProfiles)
            {
                root.Add(StreamProfileXmlParser.CreateXmlStreamProfileList(configurationFile.StreamProfiles.StreamProfiles));
            }

            if (configurationFile.Vmd1Windows.HasResult)
            {
                root.Add(Vmd1WindowXmlParser.CreateXmlVmd1List(configurationFile.Vmd1Windows.Windows));
            }

            foreach (AcapVmdConfigResult acapVmdConfig in configurationFile.AcapVmdConfigs.Where(result => result.HasResult))
            {
                root.Add(AcapVmdConfigXmlParser.CreateXmlAcapVmdConfig(acapVmdConfig.Config));
            }

            if (configurationFile.PtzPresets.ApplyPtzPresets)
            {
                root.Add(PtzPresetXmlParser.CreateXmlPtzPresetList(configurationFile.PtzPresets.PtzPresets));
            }

            return new XDocument(root);
        }
    }
}
