namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Test class represents a test performed by a recording engine monitor.
    /// </summary>
    public class Test
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Test"/> class.
        /// </summary>
        public Test()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Test"/> class.
        /// </summary>
        /// <param name="id">Test id</param>
        /// <param name="startTime">Test start time</param>
        public Test(string id, DateTime startTime)
        {
            // Both lists are created here so that callers can add to them at once. The
            // parameterless constructor, which XmlSerializer uses, leaves them null.
            this.Id = id;
            this.StartTime = startTime;
            // Duration is in seconds and stays 0 until the caller sets it.
            this.Duration = 0;
            this.Result = TestResult.Unknown;
            this.SubjectList = new List<Subject>();
            this.ErrorList = new List<Error>();
        }

        /// <summary>
        /// Gets or sets the test description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the test error list.
        /// </summary>
        [XmlElement(ElementName = "Error", Type = typeof(Error))]
        public List<Error> ErrorList { get; set; }

        /// <summary>
        /// Gets or sets the list of subjects producing test results.
        /// </summary>
        [XmlElement(ElementName = "Subject", Type = typeof(Subject))]
        public List<Subject> SubjectList { get; set; }

        /// <summary>
        /// Gets or sets the test identification.
        /// </summary>
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the test start time.
        /// </summary>
        [XmlAttribute(AttributeName = "startTime")]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the test duration in seconds.
        /// </summary>
        [XmlAttribute(AttributeName = "duration")]
        public double Duration { get; set; }

        /// <summary>
        /// Gets or sets the test result.
        /// </summary>
        [XmlAttribute(AttributeName = "result")]
        public TestResult Result { get; set; }
    }
}
