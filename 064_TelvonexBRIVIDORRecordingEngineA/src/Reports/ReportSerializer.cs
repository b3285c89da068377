namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Report serializer class.
    /// </summary>
    internal class ReportSerializer
    {
        /// <summary>
        /// Namespace of the report schema.
        /// </summary>
        internal const string ReportNamespace = "http://www.vendor.example/dawn/monitorreport11";
        /// <summary>
        /// Create a report in xml format given a report instance.
        /// </summary>
        /// <param name="report">Report containing testresults</param>
        /// <returns>Report as xml string</returns>
        public static string CreateXML(Report report)
        {
            // Serialization and validation are done together, so a caller never receives XML that
            // failed the schema.
            StringWriter stringWriter = new StringWriter();
            XmlSerializerNamespaces xns = new XmlSerializerNamespaces();
            XmlSerializer serializer = new XmlSerializer(typeof(Report));

            // Binds the report namespace to the "tns" prefix in the output.
            xns.Add("tns", ReportNamespace);
            serializer.Serialize(stringWriter, report, xns);
            string reportXml = stringWriter.ToString();

            // Throws if the XML does not match the schema, and in that case nothing is returned.
            ValidateXML(reportXml);

            return reportXml;
        }

        /// <summary>
        /// Validate a report xml the embedded report validation schema.
        /// </summary>
        /// <param name="xml">Report as a string</param>
        private static void ValidateXML(string xml)
        {
            XmlSchemaSet schemas = GetReportXmlSchema();
            XDocument document = XDocument.Load(XmlReader.Create(new StringReader(xml)));
            string errors = "";
            // Collects every validation message instead of stopping at the first, so the exception
            // lists all problems.
            document.Validate(
                schemas,
                (o, e) =>
                {
                    errors += e.Message + "\n";
                });
            if (!string.IsNullOrEmpty(errors))
            {
                // Carries all collected messages, one per line.
                throw new Exception("Could not validate report:\n" + errors);
            }
        }

        /// <summary>
        /// Retrieve the embedded report validation schema.
        /// </summary>
        /// <returns>The embedded report schema</returns>
        private static XmlSchemaSet GetReportXmlSchema()
        {
            XmlSchemaSet schemas = new XmlSchemaSet();
            Assembly assembly = Assembly.GetExecutingAssembly();
            ResourceManager rm = new ResourceManager("Telvonex.BRIVIDOR.RecordingEngineAMP.Properties.Resources", assembly);
            // The "report" resource holds the schema text itself, which is read through a
            // StringReader.
            string path = (string)rm.GetObject("report");
            XmlReader reader = XmlReader.Create(new StringReader(path));
            // The schema is registered under ReportNamespace, so it must declare the same target
            // namespace.
            schemas.Add(ReportNamespace, reader);

            return schemas;
        }
    }
}
