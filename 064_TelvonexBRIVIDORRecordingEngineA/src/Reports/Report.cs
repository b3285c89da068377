namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Report holds test results from a recording engine monitor.
    /// </summary>
    [XmlRoot("Report", Namespace = ReportSerializer.ReportNamespace)]
    public class Report
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Report"/> class.
        /// </summary>
        public Report()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Report"/> class.
        /// </summary>
        /// <param name="sessionId">Session identification</param>
        /// <param name="sourceId">Source identification</param>
        /// <param name="reportId">Report identification</param>
        public Report(string sessionId, string sourceId, string reportId)
        {
            // Both lists start empty. Only the parameterless constructor used by XmlSerializer
            // leaves them null.
            this.SessionId = sessionId;
            this.SourceId = sourceId;
            this.ReportId = reportId;
            this.SubjectList = new List<Subject>();
            this.TestList = new List<Test>();
        }

        /// <summary>
        /// Gets or sets the subject list.
        /// </summary>
        [XmlElement(ElementName = "Subject", Type = typeof(Subject))]
        public List<Subject> SubjectList { get; set; }

        /// <summary>
        /// Gets or sets the test list.
        /// </summary>
        [XmlElement(ElementName = "Test", Type = typeof(Test))]
        public List<Test> TestList { get; set; }

        /// <summary>
        /// Gets or sets the session identification.
        /// </summary>
        [XmlAttribute(AttributeName = "sessionId")]
        public string SessionId { get; set; }

        /// <summary>
        /// Gets or sets the source identification.
        /// </summary>
        [XmlAttribute(AttributeName = "sourceId")]
        public string SourceId { get; set; }

        /// <summary>
        /// Gets or sets the report identification.
        /// </summary>
        [XmlAttribute(AttributeName = "reportId")]
        public string ReportId { get; set; }
    }
}
