/*
 * Carries one piece of a serialized event over the remote boundary: the two name strings identify
 * the event type, Data holds that piece's bytes, and IsLastChunk tells the receiver whether more
 * pieces follow.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.RemoteEvents
{
    [DataContract]
    public class SerializedEventDto : Dto
    {
        public SerializedEventDto(string typeName, string knownSubtypeName, bool isLastChunk, byte[] data)
        {
            this.TypeName = typeName;
            this.KnownSubtypeName = knownSubtypeName;
            this.IsLastChunk = isLastChunk;
            // The array reference is stored as given, so later writes to the caller's array show
            // up here.
            this.Data = data;
        }

        [DataMember]
        public string TypeName { get; private set; }

        [DataMember]
        public string KnownSubtypeName { get; private set; }

        [DataMember]
        public bool IsLastChunk { get; private set; }

        [DataMember]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "It is no performance problem here.")]
        public byte[] Data { get; private set; }
    }
}
