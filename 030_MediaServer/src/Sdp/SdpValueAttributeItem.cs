/*
 * Name/value attribute written as "a=name:value". The name is fixed at construction and becomes
 * the dictionary key in the attribute collection, while the value can be changed later.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MediaServer.Sdp
{
    public class SdpValueAttributeItem : SdpAttributeItem
    {
        private readonly string attribute;
        private string value;

        public SdpValueAttributeItem(string attribute, string value)
        {
            this.attribute = attribute;
            Value = value;
        }

        public string Attribute
        {
            get { return attribute; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public static SdpValueAttributeItem Parse(string line)
        {
            // The name runs up to the first colon and the value takes the rest, so "rtpmap:96
            // H264/90000" gives rtpmap and "96 H264/90000", and any further colons stay in the
            // value. A null line makes Regex.Match throw ArgumentNullException.
            var parsedValueAttribute = Regex.Match(line, @"^(?<Attribute>[^:]*):(?<Value>.*)$");
            if (!parsedValueAttribute.Success)
            {
                throw new ArgumentException("Not valid value attribute format");
            }

            return new SdpValueAttributeItem(parsedValueAttribute.Groups["Attribute"].Value, parsedValueAttribute.Groups["Value"].Value);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "a={0}:{1}", Attribute, Value);
        }

        public override object Clone()
        {
            return new SdpValueAttributeItem(Attribute, Value);
        }
    }
}
