/*
 * Converts a VMD2 configuration to and from XML. The writer wraps the stored configuration text in
 * a Vmd2/Vmd2Configuration element pair. The reader looks for that pair under a given element and
 * returns the single configuration element as text, along with the name attribute of each
 * namedObject element inside it. Its result flags whether a Vmd2 element was present, so callers
 * can tell an absent section from an empty one.
 */
namespace Client.Management.DeviceConfiguration.Private.FileFormat.VmdWindows
{
    using System.Linq;
    using System.Xml.Linq;
    using System.Collections.Generic;

    internal static class Vmd2ConfigXmlParser
    {
        private const string Vmd2 = "Vmd2";
        private const string Vmd2Config = "Vmd2Configuration";
        private const string NamedObject = "namedObject";
        private const string AttributeName = "name";
        
        public static XElement CreateXmlVmd2Config(Vmd2Config vmd2Config)
        {
            var rootElement = new XElement(Vmd2);

            // With no names, the Vmd2 element is written empty and Config is not parsed; otherwise
            // Config must be well-formed XML with one root, or XElement.Parse throws.
            if (vmd2Config.Names.Any())
            {
                rootElement.Add(new XElement(Vmd2ConfigXmlParser.Vmd2Config, XElement.Parse(vmd2Config.Config)));
            }

            return rootElement;
        }

        public static Vmd2ConfigResult ParseVmd2Config(XElement xmlContent)
        {
            bool hasResult = false;
            string vmd2Config = string.Empty;
            List<string> vmd2Names = new List<string>();

            // Vmd2 is looked up as a direct child, so the caller passes its parent rather than the
            // Vmd2 element itself.
            var rootElement = xmlContent.Element(Vmd2);

            if (rootElement != null)
            {
                var vmd2ConfigElement = rootElement.Element(Vmd2ConfigXmlParser.Vmd2Config);

                if (vmd2ConfigElement != null)
                {
                    var vmd2ConfigElements = vmd2ConfigElement.Elements().ToArray();
                    if (vmd2ConfigElements.Any())
                    {                     
                        if (vmd2ConfigElements.Count() > 1)
                        {
                            throw new ConfigurationFileParseException("Invalid VMD2 configuration");
                        }

                        vmd2Config = vmd2ConfigElements.Single().ToString();
                        vmd2Names = vmd2ConfigElements.Single().Descendants(NamedObject).Select(element => element.Attribute(AttributeName).Value).ToList();
                    }
                }

                // Set whenever Vmd2 exists, even if Vmd2Configuration is missing or empty; in that
                // case the result holds an empty string and no names.
                hasResult = true;
            }

            return new Vmd2ConfigResult(hasResult, new Vmd2Config(vmd2Config, vmd2Names));
        }

    }

    internal class Vmd2Config
    {
        public Vmd2Config(string config, IList<string> names)
        {
            this.Names = names;
            this.Config = config;
        }

        public IList<string> Names { get; private set; }     
        public string Config { get; private set; }
    }

    internal class Vmd2ConfigResult
    {

        public Vmd2ConfigResult(bool hasResult, Vmd2Config config)
        {
            this.HasResult = hasResult;
            this.Config = config;
        }

        public bool HasResult { get; private set; }      
        public Vmd2Config Config { get; private set; }
    }
}
