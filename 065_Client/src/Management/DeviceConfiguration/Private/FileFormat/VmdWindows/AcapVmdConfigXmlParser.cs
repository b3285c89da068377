/*
 * Converts one VMD ACAP configuration into an XML element and reads both the VMD2 and VMD4
 * configurations back from a parent element. The two versions are stored differently: a VMD2
 * configuration is embedded as a parsed child XML element, while a VMD4 configuration is kept as
 * the text content of its element. Reading returns one result per version, whose flag tells
 * whether that version's element was present, along with the configuration string and the names
 * found in it.
 */
namespace Client.Management.DeviceConfiguration.Private.FileFormat.VmdWindows
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Telvonex.Core.Contracts;

    /// <summary>
    ///     Creates and parses VMD Acap configurations to and from XML.
    /// </summary>
    internal static class AcapVmdConfigXmlParser
    {
        private const string Vmd2 = "Vmd2";
        private const string Vmd4 = "Vmd4";
        private const string Vmd2Config = "Vmd2Configuration";
        private const string Vmd4Config = "Vmd4Configuration";
        private const string NamedObject = "namedObject";
        private const string AttributeName = "name";

        /// <summary>
        ///     Creates a VMD Acap configuration as an XML element.
        /// </summary>
        /// <param name="acapVmdConfig">Configuration to create.</param>
        /// <returns>VMD Acap XML element.</returns>
        public static XElement CreateXmlAcapVmdConfig(AcapVmdConfig acapVmdConfig)
        {
            // A null or empty Config writes just the bare Vmd2 or Vmd4 element, which still reads
            // back as a result with an empty config.
            bool hasConfig = !string.IsNullOrEmpty(acapVmdConfig.Config);
            switch (acapVmdConfig.VmdVersion)
            {
                case WindowsClientApi.DeviceHandling.Acap.SupportedAcapDto.Vmd2:
                    XElement vmd2Element = new XElement(Vmd2);
                    if (hasConfig)
                    {
                        // XElement.Parse throws XmlException unless Config is well-formed XML with
                        // a single root element, so a VMD2 configuration must be XML, not
                        // arbitrary text.
                        vmd2Element.Add(new XElement(Vmd2Config, XElement.Parse(acapVmdConfig.Config)));
                    }

                    return vmd2Element;
                case WindowsClientApi.DeviceHandling.Acap.SupportedAcapDto.Vmd4:
                    XElement vmd4Element = new XElement(Vmd4);
                    if (hasConfig)
                    {
                        // The string is added as text and escaped by LINQ to XML, so a VMD4
                        // configuration need not be XML; ReadVmd4Config takes it back from the
                        // element's Value.
                        vmd4Element.Add(new XElement(Vmd4Config, acapVmdConfig.Config));
                    }

                    return vmd4Element;
                default:
                    // Any version other than Vmd2 or Vmd4 reaches this branch and throws.
                    throw Asserter.FailException("Invalid VmdVersion: {0}", acapVmdConfig.VmdVersion);
            }
        }

        /// <summary>
        ///     Parses two VMD Acap configurations from XML.
        /// </summary>
        /// <param name="xmlContent">Xml element containing the two configurations.</param>
        /// <returns>Two VMD Acap configuration results. The first one for VMD 2 and the second one for VMD 4.</returns>
        public static IList<AcapVmdConfigResult> ParseAcapVmdConfig(XElement xmlContent)
        {
            List<AcapVmdConfigResult> acapVmdResult = new List<AcapVmdConfigResult>();
            // The list always holds exactly two entries, VMD2 at index 0 and VMD4 at index 1,
            // whether or not either element exists; callers tell them apart by position and by the
            // result flag.
            var vmd2result = ReadVmd2Config(xmlContent);
            acapVmdResult.Add(vmd2result);
            var vmd4Result = ReadVmd4Config(xmlContent);
            acapVmdResult.Add(vmd4Result);
            return acapVmdResult;
        }

        /// <summary>
        ///     Reads the information from the Vmd2 element.
        /// </summary>
        private static AcapVmdConfigResult ReadVmd2Config(XElement xmlContent)
        {
            bool hasResult = false;
            string config = string.Empty;
            List<string> names = new List<string>();

            XElement vmd2 = xmlContent.Element(Vmd2);

            if (vmd2 is not null)
            {
                XElement configuration = vmd2.Element(Vmd2Config);

                if (configuration is not null)
                {
                    var configElements = configuration.Elements().ToArray();

                    if (configElements.Any())
                    {
                        // A VMD2 configuration must be exactly one child element: two or more is a
                        // parse error, and none leaves config empty with no names.
                        if (configElements.Count() > 1)
                        {
                            throw new ConfigurationFileParseException("Invalid VMD2 configuration");
                        }

                        var configElement = configElements.Single();

                        config = configElement.ToString();

                        // Each namedObject descendant must carry a name attribute; otherwise
                        // Attribute returns null and reading Value throws.
                        names = configElement.Descendants(NamedObject)
                                              .Select(element => element.Attribute(AttributeName).Value)
                                              .ToList();
                    }
                }

                // Set whenever the Vmd2 element exists, even if its configuration child is missing
                // or empty.
                hasResult = true;
            }

            return new AcapVmdConfigResult(
                hasResult,
                new AcapVmdConfig(WindowsClientApi.DeviceHandling.Acap.SupportedAcapDto.Vmd2, config, names));
        }

        /// <summary>
        ///     Reads the information from the Vmd4 element.
        /// </summary>
        private static AcapVmdConfigResult ReadVmd4Config(XElement xmlContent)
        {
            bool hasResult = false;
            string config = string.Empty;
            List<string> names = new List<string>();

            XElement vmd4 = xmlContent.Element(Vmd4);

            if (vmd4 is not null)
            {
                XElement vmd4Configuration = vmd4.Element(Vmd4Config);

                if (vmd4Configuration is not null)
                {
                    // Value joins all text inside the element, giving back the string
                    // CreateXmlAcapVmdConfig wrote as escaped text.
                    config = vmd4Configuration.Value;
                    names = AcapVmdConfigConverter.FindVmd4Names(config).ToList();
                }

                hasResult = true;
            }

            return new AcapVmdConfigResult(
                hasResult,
                new AcapVmdConfig(WindowsClientApi.DeviceHandling.Acap.SupportedAcapDto.Vmd4, config, names));
        }
    }
}
