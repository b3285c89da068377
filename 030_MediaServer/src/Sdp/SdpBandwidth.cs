/*
 * Models an SDP bandwidth line as a type (AS or CT) plus an integer, parsed from text or created
 * with the defaults AS and 0, and written back by ToString.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MediaServer.Sdp
{
    public class SdpBandwidth : ICloneable
    {
        private BandwidthType bandwidthType = BandwidthType.AS;
        private int bandwidth;

        public SdpBandwidth()
        {
        }

        public SdpBandwidth(string sdpBandwidthData)
        {
            if (sdpBandwidthData == null)
            {
                throw new ArgumentNullException("sdpBandwidthData");
            }

            // The pattern is not anchored, so a leading "b=" is skipped: "b=AS:50000" yields AS
            // and 50000, and ToString gives the same text back.
            const string format = @"(?<Type>(AS)|(CT)):(?<Bandwidth>\d+)";
            Match parsedBandwidth = Regex.Match(sdpBandwidthData, format);

            if (!parsedBandwidth.Success)
            {
                throw new FormatException("Invalid SDP Bandwidth line.");
            }

            bandwidthType = SdpStringBuilder.ToBandwidthType(parsedBandwidth.Groups["Type"].Value);
            // A digit run beyond Int32 range makes Convert.ToInt32 throw OverflowException.
            bandwidth = Convert.ToInt32(parsedBandwidth.Groups["Bandwidth"].Value, CultureInfo.InvariantCulture);
        }

        public BandwidthType BandwidthType
        {
            get { return bandwidthType; }
            set { bandwidthType = value; }
        }

        public int Bandwidth
        {
            get { return bandwidth; }
            set { bandwidth = value; }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "b={0}:{1}", bandwidthType.AsString(), bandwidth);
        }

        public object Clone()
        {
            return new SdpBandwidth
            {
                BandwidthType = this.BandwidthType,
                Bandwidth = Bandwidth
            };
        }
    }
}
