namespace CA.Core.ConfigurationSheets
{
    using System.Xml.Linq;

    /// <summary>
    /// A named section of a configuration sheet.
    /// </summary>
    public class ConfigurationSheetSection
    {
        private readonly XElement element;

        private ConfigurationSheetSection(XElement element)
        {
            this.element = element;
        }

        public ConfigurationSheetSection AddSection(string name)
        {
            return AddTo(element, name);
        }

        /// <summary>
        /// A null value is written as an empty one.
        /// </summary>
        public ConfigurationSheetSection AddSetting(string name, string value)
        {
            element.Add(new XElement("Setting", new XAttribute("Name", name ?? string.Empty), new XAttribute("Value", value ?? string.Empty)));
            return this;
        }

        internal static ConfigurationSheetSection AddTo(XElement parent, string name)
        {
            var section = new XElement("Section", new XAttribute("Name", name ?? string.Empty));
            parent.Add(section);
            return new ConfigurationSheetSection(section);
        }
    }
}
