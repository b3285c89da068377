namespace CA.Core.ConfigurationSheets
{
    using System.IO;
    using System.Threading.Tasks;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Xsl;

    /// <summary>
    /// A configuration sheet: an XML document of named sections holding settings (name and value) and sections,
    /// made by the derived sheet's AddContentAsync, and its HTML form made by the sheet's XSL template.
    /// &lt;ConfigurationSheet&gt;&lt;Section Name=".."&gt;&lt;Setting Name=".." Value=".."/&gt;...
    /// </summary>
    public abstract class ConfigurationSheet
    {
        private XElement root;

        protected abstract string XslTemplate { get; }

        public ConfigurationSheetSection AddSection(string name)
        {
            return ConfigurationSheetSection.AddTo(Root, name);
        }

        /// <summary>
        /// Builds the sheet anew and returns its XML.
        /// </summary>
        public async Task<string> GenerateXmlAsync()
        {
            root = new XElement("ConfigurationSheet");
            await AddContentAsync().ConfigureAwait(false);
            return new XDocument(new XDeclaration("1.0", "utf-8", null), root).ToString();
        }

        /// <summary>
        /// The sheet's XML turned into HTML by the XSL template.
        /// </summary>
        public string ConvertToHtml(string xml)
        {
            var transform = new XslCompiledTransform();
            using (var templateReader = XmlReader.Create(new StringReader(XslTemplate)))
            {
                transform.Load(templateReader);
            }

            using (var xmlReader = XmlReader.Create(new StringReader(xml)))
            using (var html = new StringWriter())
            {
                transform.Transform(xmlReader, null, html);
                return html.ToString();
            }
        }

        protected abstract Task AddContentAsync();

        private XElement Root => root ?? (root = new XElement("ConfigurationSheet"));
    }
}
