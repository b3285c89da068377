/*
 * XML form of one value in a Measurable with from/until attributes; the parameterless constructor
 * lets XmlSerializer create instances.
 */
using System.Xml.Serialization;

namespace Telvonex.Brividor.RecordingEngineAmp.Reports
{
    public class Result
    {
        public Result()
        {
        }

        public Result(double value)
        {
            this.Value = value;
        }

        [XmlAttribute(AttributeName = "from")]
        public double From { get; set; }

        [XmlAttribute(AttributeName = "until")]
        public double Until { get; set; }

        [XmlAttribute(AttributeName = "value")]
        public double Value { get; set; }
    }
}
