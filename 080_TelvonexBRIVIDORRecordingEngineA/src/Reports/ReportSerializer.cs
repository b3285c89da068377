/*
 * Serializes a Report to an XML string, binding the report namespace to the "tns" prefix. The text
 * is then validated against the XSD stored as the "report" string resource. Any validation message
 * becomes an XmlException, so a caller gets either schema-valid XML or an exception.
 */
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Telvonex.Brividor.RecordingEngineAmp.Reports
{
    class ReportSerializer
    {
        /// <summary>
        /// Must match the XmlRoot namespace on Report, or validation would find no schema for the
        /// root element.
        /// </summary>
        internal const string ReportNamespace = "http://www.vendor.example/dawn/monitorreport11";

        public static string CreateXML(Report report)
        {
            var stringWriter = new StringWriter();
            var namespaces = new XmlSerializerNamespaces();
            var serializer = new XmlSerializer(typeof(Report));
            namespaces.Add("tns", ReportNamespace);
            serializer.Serialize(stringWriter, report, namespaces);

            var xml = stringWriter.ToString();
            ValidateXML(xml);

            return xml;
        }

        private static void ValidateXML(string xml)
        {
            var schemaSet = GetReportXmlSchema();
            var xDocument = XDocument.Load(XmlReader.Create(new StringReader(xml)));
            var errors = "";
            // The handler collects every message instead of stopping at the first, so one
            // exception lists all problems.
            xDocument.Validate(schemaSet, (o, e) => { errors += e.Message + "\n"; });

            if (!string.IsNullOrEmpty(errors))
            {
                throw new XmlException("Could not validate report:\n" + errors);
            }
        }

        private static XmlSchemaSet GetReportXmlSchema()
        {
            var schemaSet = new XmlSchemaSet();
            Assembly assembly = Assembly.GetExecutingAssembly();
            var resourceManager = new ResourceManager(typeof(Properties.Resources).FullName, assembly);
            // The schema is read from resources again on every call.
            var schemaXml = (string)resourceManager.GetObject("report", CultureInfo.InvariantCulture);
            var schemaReader = XmlReader.Create(new StringReader(schemaXml));
            schemaSet.Add(ReportNamespace, schemaReader);
            return schemaSet;
        }
    }
}
