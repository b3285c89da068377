using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace MediaServer.Sdp
{
    /// <summary>
    /// An SDP session description (RFC 4566): v=, o=, s=, c=, t= lines, session attributes, then one
    /// block per media. Lines end in CRLF.
    /// </summary>
    public class SdpSessionDescription : ICloneable
    {
        private readonly SdpOrigin origin = new SdpOrigin();
        private readonly List<SdpTimeDescription> timeDescriptions = new List<SdpTimeDescription>();
        private readonly List<SdpMediaDescription> mediaDescriptions = new List<SdpMediaDescription>();
        private SdpAttributeCollection attributeCollection = new SdpAttributeCollection();

        public int ProtocolVersion { get; set; }

        public SdpOrigin Origin
        {
            get { return origin; }
        }

        public string SessionName { get; set; }

        public SdpConnectionData ConnectionData { get; set; }

        public SdpAttributeCollection AttributeCollection
        {
            get { return attributeCollection; }
        }

        public IList<SdpTimeDescription> TimeDescriptions
        {
            get { return timeDescriptions; }
        }

        public IList<SdpMediaDescription> MediaDescriptions
        {
            get { return mediaDescriptions; }
        }

        public void AddTimeDescription(SdpTimeDescription timeDescription)
        {
            timeDescriptions.Add(timeDescription);
        }

        public void AddMediaDescription(SdpMediaDescription mediaDescription)
        {
            mediaDescriptions.Add(mediaDescription);
        }

        public static SdpSessionDescription Parse(byte[] sdpData)
        {
            if (sdpData == null)
            {
                throw new ArgumentNullException(nameof(sdpData));
            }

            return Parse(Encoding.UTF8.GetString(sdpData));
        }

        /// <summary>
        /// Reads the session lines up to the first m= line, then the media blocks. Unknown session
        /// lines are skipped.
        /// </summary>
        public static SdpSessionDescription Parse(string sdpText)
        {
            if (sdpText == null)
            {
                throw new ArgumentNullException(nameof(sdpText));
            }

            var description = new SdpSessionDescription();
            using (var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(sdpText.Replace("\r\n", "\n").Trim() + "\n"))))
            {
                while (reader.Peek() != -1 && Convert.ToChar(reader.Peek()) != 'm')
                {
                    var line = reader.ReadLine();
                    if (line.Length < 2 || line[1] != '=')
                    {
                        continue;
                    }

                    var value = line.Substring(2);
                    switch (line[0])
                    {
                        case 'v':
                            description.ProtocolVersion = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                            break;
                        case 'o':
                            var parsedOrigin = new SdpOrigin(value);
                            description.origin.UserName = parsedOrigin.UserName;
                            description.origin.SessionId = parsedOrigin.SessionId;
                            description.origin.SessionVersion = parsedOrigin.SessionVersion;
                            description.origin.NetworkType = parsedOrigin.NetworkType;
                            description.origin.AddressType = parsedOrigin.AddressType;
                            description.origin.UnicastAddress = parsedOrigin.UnicastAddress;
                            break;
                        case 's':
                            description.SessionName = value;
                            break;
                        case 'c':
                            description.ConnectionData = new SdpConnectionData(value);
                            break;
                        case 't':
                            description.AddTimeDescription(new SdpTimeDescription(value));
                            break;
                        case 'a':
                            description.attributeCollection.Add(SdpAttributeItem.Parse(line));
                            break;
                    }
                }

                while (reader.Peek() != -1)
                {
                    description.AddMediaDescription(new SdpMediaDescription(reader));
                }
            }

            return description;
        }

        public override string ToString()
        {
            var value = new StringBuilder();
            value.AppendFormat(CultureInfo.InvariantCulture, "v={0}\r\n", ProtocolVersion);
            value.AppendFormat(CultureInfo.InvariantCulture, "{0}\r\n", origin);
            value.AppendFormat(CultureInfo.InvariantCulture, "s={0}\r\n", SessionName);
            if (ConnectionData != null)
            {
                value.AppendFormat(CultureInfo.InvariantCulture, "{0}\r\n", ConnectionData);
            }

            foreach (var timeDescription in timeDescriptions)
            {
                value.AppendFormat(CultureInfo.InvariantCulture, "{0}\r\n", timeDescription);
            }

            foreach (var attribute in attributeCollection)
            {
                value.AppendFormat(CultureInfo.InvariantCulture, "{0}\r\n", attribute);
            }

            foreach (var mediaDescription in mediaDescriptions)
            {
                value.Append(mediaDescription);
            }

            return value.ToString();
        }

        public object Clone()
        {
            var cloned = new SdpSessionDescription
            {
                ProtocolVersion = ProtocolVersion,
                SessionName = SessionName,
                ConnectionData = ConnectionData == null ? null : (SdpConnectionData)ConnectionData.Clone()
            };
            var clonedOrigin = (SdpOrigin)origin.Clone();
            cloned.origin.UserName = clonedOrigin.UserName;
            cloned.origin.SessionId = clonedOrigin.SessionId;
            cloned.origin.SessionVersion = clonedOrigin.SessionVersion;
            cloned.origin.NetworkType = clonedOrigin.NetworkType;
            cloned.origin.AddressType = clonedOrigin.AddressType;
            cloned.origin.UnicastAddress = clonedOrigin.UnicastAddress;

            foreach (var timeDescription in timeDescriptions)
            {
                cloned.AddTimeDescription((SdpTimeDescription)timeDescription.Clone());
            }

            foreach (var attribute in attributeCollection)
            {
                cloned.attributeCollection.Add((SdpAttributeItem)attribute.Clone());
            }

            foreach (var mediaDescription in mediaDescriptions)
            {
                cloned.AddMediaDescription((SdpMediaDescription)mediaDescription.Clone());
            }

            return cloned;
        }
    }
}
