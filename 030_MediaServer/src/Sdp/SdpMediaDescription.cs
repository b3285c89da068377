/*
 * Models one SDP media section: the media line, an optional bandwidth line and the attribute
 * lines, in that order. It can be created empty and filled by the builders, or read from a stream
 * positioned at an "m" line. ToString writes the section back with CRLF after each line.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace MediaServer.Sdp
{
    public class SdpMediaDescription : ICloneable
    {
        private SdpMediaNameAddress mediaNameAddress;
        private SdpBandwidth bandwidth;
        private SdpAttributeCollection attributeCollection = new SdpAttributeCollection();

        public SdpMediaDescription()
        {
            mediaNameAddress = new SdpMediaNameAddress();
        }

        internal SdpMediaDescription(StreamReader reader)
        {
            // Requires the next line to start with 'm'. After the media line at most one 'b' line
            // is taken, then consecutive 'a' lines until the end of the stream or a line starting
            // with anything else, which is left unread for the caller.
            if (Convert.ToChar(reader.Peek()) != 'm')
            {
                throw new ArgumentException("Sdp media description format error", "reader");
            }

            mediaNameAddress = new SdpMediaNameAddress(reader.ReadLine());

            if (reader.Peek() != -1 && Convert.ToChar(reader.Peek()) == 'b')
            {
                bandwidth = new SdpBandwidth(reader.ReadLine());
            }

            while (reader.Peek() != -1 && Convert.ToChar(reader.Peek()) == 'a')
            {
                attributeCollection.Add(SdpAttributeItem.Parse(reader.ReadLine()));
            }
        }

        public SdpMediaNameAddress MediaNameAddress
        {
            get { return mediaNameAddress; }
        }

        public SdpBandwidth Bandwidth
        {
            // Created on first access, so even reading this property makes ToString emit a "b="
            // line; an untouched default prints "b=AS:0".
            get { return bandwidth ?? (bandwidth = new SdpBandwidth()); }
        }

        public SdpAttributeCollection AttributeCollection
        {
            get { return attributeCollection; }
        }

        public override string ToString()
        {
            var value = new StringBuilder();
            value.AppendFormat(CultureInfo.CurrentCulture, "{0}\r\n", mediaNameAddress);

            if (bandwidth != null)
            {
                value.AppendFormat(CultureInfo.CurrentCulture, "{0}\r\n", bandwidth);
            }

            foreach (var attribute in attributeCollection)
            {
                value.AppendFormat(CultureInfo.CurrentCulture, "{0}\r\n", attribute);
            }

            return value.ToString();
        }

        public object Clone()
        {
            var cloned = new SdpMediaDescription();
            cloned.mediaNameAddress = (SdpMediaNameAddress)MediaNameAddress.Clone();

            // Uses the field so a missing bandwidth stays missing in both original and clone.
            if (bandwidth != null)
            {
                cloned.bandwidth = (SdpBandwidth)bandwidth.Clone();
            }

            foreach (var attribute in AttributeCollection)
            {
                // Each attribute is cloned and added again, so the clone's flag list and name
                // dictionary are rebuilt through Add.
                cloned.AttributeCollection.Add((SdpAttributeItem)attribute.Clone());
            }

            return cloned;
        }
    }
}
