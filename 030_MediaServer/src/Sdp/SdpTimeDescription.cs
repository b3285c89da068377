using System;
using System.Text.RegularExpressions;

namespace MediaServer.Sdp
{
    /// <summary>
    /// The t= line of a session: start and stop time ("0 0" for an unbounded session).
    /// </summary>
    public class SdpTimeDescription : ICloneable
    {
        public SdpTimeDescription(string timing)
        {
            if (timing == null)
            {
                throw new ArgumentNullException(nameof(timing));
            }

            Timing = Regex.Replace(timing.Trim(), "^t=", string.Empty);
        }

        public string Timing { get; }

        public override string ToString()
        {
            return "t=" + Timing;
        }

        public object Clone()
        {
            return new SdpTimeDescription(Timing);
        }
    }
}
