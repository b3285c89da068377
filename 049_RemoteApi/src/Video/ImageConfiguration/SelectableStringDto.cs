/*
 * One option of a selectable setting: its raw Value and its NiceValue. Both are fixed at
 * construction, and the private setters leave them writable only inside the class and by the
 * serializer.
 */
namespace WindowsClientApi.Video.ImageConfiguration
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;
    
    [DataContract]
    public class SelectableStringDto
    {
        [DataMember]
        public string Value { get; private set; }

        [DataMember]
        public string NiceValue { get; private set; }

        public SelectableStringDto(string value, string niceValue)
        {
            Value = value;
            NiceValue = niceValue;
        }
    }
}
