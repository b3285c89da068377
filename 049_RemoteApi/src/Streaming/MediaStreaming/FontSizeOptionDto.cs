using System.Globalization;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// One font size a device offers for OSD text.
    /// </summary>
    [DataContract]
    public class FontSizeOptionDto
    {
        public FontSizeOptionDto(int value)
        {
            Value = value;
        }

        [DataMember]
        public int Value { get; private set; }

        public override string ToString() => Value.ToString(CultureInfo.CurrentCulture);
    }
}
