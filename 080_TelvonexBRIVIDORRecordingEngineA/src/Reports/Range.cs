/*
 * XML form of a min/max range in a Measurable; the parameterless constructor lets XmlSerializer
 * create instances.
 */
using System.Xml.Serialization;

namespace Telvonex.Brividor.RecordingEngineAmp.Reports
{
    public class Range
    {
        public Range()
        {
        }

        /// <summary>
        /// From and Until keep their default of zero.
        /// </summary>
        public Range(double min, double max)
        {
            Min = min;
            Max = max;
        }

        [XmlAttribute(AttributeName = "from")]
        public double From { get; set; }

        [XmlAttribute(AttributeName = "until")]
        public double Until { get; set; }

        [XmlAttribute(AttributeName = "min")]
        public double Min { get; set; }

        [XmlAttribute(AttributeName = "max")]
        public double Max { get; set; }
    }
}
