using System;
using System.Xml;
using System.Xml.Serialization;

namespace Client.Common.Settings.Xml
{
    /// <summary>
    /// A TimeSpan that may be missing, in a form XmlSerializer can write and read (the XML duration, empty when
    /// missing), converting to and from TimeSpan?.
    /// </summary>
    public class XmlNullableTimeSpan
    {
        [XmlIgnore]
        public TimeSpan? Value { get; set; }

        [XmlText]
        public string Text
        {
            get => Value.HasValue ? XmlConvert.ToString(Value.Value) : string.Empty;
            set => Value = string.IsNullOrEmpty(value) ? (TimeSpan?)null : XmlConvert.ToTimeSpan(value);
        }

        /// <summary>
        /// The whole days of the value; 0 when it is missing.
        /// </summary>
        public int ToDays()
        {
            return Value?.Days ?? 0;
        }

        public static implicit operator TimeSpan?(XmlNullableTimeSpan timeSpan)
        {
            return timeSpan?.Value;
        }

        public static implicit operator XmlNullableTimeSpan(TimeSpan? timeSpan)
        {
            return new XmlNullableTimeSpan { Value = timeSpan };
        }
    }
}
