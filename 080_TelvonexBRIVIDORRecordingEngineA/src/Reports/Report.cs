/*
 * Root of the monitor report XML: subjects and tests under session, source and report ids, written
 * to text by ReportSerializer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telvonex.Brividor.RecordingEngineAmp.Reports
{
    /// <summary>
    /// The namespace must equal ReportSerializer.ReportNamespace, because the schema used for
    /// validation is registered under it.
    /// </summary>
    [XmlRoot("Report", Namespace = "http://www.vendor.example/dawn/monitorreport11")]
    public class Report
    {
        /// <summary>
        /// Used by XmlSerializer; it leaves both lists null.
        /// </summary>
        public Report()
        {
        }

        /// <summary>
        /// Both lists start empty, so callers can add items to them directly.
        /// </summary>
        public Report(string sessionId, string sourceId, string reportId)
        {
            this.SessionId = sessionId;
            this.SourceId = sourceId;
            this.ReportId = reportId;
            this.SubjectList = new List<Subject>();
            this.TestList = new List<Test>();
        }

        [XmlElement(ElementName = "Subject", Type = typeof(Subject))]
        public List<Subject> SubjectList { get; }

        [XmlElement(ElementName = "Test", Type = typeof(Test))]
        public List<Test> TestList { get; }

        [XmlAttribute(AttributeName = "sessionId")]
        public string SessionId { get; set; }

        [XmlAttribute(AttributeName = "sourceId")]
        public string SourceId { get; set; }

        [XmlAttribute(AttributeName = "reportId")]
        public string ReportId { get; set; }
    }
}
