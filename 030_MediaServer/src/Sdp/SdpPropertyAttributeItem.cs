/*
 * Flag attribute with no value, written as "a=flag" and produced by the attribute parser for any
 * line without a colon.
 */
using System.Globalization;

namespace MediaServer.Sdp
{
    public class SdpPropertyAttributeItem : SdpAttributeItem
    {
        /// <summary>
        /// There is no null check, so a null flag prints as "a=".
        /// </summary>
        public SdpPropertyAttributeItem(string flag)
        {
            Flag = flag;
        }

        public string Flag { get; set; }

        public static SdpPropertyAttributeItem Parse(string line)
        {
            return new SdpPropertyAttributeItem(line);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "a={0}", Flag);
        }

        public override object Clone()
        {
            return new SdpPropertyAttributeItem(Flag);
        }
    }
}
