namespace CA.Core.ServiceControlCommunication
{
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using CA.Core.ServiceControlCommunication.Messages;

    /// <summary>
    /// The datagram format of the status messages: UTF-8 JSON with the derived type named ("__type").
    /// </summary>
    public static class ServiceControlMessageSerializer
    {
        private static readonly DataContractJsonSerializer Serializer = new DataContractJsonSerializer(typeof(ServerStatusEvent));

        public static byte[] Serialize(ServerStatusEvent message)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.WriteObject(stream, message);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Null for a datagram that is not a known status message.
        /// </summary>
        public static ServerStatusEvent Deserialize(byte[] datagram)
        {
            try
            {
                using (var stream = new MemoryStream(datagram))
                {
                    return Serializer.ReadObject(stream) as ServerStatusEvent;
                }
            }
            catch (SerializationException)
            {
                return null;
            }
        }
    }
}
