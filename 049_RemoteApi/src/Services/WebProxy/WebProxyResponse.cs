namespace WindowsClientApi.Services.WebProxy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Bytes the device sent back on a relayed connection.
    /// </summary>
    [DataContract]
    public class WebProxyResponse
    {
        public WebProxyResponse(byte[] data)
        {
            Data = data;
        }

        [DataMember]
        public byte[] Data { get; private set; }
    }
}
