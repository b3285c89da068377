/*
 * One test run in the report: its id, start time, duration and result, plus the subjects and
 * errors that belong to it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telvonex.Brividor.RecordingEngineAmp.Reports
{
    public class Test
    {
        public Test()
        {
        }

        /// <summary>
        /// A new test has zero duration and an Unknown result until callers set those properties.
        /// </summary>
        public Test(string id, DateTime startTime)
        {
            this.Id = id;
            this.StartTime = startTime;
            this.Duration = 0;
            this.Result = TestResult.Unknown;
            this.SubjectList = new List<Subject>();
            this.ErrorList = new List<Error>();
        }

        /// <summary>
        /// Has no XML attribute, so XmlSerializer writes it as a child element.
        /// </summary>
        public string Description { get; set; }

        [XmlElement(ElementName = "Error", Type = typeof(Error))]
        public List<Error> ErrorList { get; }

        [XmlElement(ElementName = "Subject", Type = typeof(Subject))]
        public List<Subject> SubjectList { get; }

        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }

        [XmlAttribute(AttributeName = "startTime")]
        public DateTime StartTime { get; set; }

        [XmlAttribute(AttributeName = "duration")]
        public double Duration { get; set; }

        [XmlAttribute(AttributeName = "result")]
        public TestResult Result { get; set; }
    }
}
